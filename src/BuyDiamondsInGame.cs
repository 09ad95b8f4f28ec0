/*
 * Shows or hides the shop object to match shopOpen, polling ten times a second after a half-second
 * start delay. OpenShop and ExitShop only set the flag, so the change appears on the next poll.
 */
using UnityEngine;

public class BuyDiamondsInGame : MonoBehaviour {

    public GameObject shopGo;
    public bool shopOpen;

    void Start() {
        InvokeRepeating("DoUpdate", 0.5f, 0.1f);
    }

    void DoUpdate() {
        if (shopOpen) {
            if (!shopGo.activeSelf) {
                shopGo.SetActive(true);
            }
        }
        else {
            if (shopGo.activeSelf) {

                shopGo.SetActive(false);
            }
        }
    }

    public void OpenShop() {
        shopOpen = true;
    }

    public void ExitShop() {
        shopOpen = false;
    }
}
