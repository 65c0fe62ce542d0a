/*
 * Holds the shared interaction state that Anvil and ColTrigger read and write, and draws the
 * crafting preview, control images and map. For the Tinker it runs Crafter each frame: left and
 * right cycle current through item with wraparound. F or joystick button 2, with the menu open
 * near the anvil, destroys the anvil's Stack and spawns the selected item. In a networked game the
 * spawn goes through an RPC to all peers; offline it calls Spawn directly. Each spawn gets a
 * generated name so every peer names its copy the same.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Interaction : MonoBehaviour
{

    public GameObject Player;
    private bool selected;
	[HideInInspector]
    public  bool sticky;
    // The frame of the last drop, so its press picks nothing else up.
    [HideInInspector]
    public int dropFrame;
    public GameObject Anvil;
    public GameObject ObjectHolder;
    public GameObject HeldObject;
    public bool pickup;
    public bool objectRange;
    public bool anvilRange;

    public GameObject Tinker;
    public bool choice;
    public bool menu;
    public bool craft;

    public NetworkView netView;

    public Texture2D Controller;
    public Texture2D Keyboard;

    public Texture2D Map;
	
	bool map;

    private bool showControls;

    /// <summary>
    /// Index into item, GhostItems and TinkterItems; Crafter keeps it within 0 to item.Length - 1.
    /// </summary>
    public int current;

    public Anvil anvilScript;

    public Texture2D[] item;
    public Texture2D parchment;

    public float offset = 50;
    private Color tempColor;

    public List<Object> TinkterItems = new List<Object>();

    public List<GameObject> Blowups = new List<GameObject>();

    private Rect itemBox;

    // Use this for initialization
    void Start()
    {
        anvilScript = Anvil.GetComponent<Anvil>();
    }
    void OnGUI()
    {
        if (menu)
        {
            // WorldToScreenPoint measures y up from the bottom, so the box is flipped with
            // Screen.height and then pushed down by offset to sit under the Tinker.
            Vector3 screenPosition = Camera.main.WorldToScreenPoint(Tinker.transform.position);

            itemBox = new Rect(screenPosition.x - item[current].width / 2f, Screen.height - screenPosition.y + offset, item[current].width, item[current].height);

            GUILayout.BeginArea(itemBox, item[current]);
            GUILayout.EndArea();
        }

        if (showControls)
        {
            GUILayout.BeginArea(new Rect(0, 0, Controller.width, Controller.height), Controller);
            GUILayout.EndArea();


            GUILayout.BeginArea(new Rect(600, 400, Keyboard.width, Keyboard.height), Keyboard);
            GUILayout.EndArea();
        }
		
        if (map)
        {
            GUILayout.BeginArea(new Rect(Screen.width/2 - Map.width/2, Screen.height/2 - Map.height/2, Map.width, Map.height), Map);
            GUILayout.EndArea();
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.JoystickButton9) || Input.GetKeyUp(KeyCode.M))
        {
            showControls = !(showControls);
        }

		// The map shows while the button is held and hides on release.
		if (Input.GetKey(KeyCode.JoystickButton3) || Input.GetKey(KeyCode.Space))
		{
			map = true;
		}
		if (Input.GetKeyUp(KeyCode.JoystickButton3) || Input.GetKeyUp(KeyCode.Space))
		{
			map = false;
		}

        // Tab toggles choice and always closes the menu.
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            choice = !(choice);
            menu = false;
        }
        if (networkController.isTinker)
        {
            Crafter();
        }

        CameraFollow.lockRotation = menu;
    }

    private void SpawnItem(int current)
    {
        //Create a random name to avoid conflict:
        System.Guid uniqueGuid = System.Guid.NewGuid();
        // The Base64 text of the 16 GUID bytes with + and = removed, so item 2 gives
        // "spawnedItem-2-" followed by up to 22 characters.
        string base64Guid = System.Convert.ToBase64String(uniqueGuid.ToByteArray());
        string unique = "spawnedItem-" + current + "-" + base64Guid.Replace("+", string.Empty).Replace("=", string.Empty);

        if (networkController.gameStarted)
        {
            // RPCMode.All includes this peer, so online the local copy also comes through the RPC
            // rather than a direct Spawn call.
            netView.RPC("SpawnItem", RPCMode.All, new object[]
		    {
			    current,
			    unique
		    });
        }
        else
        {
            Spawn(current, unique);
        }
    }

    /// <summary>
    /// The prefab must carry a ColTrigger; the copy is placed at the anvil plus that offset, gets
    /// layer 9 and a SyncObject for drop syncing, and is added to the anvil's Stack.
    /// </summary>
    public void Spawn(int objectId, string unique)
    {
        GameObject thing = Instantiate(TinkterItems[objectId]) as GameObject;
        thing.name = unique;
        thing.GetComponent<ColTrigger>().interaction = this;
        thing.transform.position = Anvil.transform.position + thing.GetComponent<ColTrigger>().offset;
        thing.layer = 9;
        thing.AddComponent<SyncObject>();

        Anvil.GetComponent<Anvil>().Stack.Add(thing);
    }

    private void Crafter()
    {
        if (Input.GetKeyUp(KeyCode.JoystickButton4) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            // Decrement with wraparound: with 4 items, 2 becomes 1 and 0 becomes 3.
            if (current != 0)
            {
                current--;
                anvilScript.GhostBool = true;
            }
            else
            {
                current = item.Length - 1;
            }
            anvilScript.GhostBool = true;
        }


        if (Input.GetKeyUp(KeyCode.JoystickButton5) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            // At the last index it wraps to 0, e.g. with 4 items, 3 becomes 0.
            if (current != item.Length - 1)
            {
                current++;
            }
            else
            {
                current = 0;
            }
            anvilScript.GhostBool = true;
        }

        if (Input.GetKeyUp(KeyCode.JoystickButton2) || Input.GetKeyUp(KeyCode.F))
        {
            // Selecting needs the menu open and the player inside the anvil's trigger.
            if (menu)
            {
                if (anvilRange)
                {
						selected = true;
                }
            }
        }

		if (selected)
		{
			selected = false;
			// Only one crafted item stays on the anvil: earlier ones are destroyed and the list
			// cleared before the new spawn.
			if (anvilScript.Stack.Count > 0)
			{
				foreach (GameObject child in anvilScript.Stack)
				{
					Destroy(child);
				}
				
				anvilScript.Stack.Clear();
			}
			SpawnItem(current);
		}
    }
}
