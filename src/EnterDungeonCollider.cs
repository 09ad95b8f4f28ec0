/*
 * Opens the Dungeons menu through HandleMenus whenever any 2D collider enters this trigger.
 */
using UnityEngine;

public class EnterDungeonCollider : MonoBehaviour {
    public HandleMenus handleMenus;
    public StoryTeller storyTeller;
    public Message message;
    public OptionsScreen optionsScreen;

    void OnTriggerEnter2D(Collider2D other)
    {
        handleMenus.OpenPanel("Dungeons");
    }
}
