/*
 * Declares an empty component whose only member is a constructor that does nothing.
 */
using UnityEngine;

public class JoystickInput : MonoBehaviour {
 	public JoystickInput(){
	}
}
