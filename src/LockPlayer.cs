/*
 * Keeps GameController.lockPlayer true every frame while this object exists and clears it when the
 * object is destroyed.
 */
using UnityEngine;

public class LockPlayer : MonoBehaviour {
    public GameController gameController;

    void Start()
    {
        if (!gameController)
        {
            if (GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }
    }

    void Update () {
        // Setting it every frame overrides any other script that clears the lock in the meantime.
        gameController.lockPlayer = true;
	}

    void OnDestroy()
    {
        gameController.lockPlayer = false;
    }
}
