/*
 * Scales a UI rect to the screen at start, then every 0.1 seconds moves this object to the end of
 * its sibling order so it draws above its siblings.
 */
using UnityEngine;

public class PlayerMapPos : MonoBehaviour
{
    public Vector2 size;

    public RectTransform rectTrans;

    // Use this for initialization
    void Start()
    {

        // Size is scaled against a 500 by 900 reference, so size.x 50 on a 1000-pixel-wide screen
        // gives a width of 100.
        rectTrans.sizeDelta = new Vector2((size.x / 500.0f) * Screen.width, (size.y / 900.0f) * Screen.height);

        InvokeRepeating("DoUpdate", 0.1f, 0.1f);
    }

    void DoUpdate()
    {

        RectTransformUtility.WorldToScreenPoint(Camera.main, Camera.main.transform.position);
        transform.SetAsLastSibling();

    }
}
