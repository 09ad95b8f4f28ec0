/*
 * Drives a homing enemy shot. Each frame it turns rotTrans to face the player's body and moves it
 * toward the body at 3 units per second. On contact it deals depth-scaled damage through
 * Player.BulletHit, then hands itself back to its pool. The player, body and GlobalControll
 * references are found by tag and searched for again every frame while missing.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public Transform playerTrans;
    public Player player;
    public bool rotate = false;
    public float rotationSpeed;
    public Transform rotTrans;
    public PoolObject rootPool;
    public int damage;
    GlobalControll globalControll;

    void Start() {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll")
                .GetComponent<GlobalControll>();
        }
        if (!player && GameObject.FindGameObjectWithTag("Player")) {
            player = GameObject.FindGameObjectWithTag("Player")
                .GetComponent<Player>();
        }

        if (!playerTrans && GameObject.FindGameObjectWithTag("PlayerBody")) {
            playerTrans = GameObject.FindGameObjectWithTag("PlayerBody")
                .GetComponent<Transform>();
        }
    }

    void Update() {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll")
                .GetComponent<GlobalControll>();
        }

        if (!player && GameObject.FindGameObjectWithTag("Player")) {
            player = GameObject.FindGameObjectWithTag("Player")
                .GetComponent<Player>();
        }

        if (!playerTrans && GameObject.FindGameObjectWithTag("PlayerBody")) {
            playerTrans = GameObject.FindGameObjectWithTag("PlayerBody")
                .GetComponent<Transform>();
        }

        // Nothing moves or hits until both player references are found.
        if (playerTrans && player) {
            if (rotate) {
                rotTrans.Rotate(Vector3.forward * (rotationSpeed * Time.deltaTime));
            }

            Vector3 diff = playerTrans.position - transform.position;
            // Atan2 of the offset gives the heading in degrees; for example, a player straight
            // above gives 90.
            float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            rotTrans.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

            // MoveTowards never overshoots, so the shot settles on the player's position rather
            // than passing it.
            rotTrans.position = Vector3.MoveTowards(rotTrans.position, playerTrans.position, 3f * Time.deltaTime);

            // Damage grows with depth: dungeon 3, level 2 gives 1 + (int)(5 × 1.3) = 7.
            // A shot handed back to its pool hits no more.
            if (rootPool.inUse && Vector2.Distance(rotTrans.position, playerTrans.position) < .1f) {
                // Without GlobalControll, damage keeps its assigned value.
                if (globalControll) {
                    damage = 1 + (int)((globalControll.dungeonNumber + globalControll.dungeonLevel) * 1.3f);
                }
                // Damage is capped at the player's remaining health; for example, 7 against 4
                // health deals 4.
                if (damage > player.health) {
                    damage = player.health;
                }

                player.BulletHit(damage);
                rootPool.inUse = false;
            }
        }
    }
}
