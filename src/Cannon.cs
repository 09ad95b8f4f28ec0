/*
 * Fires once per fire request. It starts the fire animation, shakes the camera and plays the
 * sound, then after 4.6 s spawns a barrel at the target's position and clears fire. Resetting the
 * Fire bool while idle lets the next request trigger again.
 */
using UnityEngine;

public class Cannon : MonoBehaviour {
    public bool fire;
    public Animator animator;
    float timer;
    public CameraShake shake;
    public AudioClip cannonFireSound;
    public Camera cam;
    public GameObject barrel;
    public MoveTarget moveTarget;

    void Start() {
    }

    void Update() {
        if (fire) {
            timer += Time.deltaTime;
            if (!animator.GetBool("Fire")) {
                animator.SetBool("Fire", true);
                shake.shake = 1f;
                AudioSource.PlayClipAtPoint(cannonFireSound, cam.transform.position, 1);
            }

            if (timer > 4.6f) {
                if (barrel) {
                    Instantiate(barrel, moveTarget.targetPos, Quaternion.identity);
                }

                timer = 0;
                fire = false;
            }
        }
        else {
            animator.SetBool("Fire", false);
        }
    }
}
