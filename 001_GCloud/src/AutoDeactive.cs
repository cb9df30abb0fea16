/*
 * Turns its GameObject off once deactiveDelay seconds pass after each enable.
 */
using UnityEngine;

public class AutoDeactive : MonoBehaviour {

    public bool hideOnDisable = false;
    private float deactiveTime;
    public float deactiveDelay = 5f;

    private void OnEnable(){
        // Re-enabling restarts the countdown, e.g. enabled at 10s with delay 5 turns off after
        // 15s.
        deactiveTime = Time.time + deactiveDelay;
    }

    void Update () {
        if (Time.time > deactiveTime ){
            gameObject.SetActive(false);
        }    
    }

    private void OnDisable()
    {
        if (hideOnDisable){
            gameObject.SetActive(false);
        }
    }
}
