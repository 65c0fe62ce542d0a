using UnityEngine;

public class ScreenShot : MonoBehaviour {
	private string format;

	// Use this for initialization
	void Start () {
		// Second-resolution timestamp, so file names sort by time and two captures in one second
		// share a name.
		format = "yyyy-MM-dd-HH-mm-ss";
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
            Application.CaptureScreenshot(Application.dataPath + "/" + System.DateTime.Now.ToString(format) + ".png");
        }
	}
}
