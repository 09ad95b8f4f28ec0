/*
 * Shakes a camera or a text object while shake stays above zero. In camera mode it jitters the
 * position, vibrates the handheld once per shake when enabled, and afterwards eases back to its
 * start point or toward the boss shake center. In text mode it jitters around its start point and
 * is moved far away when the shake ends.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    bool vibrateActive;

    public float shake;               // amount of shake
    public float shakeAmount = 0.7f;  // a measure of magnitude of the shake
    public float decreaseFactor = 1.0f;  // how the shake will decrease (uniform or gradually)

    Vector3 startPos;
    bool setPos;
    public bool mainCam;
    public bool text;
    public bool bossCam;
    public GameObject endBossCamShakeCenter;
    
    public float fixedZ;

    public GlobalControll globalControll;

    void Start() {
        startPos = transform.localPosition;

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll")
                .GetComponent<GlobalControll>();
        }
    }

    /// <summary>
    /// Recaptures the rest point that the main camera and text mode return to.
    /// </summary>
    public void SetPos() {
        startPos = transform.localPosition;
    }

    void Update() {
        // A nonzero fixedZ pins the depth every frame; zero leaves it free.
        if (fixedZ != 0) {
            transform.position = new Vector3(transform.position.x, transform.position.y,
                fixedZ);
        }

        if (!text) {
            if (shake > 0) {
                // Offsets add up from frame to frame rather than being measured from startPos. The
                // time left falls by deltaTime × decreaseFactor, so shake 1 with factor 1 lasts
                // about one second.
                transform.position += Random.insideUnitSphere * shakeAmount;  // shake it
                if (!vibrateActive) {
                    // globalControll must be set whenever a shake runs in camera mode.
                    if (globalControll.vibrate) {
                        Handheld.Vibrate();
                        vibrateActive = true;
                    }
                }

                shake -= Time.deltaTime * decreaseFactor;
                setPos = true;
            }
            else {
                if (mainCam) {
                    // Lerp through Vector2 moves only x and y; the current z is kept as the
                    // camera's depth.
                    transform.position = (Vector3)Vector2.Lerp(transform.position, startPos, Time.deltaTime)
                        + new Vector3(0, 0, transform.position.z);
                    
                }

                if (endBossCamShakeCenter && bossCam) {
                    // Assigning a Vector2 sets z to 0, until fixedZ, if set, restores it on the
                    // next frame.
                    transform.position = Vector2.Lerp(transform.position,
                        endBossCamShakeCenter.transform.position, Time.deltaTime);
                }
            }

            if (shake <= 0) {
                vibrateActive = false;
            }
        }
        else if (text) {
            transform.localPosition = startPos + Random.insideUnitSphere * shakeAmount;

            if (shake > 0) {
                shake -= Time.deltaTime * decreaseFactor;
            }

            if (shake <= 0) {
                transform.position = new Vector3(9999, 9999, 9999);
            }
        }
    }
}
