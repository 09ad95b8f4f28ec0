using UnityEngine;

/// <summary>
/// Sits on the object tagged "CharacterWindow" in the town. It tells whether the character panel
/// is open and whether the player stands near the priest, the potion shop, the smith or the
/// father (within nearDistance). The character button opens the panel once charButtonActive;
/// buttonIntro marks the button while the story points at it. The panel's parts (potions, skills
/// shop, level up, gold) are switched by StoryTeller.
/// </summary>
public class CharacterWindow : MonoBehaviour {

	public bool charWindowOpen;
	public bool charButtonActive;
	public bool buttonIntro;
	public GameObject buttonIntroGo;

	public bool nearPriest;
	public bool nearShop;
	public bool nearSmith;
	public bool nearFather;
	public float nearDistance = 3f;
	public Transform playerTrans, priestTrans, shopTrans, smithTrans, fatherTrans;

	public GameObject potionsGo;
	public GameObject potionsAddGo;
	public GameObject skillsShopGo;
	public GameObject levelUpGo;
	public GameObject goldGo;

	public HandleMenus handleMenus;

	void Update () {
		charWindowOpen = handleMenus.activeMenu == HandleMenus.ACTIVEMENU.character;

		nearPriest = Vector2.Distance (playerTrans.position, priestTrans.position) <= nearDistance;
		nearShop = Vector2.Distance (playerTrans.position, shopTrans.position) <= nearDistance;
		nearSmith = Vector2.Distance (playerTrans.position, smithTrans.position) <= nearDistance;
		nearFather = Vector2.Distance (playerTrans.position, fatherTrans.position) <= nearDistance;

		if (buttonIntroGo.activeSelf != buttonIntro) {
			buttonIntroGo.SetActive (buttonIntro);
		}
	}

	// Character button.
	public void OpenCharacterWindow () {
		if (charButtonActive) {
			buttonIntro = false;
			handleMenus.OpenPanel ("Character");
		}
	}
}
