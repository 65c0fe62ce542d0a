/*
 * Declares a component whose Update does nothing.
 */
using UnityEngine;

public class CharacterAnimations : MonoBehaviour {

	public void Update () {
	
	}
}
