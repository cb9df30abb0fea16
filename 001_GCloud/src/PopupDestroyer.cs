/*
 * Holds hidden popups for reuse and destroys them later. Each popup is stored with the time it was
 * added. Every 31st frame, Update drops entries whose popup is already destroyed. It then destroys
 * the oldest live popup if more than two are cached, or if that popup was added over 20 seconds
 * ago.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 功能：当需要动画关闭或者打开Popup的时候用的组件，带缓存的释放功能
/// </summary>
public class PopupDestroyer : MonoBehaviour
{
    private const int maxCacheCount = 2;
    private const float maxCacheTime = 20F;

    private Dictionary<Popup, float> popups = new Dictionary<Popup, float>();

    private void Update()
    {
        if (Time.frameCount % 31 == 0)
        {
            var it = popups.GetEnumerator();
            Popup pp = null;
            float time = Time.time;
            int count = 0;

            List<Popup> removeList = new List<Popup>();
            while(it.MoveNext())
            {
                // Popups destroyed elsewhere test false here and are removed from the map.
                if(!it.Current.Key)
                {
                    removeList.Add(it.Current.Key);
                    continue;
                }
                
                count++;

                // Starting from now, this search finds the earliest added time. For example, with
                // entries at 5, 10 and 12 s and a count of 3, the one at 5 s is destroyed.
                if(it.Current.Value < time)
                {
                    pp = it.Current.Key;
                    time = it.Current.Value;
                }
            }

            foreach(Popup p in removeList)
            {
                popups.Remove(p);
            }

            // At most one popup is destroyed per pass.
            if (count > maxCacheCount || (Time.time - time > maxCacheTime))
            {
                popups.Remove(pp);
                if(pp != null)
                    Destroy(pp.gameObject);
            }
        }
    }

    void OnDestroy()
    {
        popups.Clear();
    }

    public void Add(Popup popup)
    {
        popups[popup] = Time.time;
    }

    public void Remove(Popup popup)
    {
        if(popups.ContainsKey(popup))
            popups.Remove(popup);
    }
}
