/*
 * Grows a random dungeon room by room. A room started with initDungeon picks one to four open
 * doors. It then spawns a copy of the controller's room prefab two units beyond each open door
 * whose checker finds that spot empty, and each copy carries this same component. A shared room
 * count on the GameController caps growth at maxRooms, and each room waits until that count is
 * reached before it finalises. Finalising disables the room's box collider and its checkers,
 * activates its extra objects and closes doors that lead nowhere. The doorsEnable slots and the
 * four door flags on the room describe the same doors and are kept in step.
 */
using UnityEngine;

public class BuildDungeon : MonoBehaviour {
    public enum DIRECTIONCAMEFROM {
        north,
        sout,
        east,
        west
    }
    public DIRECTIONCAMEFROM directionCameFrom;

    public bool initDungeon;
    public DungeonRoom room;
    /// <summary>
    /// Set once the room has finalised; after that FixedUpdate does nothing more for this room.
    /// </summary>
    bool done;

    /// <summary>
    /// Per-direction build guards: a side is only spawned while its flag is still true.
    /// </summary>
    bool northBuild = true, southBuild = true, eastBuild = true, westBuild = true;
    public RoomChecker roomCheckerNorth;
    public RoomChecker roomCheckerSouth;
    public RoomChecker roomCheckerEast;
    public RoomChecker roomCheckerWest;

    public Destroy northDestroy, southDestroy, eastDestroy, westDestroy;

    public BuildDungeon northRoom, southRoom, eastRoom, westRoom;

    int roomDoor;
    public int doorCount;
    /// <summary>
    /// Fixed-step time accumulated before a non-start room is allowed to act.
    /// </summary>
    float lifeTime;
    /// <summary>
    /// True from door selection until the single AddRooms pass has run; while it is false and
    /// addRoom is true, the room is in its waiting and finalising phase.
    /// </summary>
    bool addRooms;
    public bool addRoom;
    /// <summary>
    /// Counts distinct doors opened by the selection loop; it is compared against doorCount.
    /// </summary>
    int enableDoors;
    bool colliderDisabled;

    /// <summary>
    /// Activated only at finalisation, once the dungeon is complete; null entries are skipped.
    /// </summary>
    public GameObject[] objects;
    public GameController gameController;

    void Start() {
        if (!gameController && GameObject.FindGameObjectWithTag("GameController")) {
            gameController = GameObject.FindGameObjectWithTag("GameController")
                .GetComponent<GameController>();
        }
    }

