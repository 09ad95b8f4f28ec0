/*
 * Points an arrow at a target and fades it as the arrow nears it. SetTarget aims the arrow, makes
 * it fully opaque and enables it. Update keeps it aimed and sets its alpha from the distance.
 */
using UnityEngine;

public class PointingArrow : MonoBehaviour
{
    Vector2 tar = new Vector2(10, 10);

    float dist;
    private Color tmpColor = new Color(1, 1, 1, 1);
    public bool enable;

    public SpriteRenderer arrowSprite;

    Vector3 rot = new Vector3(0.0f, 90.0f, 0.0f);
    // Use this for initialization
    void Start()
    {
        tmpColor = arrowSprite.color;
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(tar);
        tmpColor = arrowSprite.color;

        dist = Vector2.Distance(transform.position, tar);

        // Within 3 units, alpha is distance minus 2, clamped to 0..1, so at 2.5 units alpha is
        // 0.5. Below 2 units it becomes 0 and the arrow stays hidden until the next SetTarget.
        if (dist < 3.0f)
        {
            tmpColor.a = dist-2.0f;
            if (tmpColor.a > 1.0f)
            {
                tmpColor.a = 1.0f;
            }
            if (tmpColor.a < 0.0f)
            {
                tmpColor.a = 0.0f;
                enable = false;
            }
            arrowSprite.color = tmpColor;
        }

        if (!enable)
        {
            tmpColor.a = 0.0f;
            arrowSprite.color = tmpColor;
        }
    }

    public void SetTarget(Vector2 tarPos)
    {
        transform.LookAt(tarPos);
        tmpColor.a = 1.0f;
        arrowSprite.color = tmpColor;
        enable = true;
        tar = tarPos;
    }
}
