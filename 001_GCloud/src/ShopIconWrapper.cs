/*
 * Shows a looping Spine animation as a shop icon, chosen by an id string. SetIcon ignores empty or
 * repeated ids and starts a coroutine. The coroutine releases the previous loads and fetches
 * skeleton data and a material from paths derived from the id. It then configures and initialises
 * the SkeletonGraphic, which stays disabled until the end of that frame.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ShopIconWrapper : MonoBehaviour
{
	[SerializeField] float scale = 1f;

	string img = string.Empty;

	SkeletonGraphic _spine;
	GameAssetRequest _requestAsset;
	GameAssetRequest _requestMaterial;

	void Awake()
	{
		transform.localScale = Vector3.one * scale;

		// This guard keeps a second Awake call from SetSpine from adding another SkeletonGraphic.
		if (_spine == null)
		{
			_spine = gameObject.AddComponent< SkeletonGraphic >();
            _spine.UsePremultiplyVertexColors = true;
		}

		_spine.raycastTarget = false;

		RectTransform rt = _spine.rectTransform;
		rt.gameObject.layer = LayerMask.NameToLayer("UI");
	}

	void OnDestroy()
	{
		UnloadAsset();
	}

	void UnloadAsset()
	{
		if (_requestAsset != null)
			_requestAsset.Unload();
		if (_requestMaterial != null)
			_requestMaterial.Unload();
    }

	public void SetIcon(string img)
	{
		// img starts empty, so the first non-empty id always loads.
		if (string.IsNullOrEmpty(img) || this.img.Equals(img))
			return;

		this.img = img;

		CoroutineProxy.Start(SetSpine());
    }

	IEnumerator SetSpine()
	{
		// SetIcon can run before Awake, so the component is created here when it is missing.
		if (_spine == null)
			Awake();

		_spine.enabled = false;

		// The old requests are released before they are replaced, so only one asset and material
		// pair stays loaded per icon.
		UnloadAsset();

		_requestAsset = GameAssets.LoadAsync < SkeletonDataAsset >(pathAsset);
		_requestMaterial = GameAssets.LoadAsync< Material >(pathMaterial);

		yield return _requestAsset;
		yield return _requestMaterial;

		_spine.skeletonDataAsset = _requestAsset.asset as SkeletonDataAsset;
		_spine.material = _requestMaterial.asset as Material;
		_spine.startingLoop = true;
		_spine.startingAnimation = img;

		yield return null;

		_spine.Initialize(true);

		yield return new WaitForEndOfFrame();

		_spine.enabled = true;
	}

	string pathAsset
	{
		get
		{
			// Ids such as "250" take the prop path. Any other id is parsed and divided by 100:
			// "305" gives 3 (diamond), "120" gives 1 (energy) and "2" gives 0 (money path with the
			// id). A non-numeric id that doesn't start with "2" makes int.Parse throw.
			if(img.Length > 1 && img.StartsWith("2"))
			{
				return string.Format("Common_Reward/Spine_PropIcon/{0}/{0}_SkeletonData", img);
			}

			switch (int.Parse(img) / 100)
			{
				case 3:
					return string.Format("Common_Reward/Spine_DiamondIcon/spine_shopIcon_diamod_SkeletonData");
				case 1:
					return string.Format("Common_Reward/Spine_EnergyIcon/spine_shopIcon_energy_SkeletonData");
				default:
					return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_SkeletonData", img);
			}
		}
	}

	/// <summary>
	/// This mirrors pathAsset case for case, so the material always comes from the same folder as
	/// the skeleton data.
	/// </summary>
	string pathMaterial
	{
		get
		{
			if(img.Length > 1 && img.StartsWith("2"))
			{
				return string.Format("Common_Reward/Spine_PropIcon/{0}/{0}_Material", img);
			}

			switch (int.Parse(img) / 100)
			{
				case 3:
					return string.Format("Common_Reward/Spine_DiamondIcon/spine_shopIcon_diamod_Material");
				case 1:
					return string.Format("Common_Reward/Spine_EnergyIcon/spine_shopIcon_energy_Material");
				default:
					return string.Format("Common_Reward/Spine_MoneyIcon/{0}/{0}_Material", img);
			}
		}
	}
}
