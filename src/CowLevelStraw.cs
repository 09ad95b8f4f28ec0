/*
 * Gives each straw a random sprite and a random horizontal flip. A left-click release on a straw
 * within one unit of the player takes the first free pooled loot object and places it at the
 * straw. The straw then shows particles and hides itself. No click counts during an attack, near
 * an enemy, in a quick-time event, or with a message or map open.
 */
using UnityEngine;

public class CowLevelStraw : MonoBehaviour {

	// Managers
	public Player player;
	public Message message;

	// Objects
	public PoolObjectsIndex poolObjectsIndex;
	public GameObject particles;

	// Components
	public BoxCollider2D boxCollider;
	public SpriteRenderer spriteRenderer;
	public MapHandler map;

	public Sprite[] straws;

	void Start () {
		spriteRenderer.sprite = straws[Random.Range(0, straws.Length)];

		if(Random.Range(0,2) == 1){
			spriteRenderer.flipX = true;
		}
	}

	void OnMouseOver(){
		if(Input.GetMouseButtonUp(0) && !message.show && !map.show && !player.quickTimeRunning && player && message){
			if(!player.attack && !message.show && !player.nearEnemy && Vector2.Distance(transform.position, player.transform.position) < 1f){
			
				// If every pooled loot object is in use, no loot appears, but the straw is still
				// hidden.
				for(int x = 0; x < poolObjectsIndex.loot.Length; x++){
					if(poolObjectsIndex.loot[x] && !poolObjectsIndex.loot[x].inUse){

						poolObjectsIndex.loot[x].SetObject(transform.position);

						break;
					}
				}
			particles.SetActive(true);
			boxCollider.enabled = false;
			spriteRenderer.enabled = false;
			}
		}
	}
}
