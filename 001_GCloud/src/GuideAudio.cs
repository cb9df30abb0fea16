using UnityEngine;


/// <summary>
/// An empty component: Start and Update do nothing.
/// </summary>
public class GuideAudio : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
