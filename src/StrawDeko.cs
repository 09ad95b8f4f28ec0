/*
 * Randomly varies the renderer's look once at start: three independent coin flips may swap in the
 * other sprite and mirror it on either axis.
 */
using UnityEngine;

public class StrawDeko : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Sprite sprite;

    // Start is called before the first frame update
    void Start()
    {
        // Integer Range excludes its maximum, so each call returns 0 or 1, an even chance.
        if (Random.Range(0, 2) == 1)
        {
            spriteRenderer.sprite = sprite;
        }

        if (Random.Range(0, 2) == 1)
        {
            spriteRenderer.flipX = true;
        }

        if (Random.Range(0, 2) == 1)
        {
            spriteRenderer.flipY = true;
        }
    }

}
