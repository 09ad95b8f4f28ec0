/*
 * Builds the minimap once the dungeon is complete. It collects the world rooms and map doors by
 * tag, creates a UI tile for each inside mapObjects, and places each tile at its world position
 * scaled by 300. Room tiles are linked to their room's player-presence checker, and door tiles to
 * their world door. The build runs once, waits for delay seconds, and is skipped in the listed
 * scenes. Afterwards rooms and doors hold the UI copies, not the world objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BuildMap : MonoBehaviour {
    public bool buildMap;
    public List<GameObject> rooms;
    public GameObject[] doors;
    public GameObject mapObjects;
    public GameObject room;
    public GameObject door;
    public GameObject[] mapRooms;
    public Animator animator;
    public float factor;
    public GameController gameController;
    Vector3 tempPos;
    public GameObject viewPort;

    public Vector3 vieportScale = new Vector3(.2f, .2f, .2f);
    public float delay;
    public float timer;
    private void Update() {
        // timer counts from the component's first frame, so delay is measured from then, not from
        // when buildMap became true.
        timer += Time.deltaTime;
        if (buildMap && timer > delay && gameController) {
            if (SceneManager.GetActiveScene().name != "Pet" && 
                SceneManager.GetActiveScene().name != "OcctoBoss" && 
                SceneManager.GetActiveScene().name != "hint_1" && 
                SceneManager.GetActiveScene().name != "FatBoss" && 
                SceneManager.GetActiveScene().name != "EndBoss" && 
                SceneManager.GetActiveScene().name != "Arena" && 
                gameController.currentRooms == gameController.maxRooms) {
                // Found rooms are appended to whatever the list already holds.
                foreach (GameObject r in GameObject.FindGameObjectsWithTag("Room")) {
                    rooms.Add(r);
                }
                
                if (rooms.Count > 0) {
                    // Drops any other room standing on the same x and y as rooms[i], so each grid
                    // position yields one map tile; the Vector2 cast ignores z.
                    for (int i = 0; i < rooms.Count; i++) {
                        Vector2 temp = rooms[i].transform.position;
                        for (int j = 0; j < rooms.Count; j++) {
                            if (rooms[j] != rooms[i]) {
                                if ((Vector2)rooms[j].transform.position == temp) {
                                    rooms.Remove(rooms[j]);
                                }
                            }
                        }
                    }
                }

                // Doors are searched by tag only when none were assigned.
                if (doors.Length == 0) {
                    doors = GameObject.FindGameObjectsWithTag("MapDoor");
                }

                if (rooms != null && doors != null) {
                    mapRooms = new GameObject[rooms.Count];

                    for (int i = 0; i < rooms.Count; i++) {
                        // Sets the main camera's orthographic size as a side effect. The screen
                        // point only gives the starting position, which the localPosition below
                        // replaces.
                        Camera.main.orthographicSize = 1.8f;
                        GameObject newRoom = Instantiate(room,
                            RectTransformUtility.WorldToScreenPoint(Camera.main, rooms[i].transform.position),
                            Quaternion.identity);
                        newRoom.transform.SetParent(mapObjects.transform);
                        // Parenting can change the clone's scale, so the prefab's scale and size
                        // are applied again.
                        newRoom.transform.localScale = room.transform.localScale;

                        newRoom.GetComponent<RectTransform>().sizeDelta = room.GetComponent<RectTransform>().sizeDelta;

                        // World coordinates are scaled by 300 into map space; for example, a room
                        // at (2, -4) gets a tile at local (600, -1200).
                        newRoom.transform.localPosition = new Vector3(
                            rooms[i].transform.position.x * 300,
                            rooms[i].transform.position.y * 300,
                            rooms[i].transform.position.z * 300);

                        // Every room needs a child named PlayerInRoomChecker with a
                        // CheckIfPlayerEnterRoom component; the tile keeps this reference after
                        // the world room is replaced in the list.
                        newRoom.GetComponent<RelatedRoom>().checker = rooms[i].transform.Find("PlayerInRoomChecker")
                            .GetComponent<CheckIfPlayerEnterRoom>();

                        mapRooms[i] = newRoom;
                        // Overwriting rooms[i] leaves the list holding map tiles instead of world
                        // rooms.
                        rooms[i] = newRoom;
                    }
                }

                for (int i = 0; i < doors.Length; i++) {
                    Camera.main.orthographicSize = 1.8f;
                    GameObject newDoor = Instantiate(door,
                        RectTransformUtility.WorldToScreenPoint(Camera.main, doors[i].transform.position),
                        Quaternion.identity);

                    // The door tile gets a RelatedDoor pointing at its world door, and below its
                    // size is made four times the prefab's.
                    newDoor.AddComponent<RelatedDoor>();
                    newDoor.GetComponent<RelatedDoor>().door = doors[i];
                    newDoor.transform.SetParent(mapObjects.transform);
                    newDoor.transform.localScale = door.transform.localScale;

                    newDoor.transform.localPosition = new Vector3(
                        doors[i].transform.position.x * 300,
                        doors[i].transform.position.y * 300,
                        doors[i].transform.position.z * 300);

                    newDoor.GetComponent<RectTransform>().sizeDelta =
                        new Vector2(newDoor.GetComponent<RectTransform>().sizeDelta.x * 4,
                        newDoor.GetComponent<RectTransform>().sizeDelta.y * 4);

                    doors[i] = newDoor;
                }

                if (animator) {
                    animator.enabled = true;
                }

                // Clearing buildMap makes the build one-shot; the viewport is then rescaled to
                // vieportScale.
                buildMap = false;
                viewPort.transform.localScale = vieportScale;
            }
        }
    }
}
