/*
 * Calls skipButton.Skip() on every frame while this component is enabled.
 */
using UnityEngine;

public class IntroDone : MonoBehaviour {
    public SkipIntro skipButton;

	void Update () {
        skipButton.Skip();
	}
}
