using UnityEngine;

// This script shows how you can drive a Locomotion from your own scripts. 
// Given the speed and direction it will "animate" the character accordingly.
[RequireComponent(typeof(Animator))]
public class LocomotionPlayer : MonoBehaviour {
	protected Animator animator;
	private Locomotion locomotion;

	private Vector3 startPosition = new Vector3();
	private Vector3 previousPosition;
	private Vector3 previousRotation;

	// Use this for initialization
	void Start () {
        startPosition = transform.localPosition;
		animator = GetComponent<Animator>();
		locomotion = new Locomotion(animator);

		previousPosition = new Vector3(transform.parent.position.x, 0f, transform.parent.position.z);
		previousRotation = transform.parent.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () 
	{

		if (animator)
		{
			//Makes sure the player rotates and walks correct
			Vector3 basePosition = new Vector3(transform.parent.position.x, 0f, transform.parent.position.z);

			// The parent owns the movement; this model only reads it, so a parent is required.
			Vector3 baseRotation = transform.parent.eulerAngles;

			float moveDistance = Vector3.Distance(previousPosition, basePosition);
			// DeltaAngle wraps, so turning from 350 to 10 degrees counts as 20, not -340.
			float turnAngle = Mathf.DeltaAngle(previousRotation.y, baseRotation.y);

			locomotion.Do(moveDistance*40, turnAngle*60);

            // Pinning the model to its start pose keeps animation from moving it away from its
            // parent.
            transform.localPosition = startPosition;
            transform.localEulerAngles = Vector3.zero;
		
			//Saves the most recent position and rotation
			previousPosition = basePosition;
			previousRotation = baseRotation;
		}
	}
}
