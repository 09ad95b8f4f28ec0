/*
 * Latches onTrigger true when an object tagged MainCamera enters or stays in the polygon trigger,
 * then disables that collider. Exits are ignored once the collider is disabled, so onTrigger stays
 * true after the first contact.
 */
using UnityEngine;

public class CariageTrigger : MonoBehaviour {
    public bool onTrigger;

    PolygonCollider2D polCol2d;

    void Start() {
        polCol2d = GetComponent<PolygonCollider2D>();
        onTrigger = false;
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (polCol2d.isActiveAndEnabled) {
            if (other.tag == "MainCamera") {
                onTrigger = true;
                polCol2d.enabled = false;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (polCol2d.isActiveAndEnabled) {
            if (other.tag == "MainCamera") {
                onTrigger = false;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other) {
        if (polCol2d.isActiveAndEnabled) {
            if (other.tag == "MainCamera") {
                onTrigger = true;
                polCol2d.enabled = false;
            }
        }
    }
}
