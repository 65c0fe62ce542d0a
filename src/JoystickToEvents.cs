using UnityEngine;

public class JoystickToEvents : MonoBehaviour {
	/// <summary>
	/// Writes speed in 0..1 and direction in -1..1, for the given character root and camera.
	/// </summary>
	public static void Do(Transform root, Transform camera, ref float speed, ref float direction)
	{
		//Saves the direction the character is facing
		Vector3 characterDirection = root.forward;

		//Gets the input of the keys
		float horizontalMove = Input.GetAxis("Horizontal");
		float verticalMove  = Input.GetAxis("Vertical");

		//Saves the movement as a vector
		Vector3 inputDirection = new Vector3(horizontalMove, 0, verticalMove);
		
		//Saves the direction of the camera, used later to let the character walk in the right direction
		Vector3 cameraForwardVector = camera.forward;
		// Dropping the pitch stops a tilted camera from skewing the walking direction on the
		// ground.
		cameraForwardVector.y = 0;

		//Calculate the rotation of the camera, so the character can walk in the right direction
		Quaternion cameraRotation = Quaternion.FromToRotation(Vector3.forward, cameraForwardVector);
		Vector3 inputDirectionWorldSpace  = cameraRotation * inputDirection;

		//Makes a vector2(horizontalMove, verticalMove), used to calculate the speed
		Vector2 moveVector = new Vector2(horizontalMove, verticalMove);

		//Clamps the speed between 0 and 1
		speed = Mathf.Clamp(moveVector.magnitude, 0.0f, 1.0f);

		//Calculates the angle between the characterDirection and the inputDirectionWorldSpace, and gets the sign by caculating a crossProtuct

		if (speed > 0.01f) {
			// Cross product y is positive when the input lies to the right of the facing.
			Vector3 crossProduct = Vector3.Cross(characterDirection, inputDirectionWorldSpace);
			// Example: input 90 degrees right of facing gives 90/180 = +0.5, and straight behind
			// gives about 1 or -1.
			direction = Vector3.Angle(characterDirection, inputDirectionWorldSpace)/180.0f * (crossProduct.y < 0 ? -1 : 1);
		} else {
			direction = 0;
		}
   }
}
