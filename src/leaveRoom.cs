/*
 * Holds a compass direction and a dungeon-builder reference; its mouse-over handler does nothing.
 */
using UnityEngine;

public class leaveRoom : MonoBehaviour {

	public enum DIRECTION
    {
        north,
        south,
        east,
        west
    };

    public DIRECTION direction;
    public BuildDungeon buildDungeon;
    void OnMouseOver()
    {
    }
}
