using UnityEngine;

/// <summary>
/// Hands a speed and a direction to the Animator, whose blend tree animates the character.
/// </summary>
public class Locomotion {
	private Animator animator;

	public Locomotion(Animator animator) {
		this.animator = animator;
	}

	public void Do(float speed, float direction) {
		animator.SetFloat("Speed", speed);
		animator.SetFloat("Direction", direction);
	}
}
