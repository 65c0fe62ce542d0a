/*
 * Each frame steers a NavMeshAgent toward player1, halting at attackRange, and plays Walk or Wait
 * depending on movement since last frame.
 */
using UnityEngine;

public class SlimeAI : MonoBehaviour {
	
	public GameObject player1;
	public GameObject player2;

	private NavMeshAgent navAgent;
	private Vector3 lastPosition;
	
	// Movement
	private float followRange = 10.0f;
	private float attackRange = 2.0f;

	void Start() {
		navAgent = transform.GetComponent<NavMeshAgent>();
		navAgent.stoppingDistance = attackRange;
	}
	
	void Update () {
		
		navAgent.SetDestination(player1.transform.position);
		
		// Animate
		Vector3 currentPosition = transform.position;
		// Moving over 0.005 units in a frame counts as walking; an Attack already playing is left
		// alone.
		if(Vector3.Distance( currentPosition, lastPosition ) > 0.005f) {
			if (!animation.IsPlaying("Attack")) {	    			
				animation.CrossFade("Walk");
			}
		} else {
			if (!animation.IsPlaying("Attack")) {
				animation.CrossFade("Wait");
			}
		}
		
		lastPosition = currentPosition;
	
	}
}