    void FixedUpdate() {
        if (!done) {

            // The start room acts at once. Other rooms wait until lifeTime passes 0.1 s, a few
            // fixed steps at the default 0.02 s step, after which addRoom latches true.
            if (room.startRoom) {
                addRoom = true;
            }

            if (!addRoom) {
                lifeTime += Time.deltaTime;
                if (lifeTime > 0.1f) {
                    addRoom = true;
                }
            }

            // Door selection does not depend on addRoom, so it happens on the first fixed step
            // that initDungeon is true, before any building.
            if (initDungeon) {
                // Integer Random.Range excludes its upper bound, so doorCount is 1 to 4.
                doorCount = Random.Range(1, 5);
                room.doorsEnable[0] = false;
                room.doorsEnable[1] = false;
                room.doorsEnable[2] = false;
                room.doorsEnable[3] = false;

                // Picks random slots and counts only slots not yet open, so exactly doorCount
                // distinct doors end up enabled. For example, doorCount 3 may draw 2, 2, 0, 3 and
                // stop after the third new slot.
                while (enableDoors != doorCount) {
                    roomDoor = Random.Range(0, room.doorsEnable.Length);
                    if (!room.doorsEnable[roomDoor]) {
                        room.doorsEnable[roomDoor] = true;
                        enableDoors++;
                    }
                }

                // Slot order here is north 0, south 1, east 2, west 3; keep this mapping in step
                // with the pruning indexes below.
                room.doorNorhtEnable = room.doorsEnable[0];
                room.doorSouthEnable = room.doorsEnable[1];
                room.doorEastEnable = room.doorsEnable[2];
                room.doorWestEnable = room.doorsEnable[3];

                // Clearing initDungeon and setting addRooms hands over to the build pass on a
                // later step, once addRoom is true.
                initDungeon = false;
                addRooms = true;
            }
            else if (!initDungeon && addRoom) {
                if (addRooms) {
                    // AddRooms clears addRooms itself, so it runs once and moves this room into
                    // the waiting phase.
                    AddRooms();
                }
                else {
                    // Finalising waits for the global room count to reach exactly maxRooms, so
                    // every room stays in this branch until the last neighbour has been spawned by
                    // any room.
                    if (gameController.currentRooms == gameController.maxRooms) {
                        if (!colliderDisabled) {
                            gameObject.GetComponent<BoxCollider2D>().enabled = false;
                            colliderDisabled = true;
                        }

                        for (int i = 0; i < objects.Length; i++) {
                            if (objects[i]) {
                                objects[i].SetActive(true);
                            }
                        }

                        // Removes doors whose neighbour was never created, using the slot indexes
                        // of AddRooms's else branches (north 0, south 1), which match the
                        // mapping at initDungeon.
                        if (room.doorNorhtEnable && !roomCheckerNorth.roomExists) {
                            room.doorsEnable[0] = false;
                        }

                        if (room.doorSouthEnable && !roomCheckerSouth.roomExists) {
                            room.doorsEnable[1] = false;
                        }

                        if (room.doorWestEnable && !roomCheckerWest.roomExists) {
                            room.doorsEnable[3] = false;
                        }

                        if (room.doorEastEnable && !roomCheckerEast.roomExists) {
                            room.doorsEnable[2] = false;
                        }

                        // With done set, this room never re-enters the body of FixedUpdate, so the
                        // completion steps run once.
                        done = true;

                        // The checkers are disabled only here, when nothing more will be built;
                        // unassigned checkers are skipped.
                        if (roomCheckerEast) {
                            roomCheckerEast.enabled = false;
                        }
                        if (roomCheckerNorth) {
                            roomCheckerNorth.enabled = false;
                        }
                        if (roomCheckerWest) {
                            roomCheckerWest.enabled = false;
                        }
                        if (roomCheckerSouth) {
                            roomCheckerSouth.enabled = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes one build pass over the sides in the order north, south, west, east, each guarded by
    /// the room budget, so earlier sides take the last free slots. For example, with maxRooms 10
    /// and currentRooms 9, only the first open, empty side in that order gets a room, and the other
    /// doors stay open until finalisation prunes them. A side is skipped when its door is closed or
    /// its checker is unassigned.
    /// </summary>
    void AddRooms() {

        if (gameController.currentRooms < gameController.maxRooms) {
            if (room.doorNorhtEnable) {
                if (roomCheckerNorth) {
                    if (!roomCheckerNorth.roomExists) {
                        if (northBuild) {
                            // The neighbour sits two units up; south, west and east use the same
                            // two-unit spacing along their axes.
                            northRoom = Instantiate(gameController.roomPrefab,
                                new Vector3(transform.position.x,
                                transform.position.y + 2,
                                transform.position.z),
                                Quaternion.identity).GetComponent<BuildDungeon>();


                            // The count is raised right after each spawn, so the budget check
                            // before the next side sees it.
                            gameController.currentRooms = gameController.currentRooms + 1;
                            // The running count is appended to the clone's name, so spawned rooms
                            // get distinct suffixes.
                            northRoom.name = northRoom.name + gameController.currentRooms;

                            northBuild = false;
                        }
                    }
                    else {
                        // A room already stands to the north, so the door is closed in both the
                        // slot array and the flag, and nothing is built there.
                        room.doorsEnable[0] = false;
                        northBuild = false;
                        room.doorNorhtEnable = false;
                    }
                }
            }
        }

        if (gameController.currentRooms < gameController.maxRooms) {
            if (room.doorSouthEnable) {
                if (roomCheckerSouth) {
                    if (!roomCheckerSouth.roomExists) {
                        if (southBuild) {
                            southRoom = Instantiate(gameController.roomPrefab,
                                new Vector3(transform.position.x,
                                transform.position.y - 2,
                                transform.position.z),
                                Quaternion.identity).GetComponent<BuildDungeon>();

                            gameController.currentRooms = gameController.currentRooms + 1;
                            southRoom.name = southRoom.name + gameController.currentRooms;

                            southBuild = false;
                        }
                    }
                    else {
                        room.doorsEnable[1] = false;
                        room.doorSouthEnable = false;
                        southBuild = false;
                    }
                }
            }
        }

        if (gameController.currentRooms < gameController.maxRooms) {
            if (room.doorWestEnable) {
                if (roomCheckerWest) {
                    if (!roomCheckerWest.roomExists) {
                        if (westBuild) {
                            westRoom = Instantiate(gameController.roomPrefab,
                                    new Vector3(transform.position.x - 2,
                                    transform.position.y,
                                    transform.position.z),
                                    Quaternion.identity).GetComponent<BuildDungeon>();

                            gameController.currentRooms = gameController.currentRooms + 1;
                            westRoom.name = westRoom.name + gameController.currentRooms;

                            if (room.startRoom) {
                                westBuild = false;

                            }
                        }
                    }
                    else {
                        room.doorsEnable[3] = false;
                        room.doorWestEnable = false;
                        westBuild = false;
                    }
                }
            }
        }

        if (gameController.currentRooms < gameController.maxRooms) {
            if (room.doorEastEnable) {
                if (roomCheckerEast) {
                    if (!roomCheckerEast.roomExists) {
                        if (eastBuild) {
                            eastRoom = Instantiate(gameController.roomPrefab,
                                new Vector3(transform.position.x + 2,
                                transform.position.y,
                                transform.position.z),
                                Quaternion.identity).GetComponent<BuildDungeon>();

                            gameController.currentRooms = gameController.currentRooms + 1;
                            eastRoom.name = eastRoom.name + gameController.currentRooms;
                            eastBuild = false;
                        }
                    }
                    else {
                        room.doorsEnable[2] = false;
                        room.doorEastEnable = false;
                        eastBuild = false;
                    }
                }
            }
        }

        // After the pass, each assigned Destroy component on this room has destroyEnable set,
        // whether or not any room was spawned.
        if (northDestroy) {
            northDestroy.destroyEnable = true;
        }

        if (southDestroy) {
            southDestroy.destroyEnable = true;
        }

        if (eastDestroy) {
            eastDestroy.destroyEnable = true;
        }

        if (westDestroy) {
            westDestroy.destroyEnable = true;
        }

        // Clearing addRooms makes this a one-shot pass; FixedUpdate only calls it again if door
        // selection runs again.
        addRooms = false;
    }

}
