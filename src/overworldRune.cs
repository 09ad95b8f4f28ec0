using UnityEngine;
using System.IO;

/// <summary>
/// This script handels the visible runes that become shown in the overworld
/// to show the plyer where he can interact with rune
/// </summary>
public class overworldRune : MonoBehaviour {
    //animator of instnace
    public Animator animator;

    //rune number of this instance. from 0-4
    public int runeNumber;

    //the path to the persistent datapath
	private string persistentDataPath;

    //collider of this instance
    private PolygonCollider2D col;

    /// <summary>
    /// Start this instance. set attributes.
    /// </summary>
    private void Start ()
    {
        //set attributes

		this.persistentDataPath = Application.persistentDataPath;

        //check if instance should be active or not
        //check if file for this rune exists, otherwise deactive rune-instance
        //check if rune is done. if not just show the run without background-lines

		if (File.Exists (persistentDataPath + "/Rune_" + this.runeNumber.ToString ())) {
			// The rune shows only when its Rune_N file exists; the Done animation plays only once
			// the matching _Intro_Done file exists too.
			if (File.Exists (persistentDataPath + "/Rune_" + this.runeNumber.ToString () + "_Intro_Done")) {
				// A null animator here is not fatal because Update looks one up from the children.
				if (animator) {
					animator.enabled = true;	
					animator.SetBool ("Done",true);
				}

				//set collider

				if (base.gameObject.GetComponentInChildren<PolygonCollider2D> () && base.gameObject.GetComponentInChildren<PolygonCollider2D> ()) {
					// The collider is cached here only for a finished rune, but Update looks it up
					// anyway if it is still missing.
					col = base.GetComponentInChildren<PolygonCollider2D> ();
				}
			}	
		} else {
			// Without the Rune_N file the object deactivates itself, which also stops its Update.
			base.gameObject.SetActive (false);
		}
    }

	/// <summary>
	/// Update this instance. check if configurations are not null
	/// </summary>
	private void Update()
    {
        //check if animator is not configured, thne set it
        //else check if animator is there, enable it

        if (!animator)
        {
            // The lookup is repeated every frame until a child animator is found.
            if (base.gameObject.GetComponentInChildren<Animator>() && base.gameObject.GetComponentInChildren<Animator>())
            {
                animator = base.GetComponentInChildren<Animator>();
                if (File.Exists (persistentDataPath + "/Rune_" + this.runeNumber.ToString () + "_Intro_Done")) {
                    animator.enabled = true;
                    animator.SetBool ("Done",true);
                }
            }
        }
        else if (animator)
        {
            if (!animator.enabled)
            {
                // The animator is re-enabled every frame if anything disables it.
                animator.enabled = true;
            }
        }

        //check if collider is configured, then disable it
        //otherwise look it up

        if (col)
        {
            if (col.enabled)
            {
                // A cached collider is always kept disabled, so the rune takes no clicks through
                // this collider.
                col.enabled = false;
            }
        }
        else
        {
            // The collider gets disabled on the frame after it is found, not the same frame.
            if (base.gameObject.GetComponentInChildren<PolygonCollider2D>() && base.gameObject.GetComponentInChildren<PolygonCollider2D>())
            {
                col = base.GetComponentInChildren<PolygonCollider2D>();
            }
        }
    }
}
