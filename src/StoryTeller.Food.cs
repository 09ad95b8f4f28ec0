/*
 * Shows an ad when one is ready and none is playing, then adds one food and flags its update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public partial class StoryTeller : MonoBehaviour
{
    public void AddFood()
    {
        if (Advertisement.IsReady())
        {
            if (!Advertisement.isShowing)
            {
                Advertisement.Show();
                // Food is added as soon as Show is called; the ad's outcome is never checked.
                updateTimes.food += 1;
                updateTimes.updateFoodTime = true;
            }
        }
        else { }
    }
}
