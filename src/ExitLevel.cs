/*
 * Waits more than delay seconds, then, while neither the message nor the map is showing, sets the
 * exit flags on the game and global controllers every frame. Start fills unassigned references
 * from tagged objects; gameController is never looked up.
 */
using UnityEngine;

public class ExitLevel : MonoBehaviour
{
    public float delay;
    public GameController gameController;
    float timer;
    GlobalControll globalControll;
    public MapHandler map;
    public Message message;
    void Start()
    {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!map && GameObject.FindGameObjectWithTag("Map"))
        {
            map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
        }

        if (!message && GameObject.FindGameObjectWithTag("Message"))
        {
            message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
        }
    }

    void Update()
    {
        timer = timer + Time.deltaTime;

        // A missing message or map counts as hidden, so it never blocks the exit.
        if (timer > delay && (!message || !message.show) && (!map || !map.show))
        {
            gameController.playerHaveKey = true;
            gameController.exitLevel = true;
            globalControll.exitCowLevel = true;
        }
    }
}
