/*
 * At Start, creates an empty child at the object's position and gives it a second SpriteRenderer
 * with the same sprite as this object's renderer. The sprite is copied once, so later changes to
 * the first renderer are not mirrored.
 */
using UnityEngine;

public class DoubleSprites : MonoBehaviour {

	public SpriteRenderer firstSpriterRenderer;
	public SpriteRenderer secondSpriteRenderer;

	private GameObject child;

	void Start () {

		firstSpriterRenderer = GetComponent<SpriteRenderer> ();

		child = new GameObject ();
		child.transform.position = this.transform.position;
		child.transform.parent = this.transform;

		secondSpriteRenderer = new SpriteRenderer ();
		secondSpriteRenderer = child.AddComponent<SpriteRenderer> ();
		secondSpriteRenderer.sprite = firstSpriterRenderer.sprite;

	}

	void Update () {
		
	}
}
