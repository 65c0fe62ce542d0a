/*
 * Puts the object and all its descendants on layer 9, then shares its pose between peers. On the
 * Brute side, FixedUpdate rounds position to 0.1 units and Euler angles to whole degrees and, when
 * the rounded position changes, sends both through the NetworkView found on the object named
 * "Network". On the Tinker side, Update eases the transform toward targetPosition and
 * targetRotation.
 */
using UnityEngine;

public class SyncObject : MonoBehaviour {

	private NetworkView netView;

	public Vector3 targetPosition;
	public Quaternion targetRotation;
	
	private Vector3 lastPosition;
	
	public Vector3 lastSetPosition = new Vector3(0,0,0);
	
	void Start () {
		SetLayer(9, gameObject.transform);
		
		
		targetPosition = transform.position;
		targetRotation = transform.rotation;
	}
	
	void SetLayer(int layer, Transform trans)
	{
		trans.gameObject.layer = layer;
		foreach (Transform child in trans)
			SetLayer(layer, child);
	}
	
	void Update () {
		if (networkController.isTinker) {
			// A factor of 3*deltaTime closes about 5% of the remaining gap per frame at 60 fps.
			transform.position = Vector3.Lerp(transform.position, targetPosition, 3.0f * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, 3.0f * Time.deltaTime);
		}
	}
	
	void FixedUpdate () {
		// The lookup repeats each fixed step until found; no sync happens before then.
		if (netView == null) {
			GameObject network = GameObject.Find("Network");
			if (network) {
				netView = network.GetComponent<NetworkView>();
			}
		} else if (networkController.isBrute) {
			// Accuracy level 1, round all decimals to 1
			Vector3 transformPosition = new Vector3((Mathf.Round(transform.position.x * 10f) / 10f), (Mathf.Round(transform.position.y * 10f) / 10f), (Mathf.Round(transform.position.z * 10f) / 10f));
			Vector3 transformRotation = new Vector3(Mathf.Round(transform.eulerAngles.x), Mathf.Round(transform.eulerAngles.y), Mathf.Round(transform.eulerAngles.z));
		
			// Only position changes trigger a send, so a rotation-only change is not shared; a
			// rounded position equal to lastSetPosition is also skipped.
			if (transformPosition != lastPosition && transformPosition != lastSetPosition) {
				if(networkController.gameStarted){ 
					netView.RPC("SyncObject", RPCMode.Others, transformPosition, transformRotation, gameObject.name);
				}
				
				targetPosition = transformPosition;
				targetRotation = Quaternion.Euler(transformRotation);
			}
			lastPosition = transformPosition;
		}
	}
}
