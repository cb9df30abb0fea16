/*
 * Shows a weighted random tip each time it is enabled; Awake parses entries of the form
 * text|weight and sums the weights into count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class UIPetBottomTip : MonoBehaviour
{
    private int count;
    private Dictionary<string, int> tips;

    private void Awake()
    {
        tips = new Dictionary<string, int>();
        foreach (var item in Language.GetArray("UI.Pet.RecoverSlow"))
        {
            var split = item.Split('|');
            // Two entries with the same text make Add throw.
            tips.Add(split[0], System.Convert.ToInt32(split[1]));
            count += System.Convert.ToInt32(split[1]);
        }
    }

    private void OnEnable()
    {
        // With weights 3 and 1, count is 4: indexes 0 to 2 pick the first tip, and index 3 picks
        // the second.
        var index = Random.Range(0, count);
        foreach (var item in tips.Keys)
        {
            index -= tips[item];
            if (index < 0)
            {
                GetComponent<Text>().text = item;
                break;
            }
        }
    }
}
