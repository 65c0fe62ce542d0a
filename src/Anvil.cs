/*
 * Lets the anvil work both as a crafting station and as an object the Brute can carry. While its
 * trigger is occupied, it sets range flags on itself and on the shared Interaction, and for the
 * Tinker it also opens the crafting menu. Each frame it shows only the ghost preview that matches
 * Interaction.current. For the Brute, releasing F or joystick button 2 picks the anvil up if no
 * other object is in range and nothing is held, and a later release puts it down.
 * Interaction.sticky and dropFrame are shared with ColTrigger so that one press is not read as
 * both a drop and a pickup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Anvil : MonoBehaviour {
	
	public Interaction interaction;
	
	/// <summary>
	/// True from pickup until drop; together with HeldObject it decides whether a button release
	/// means drop.
	/// </summary>
	private bool carried;
	public float AnvilHeight;
	
	/// <summary>
	/// Local-space offset from ObjectHolder while the anvil is carried; it is also added to the
	/// drop position.
	/// </summary>
	public Vector3 offset = new Vector3(0,2,0);
	public Vector3 offsetrotation = new Vector3(0,0,0);
	
	public bool GhostBool;
	
	/// <summary>
	/// Preview objects indexed by Interaction.current; Update keeps at most one of them active.
	/// </summary>
	public List<GameObject> GhostItems;
	
	public bool range;
	
	/// <summary>
	/// Items placed by Interaction.Spawn; Crafter destroys and clears them before each new spawn.
	/// </summary>
	public List<GameObject> Stack;
	
	/// <summary>
	/// While true, Update snaps the anvil to ObjectHolder every frame.
	/// </summary>
	public bool keep;

	// Use this for initialization
	void Start () 
	{
		// Starts with every preview hidden, so none shows before the trigger is entered.
		foreach(GameObject Child in GhostItems)
		{
			Child.SetActive(false);	
		}
	}
	
	void OnTriggerStay()
	{
		GhostBool = true;
		
		range = true;	
		interaction.anvilRange = true;
		// Only the Tinker gets the menu; the Brute gets just the range flags.
		if (networkController.isTinker)
		{
			interaction.craft = true;
			interaction.menu = true;
		}
	}
	
	void OnTriggerExit()
	{
		GhostBool = false;	
		
		range = false;	
		interaction.anvilRange = false;
		if (networkController.isTinker)
		{
			interaction.craft = false;
			interaction.menu = false;
		}
	}
	
	void Update ()
	{
		if (GhostBool)
		{
			// Hides every preview, then enables the selected one, so changing current never leaves
			// two visible.
			foreach(GameObject Child in GhostItems)
			{
				Child.SetActive(false);	
			}
			
			GhostItems[interaction.current].SetActive(true);
		}
		else
		{
			foreach(GameObject Child in GhostItems)
			{
				Child.SetActive(false);	
			}
		}
        if (networkController.isBrute)
        {
            if (Input.GetKeyUp(KeyCode.JoystickButton2) || Input.GetKeyUp(KeyCode.F))
            {
                // The dropFrame check ignores the release that was just used for a drop in this
                // same frame, since every carriable reads the same GetKeyUp.
                if (range && !interaction.sticky && interaction.dropFrame != Time.frameCount)
                {
                    if (!interaction.objectRange && !carried)
                    {
                        keep = true;
                        SetColliders(transform, false);
                        interaction.HeldObject = gameObject;
                        carried = true;
                        interaction.sticky = true;
                    }
                }
                else if (interaction.HeldObject == gameObject && carried)
                {
                    SetColliders(transform, true);
                    // Puts the anvil 2.75 below the holder plus offset, then moves it forward by
                    // half its collider depth; with offset (0,2,0) it lands 0.75 below the holder.
                    transform.position = interaction.ObjectHolder.transform.position - new Vector3(0, 2.75F, 0) + offset;
                    transform.Translate( Vector3.forward * gameObject.collider.bounds.extents.z, Space.Self );
                    carried = false;
                    keep = false;
                    interaction.sticky = false;
                    interaction.dropFrame = Time.frameCount;

                }
            }

            if (keep)
            {
                transform.position = interaction.ObjectHolder.transform.position;
                transform.Translate(offset, Space.Self);
                transform.rotation = interaction.ObjectHolder.transform.rotation * Quaternion.Euler(offsetrotation);
            }
        }
	}

    /// <summary>
    /// Recursively turns every non-trigger collider in the hierarchy on or off; trigger colliders
    /// stay active so range keeps being reported.
    /// </summary>
    private void SetColliders(Transform trans, bool status)
    {
        if (trans.collider != null && !trans.collider.isTrigger)
        {
            trans.collider.enabled = status;
        }

        foreach (Transform child in trans)
        {
            SetColliders(child, status);
        }
    }
}
