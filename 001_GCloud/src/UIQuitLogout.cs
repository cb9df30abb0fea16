/*
 * Removes its game object when enabled while the game is logging in.
 */
using UnityEngine;

public class UIQuitLogout : MonoBehaviour
{
    void OnEnable()
    {
        if (Global.gameStatus == GameStatus.Login)
        {
            Destroy(this.gameObject);
        }
    }
}
