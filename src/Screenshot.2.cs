/*
 * Each L press saves a screenshot at 8x resolution under an increasing number.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour
{
	private int id = 0;
	void Start () {
	
	}

	void Update () {

	if (Input.GetKeyDown(KeyCode.L)) {
	    Application.CaptureScreenshot("Screenshot_" + id + ".png", 8);
	    id++;
	}
				
	}
}
