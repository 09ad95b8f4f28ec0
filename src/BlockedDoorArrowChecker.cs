/*
 * Tracks whether the mouse cursor is currently over this object's collider.
 */
using UnityEngine;

public class BlockedDoorArrowChecker : MonoBehaviour
{
    public bool mouseOver;

    void OnMouseOver()
    {
        mouseOver = true;
    }

    void OnMouseExit()
    {
        mouseOver = false;
    }
}
