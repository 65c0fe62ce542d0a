/*
 * Tracks a tree's health, shake feedback and felling. While a Player-tagged collider stays in its
 * trigger, it finds Player1, or Player2 when networkController.isBrute, then caches its
 * PlayerFollow and registers itself as activeTree so that player's attacks call Shake. A surviving
 * hit starts a half-second shake; at zero health the tree tips over in one second, spawns a stump
 * and a log carrying ColTrigger and SyncObject, and destroys itself.
 */
using UnityEngine;

public class Tree : MonoBehaviour {
	
	private bool die = false;
	private bool shake = false;
	
	private float progress = 0.0f;
	
	private Vector3 startPosition;
	private Vector3 startEuler;
	
	public int health = 100;

	public GameObject stump;
	public GameObject chopped;
	
	private GameObject playerObj;
	
	public Interaction interaction;
	
	private PlayerFollow playerFollow;

	private float fallProgress = 0.0f;
	private bool shake1 = false;
	private bool shake2 = false;
	private bool shake3 = false;
	
	void Start () {
		startPosition = transform.position;
		startEuler = transform.eulerAngles;
		GameObject interactionObject = GameObject.Find("Interaction");
		if (interactionObject != null) {
			interaction = interactionObject.GetComponent<Interaction>();
		}
	}
	
	void OnTriggerStay(Collider col) {
        if (col.CompareTag("Player"))
        {
			// Registration takes three trigger-stay calls: find the player, fetch PlayerFollow,
			// then assign activeTree.
			if (playerObj == null) {
				playerObj = GameObject.Find("Player1");
				if(networkController.isBrute)
                    		playerObj = GameObject.Find("Player2");
            		} else {
					if(playerFollow == null) {
						playerFollow = playerObj.GetComponent<PlayerFollow>();
					} else {
						playerFollow.activeTree = this;
					}
            		}
           	
        }
	}
	
	/// <summary>
	/// The default -1 means a hit of 15: from 100 the seventh hit reaches -5 and fells the tree.
	/// Any other value, such as health received from a peer, overwrites health directly.
	/// </summary>
	public void Shake(int life = -1) {
		if (life == -1) {
			health -= 15;
		} else {
			health = life;
		}
		
		if (health <= 0) {
			die = true;
		} else {
			shake = true;
			progress = 0.0f;
			shake1 = false;
			shake2 = false;
			shake3 = false;
		}
	}
	
	void Update () {
		if (die) {
			// Tree needs to fall and load new components
			if (fallProgress < 1.0f) {
				fallProgress += Time.deltaTime;
			} else if (fallProgress != 1.0f) {
				Instantiate(stump, transform.position, Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f));
				GameObject log = Instantiate(chopped, transform.position, Quaternion.Euler(startEuler) * Quaternion.Euler(90.0f,0.0f,0.0f)) as GameObject;
				ColTrigger ct = log.AddComponent<ColTrigger>();
				ct.interaction = interaction;
				ct.placeOffset = new Vector3(0.0f, 3.3f, 0.0f);
				ct.offset = new Vector3(0.0f, -5f, 0.6f);
				ct.offsetrotation = new Vector3(-90.0f, 90.0f, 90.0f);
				log.AddComponent<SyncObject>();
				// Renaming the log lets SyncObject messages, which carry gameObject.name, find it
				// under this derived name.
				log.name = "active_" + gameObject.name;
				Destroy(gameObject);
			}
			
			// Lerp clamps at 1, leaving the tree turned 90 degrees about X.
			transform.rotation = Quaternion.Lerp(Quaternion.Euler(startEuler), Quaternion.Euler(startEuler) * Quaternion.Euler(90.0f,0.0f,0.0f), fallProgress);
		}
		if (shake) {
			if (progress < 1.0f) {
				progress += Time.deltaTime * 2.0f;
			} else if (progress != 1.0f) {
				progress = 1.0f;
				shake = false;
				gameObject.transform.rotation = Quaternion.Euler(startEuler);
			}
			// Three random yaw twists of -5 to 4 degrees fire once each at the start, past 0.33
			// and past 0.66; when progress reaches 1 the start rotation is restored.
			if (progress > 0f) {
				if (!shake1) {
					gameObject.transform.rotation = Quaternion.Euler(startEuler) * Quaternion.Euler(0.0f, Random.Range(-5, 5), 0.0f);
					shake1 = true;
				} else if (progress > 0.33f) {
					if (!shake2) {
						gameObject.transform.rotation = Quaternion.Euler(startEuler) * Quaternion.Euler(0.0f, Random.Range(-5, 5), 0.0f);
						shake2 = true;
					} else if (progress > 0.66f) {
						if (!shake3) {
							gameObject.transform.rotation = Quaternion.Euler(startEuler) * Quaternion.Euler(0.0f, Random.Range(-5, 5), 0.0f);
							shake3 = true;
						}
					}
				}
			}
		}
	}
}
