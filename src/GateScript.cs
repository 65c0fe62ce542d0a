using UnityEngine;

public class GateScript : MonoBehaviour {

	public bool unlock;

	public GameObject left;
	public GameObject right;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// One-shot flag. Each time it is set, both halves turn another 90 degrees about Y.
		if (unlock)
		{
			unlock = false;

			left.transform.Rotate(new Vector3(0, 90, 0));
			right.transform.Rotate(new Vector3(0, 90, 0));
			Debug.Log("UNLOCKED");
		}
	}
}
