/*
 * Eases the camera toward target's position and rotation every frame; left and right inputs turn
 * the target 90 degrees about its up axis unless lockRotation is set.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

	public Transform target;
    /// <summary>
    /// Interaction writes its menu flag here every frame, so the arrow keys that cycle crafting
    /// items do not also turn the view.
    /// </summary>
    public static bool lockRotation = false;

	// Update is called once per frame
	public void Update () 
	{
		// Each frame covers a deltaTime fraction of the remaining distance, so movement slows as
		// the camera nears the target.
		transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime);
		transform.rotation = Quaternion.Lerp(transform.rotation, target.rotation, Time.deltaTime * 10);

        if (!lockRotation)
        {
            if (Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                target.Rotate(Vector3.up*90, Space.Self);
            }
            else if (Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                target.Rotate(Vector3.up * -90, Space.Self);
            }
        }
	}
}
