/*
 * Runs a three-step tutorial that points the player at the pet entrance, then at a pet card that
 * can level up, then at its level-up button. Show checks eligibility and starts Guide, which loads
 * the prefab into the static _guide and runs the steps in order. Any step can set jumpOut to stop
 * the later steps. Each branch of Guide ends by destroying the guide object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UseFishExtGuide : MonoBehaviour
{
    private static UseFishExtGuide _guide;
    private static GameAssetRequest _request;

    /// <summary>
    /// True only when a pet can level up, no map guide is running, and the per-user PlayerPrefs
    /// counter is missing or below 3. Nothing shown here writes that counter.
    /// </summary>
    private static bool needGuide
    {
        get
        {
            if (!Pet.PetCanLevelUp() || MapGuide.IsGuiding)
                return false;
            string key = string.Format("UseFishExtGuide{0}", Global.userData.uid);
            return !PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) < 3;
        }
    }

    public static void Show()
    {
        if (!needGuide)
            return;
        CoroutineProxy.Start(Guide());
    }

    private static IEnumerator<object> Guide()
    {
        yield return Instantiate();
        yield return _guide.EnterPet1st();
        if(_guide.jumpOut)
        {
            Destroy(_guide.gameObject);
        }
        else
        {
            yield return _guide.EnterPet2nd();

            if(_guide.jumpOut)
            {
                Destroy(_guide.gameObject);
            }
            else
            {
                yield return _guide.LevelUp();
                Destroy(_guide.gameObject);
            }
        }
    }

    [SerializeField]
    private GuideClick click;
    private GuideClickTarget target;
    private bool jumpOut = false;
    
    /// <summary>
    /// Reuses _guide while it exists. Unity's == treats a destroyed object as null, so a later Show
    /// after the Destroy calls in Guide loads and instantiates the prefab again.
    /// </summary>
    private static IEnumerator<object> Instantiate()
    {
        if (_guide == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("Guide/UseFishExtGuide");

            yield return _request;

            _guide =
                Instantiate(_request.asset as GameObject).GetComponent<UseFishExtGuide>();
        }
    }

    private IEnumerator<object> EnterPet1st()
    {
        if (!CSharpSingleton<MapModule>.Instance.UiMapMain.IsCurrentlyUiShowing())
        {
            jumpOut = true;
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        target = new GuideClickTarget(CSharpSingleton<MapModule>.Instance.UiMapMain.GetPetEntranceButtonTransform(), 1.5f, default(Vector3));
        click.Show(target);

        // Any left mouse release ends the wait, not only a tap on the target. count grows by the
        // frame time after each yielded frame, so at 60 fps the hint gives up after about 270
        // frames (4.5 s) and ends the guide.
        var count = 0f;
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
                break;

            yield return null;
            count += Time.deltaTime;
            if (count > 4.5f)
            {
                click.Hide();
                jumpOut = true;
                yield break;
            }
        }
        click.Hide();

        // If the pet screen is not active after this pause, the remaining steps are skipped.
        yield return new WaitForSeconds(2.5f);

        if (!UIPet.active)
            jumpOut = true;
    }

    private IEnumerator<object> EnterPet2nd()
    {
        // Leaving here without setting jumpOut still lets Guide run LevelUp, which makes its own
        // screen checks.
        if (!UIPet.is1stActive)
            yield break;
        var id = Pet.GetALevelUpableID();
        if (!Pet.CheckID(id))
        {
            jumpOut = true;
            yield break;
        }
        var trans = UIPet.FindPetCard(id).transform;

        // Polls each frame until the card's viewport x lies between 0 and 1, so the hint points at
        // the card only once it is horizontally on screen. Neither this loop nor the click wait
        // below has a timeout.
        while (true)
        {
            yield return null;
            var viewPos = Global.uiCamera.WorldToViewportPoint(trans.position);
            var x = viewPos.x;
            if (x <= 1 && x >= 0)
                break;
        }

        yield return new WaitForSeconds(0.3f);
        target = new GuideClickTarget(trans, 1.5f, default(Vector3));
        click.Show(target);
        while (true)
        {
            if (Input.GetMouseButtonUp(0))
                break;

            yield return null;
        }
        click.Hide();
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator<object> LevelUp()
    {
        // Each guard skips the hint when the second pet screen isn't open or the shown pet can't
        // level up.
        if (!UIPet.is2ndActive)
            yield break;
        if (!Pet.CheckID(UIPet.showingID))
            yield break;
        if (!Pet.GetData(UIPet.showingID).canLevelUp)
            yield break;

        target = new GuideClickTarget(UIPet.GetTransForPetGuide(PetGuideTrans.levelUp), 1.5f, default(Vector3));
        click.Show(target);
        while(true)
        {
            if (Input.GetMouseButtonUp(0))
                break;

            yield return null;
        }
        click.Hide();
    }
}
