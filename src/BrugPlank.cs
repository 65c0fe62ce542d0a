/*
 * When something enters the trigger while the held object's name contains "Tree", lowers
 * colliderObject to local y -5 and shows the plank, and in a networked game sends the Bridge RPC
 * to other peers.
 */
using UnityEngine;
using System.Linq;

public class BrugPlank : MonoBehaviour {
	
	public GameObject colliderObject;
	
	public GameObject plankObject;
	
	public Interaction interaction;
	
	public NetworkView netView;
	
	/// <summary>
	/// Stops the swap and the RPC from repeating on later trigger entries.
	/// </summary>
	private bool flipped;

	void OnTriggerEnter (Collider col)
	{
		if(interaction.HeldObject != null)
		{
			if(interaction.HeldObject.name.Contains("Tree"))
			{
				if(!flipped)
				{
					Vector3 pos = colliderObject.transform.localPosition;
					pos.y = -5;
					colliderObject.transform.localPosition = pos;
				
					plankObject.SetActive(true);
				
					flipped = true;
                    if (networkController.gameStarted)
                    {
                        netView.RPC("Bridge", RPCMode.Others, new object[] { }); 
                    }
				}
			}
		}	
	}
}
