/*
 * A pooled bubble image that drifts upward and fades. Init reparents it and gives it a random
 * scale, speed and alpha, dims it while UIPet.isMasking is set, and places it near the given rect.
 * Update moves it each frame and returns it to the pool when alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetBubble : MonoBehaviour
{
    private RectTransform trans;
    private Image img;

    private ObjectPool pool;
    private Vector2 speed;
    private Color c;

    private Vector2 anchor
    {
        get { return trans.anchoredPosition; }
        set { trans.anchoredPosition = value; }
    }
    
    private void Awake()
    {
        trans = transform as RectTransform;
        img = GetComponent<Image>();
    }
      
    public void Init(ObjectPool pool, RectTransform rect, Transform parent)
    {
        transform.SetParent(parent);
        transform.localScale = Vector3.one * Random.Range(0.1f, 0.5f);

        this.pool = pool;
        speed = new Vector2(Random.Range(-15f, 15f), Random.Range(70f, 90f));

        c = Color.white;
        if (UIPet.isMasking)
        {
            // Scaling the colour dims RGB to 0.2; alpha is set again on the next line.
            c *= 0.2f;
        }

        c.a = Random.Range(0.8f, 1f);
        img.color = c;
                
        transform.position = rect.position;
        // The position first matches rect, then gets a random offset of up to 100 in anchored
        // units.
        anchor += Random.insideUnitCircle * 100;       
    }  

    private void Update()
    {
        anchor += speed * Time.deltaTime;
        
        c = img.color;
        // Alpha falls 0.4 per second, so a start of 0.8 to 1 lasts 2 to 2.5 seconds.
        c.a -= Time.deltaTime * 0.4f;

        if (c.a <= 0)
        {
            pool.Recycle(gameObject);
        }
        else
        {
            img.color = c;
        }
    }

}
