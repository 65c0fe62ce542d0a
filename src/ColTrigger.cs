/*
 * Makes an object carriable by the Brute: its trigger sets range here and objectRange on the
 * shared Interaction. A release of F or joystick button 2 picks the object up when nothing is
 * held, and a later release drops it in front of the holder. On drop it stores the new pose in
 * SyncObject and sends it to other peers. It fires Explode on every peer when the object has TNT
 * in a networked game, then clears all carry flags. sticky and dropFrame, shared with Anvil, keep
 * one press from being read as both a drop and a pickup.
 */
using UnityEngine;

public class ColTrigger : MonoBehaviour
{

    public bool range;
    public bool highest;

    public bool keep;

    private bool carried;

    public float ObjectHeight;

    public Anvil anvil;

    /// <summary>
    /// Subtracted in world space from the carried position on drop, which lowers the object by 2.7
    /// by default.
    /// </summary>
    public Vector3 placeOffset = new Vector3(0, 2.7f, 0);
    public Vector3 offset = new Vector3(0, 2, 0);
    public Vector3 offsetrotation = new Vector3(0, 0, 0);

    private NetworkView netview;

    public Interaction interaction;

    void Awake()
    {
        // Needs a scene object named exactly Anvil; if there is none, Find returns null and
        // GetComponent throws.
        anvil = GameObject.Find("Anvil").GetComponent<Anvil>();
    }

    void Start()
    {
        // Both RPCs below are sent through the NetworkView on the object named Network.
        GameObject network = GameObject.Find("Network");
        netview = network.GetComponent<NetworkView>();
    }

    void OnTriggerStay()
    {
        range = true;
        interaction.objectRange = true;
    }

    void OnTriggerExit()
    {
        range = false;
        interaction.objectRange = false;
    }
    void Update()
    {
        if (networkController.isBrute)
        {
            if (Input.GetKeyUp(KeyCode.JoystickButton2) || Input.GetKeyUp(KeyCode.F))
            {
                // The same press can't pick this up if another carriable dropped in this frame,
                // nor while sticky shows something is already held.
                if (range && !interaction.sticky && interaction.dropFrame != Time.frameCount)
                {
                    if (!carried)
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

                    transform.position = transform.position - placeOffset;
                    // Moves forward by half the collider's depth along ObjectHolder's axes, so the
                    // object lands in front of the holder whatever way the object faces.
                    transform.Translate(Vector3.forward * gameObject.collider.bounds.extents.z, interaction.ObjectHolder.transform);

                    //Network sync:
                    SyncObject sync = gameObject.GetComponent<SyncObject>();
                    // Objects without SyncObject are dropped only locally; Spawn adds one to every
                    // crafted item.
                    if (sync != null)
                    {
                        // Keeps the local SyncObject targets equal to the drop pose.
                        sync.targetPosition = transform.position;
                        sync.targetRotation = transform.rotation;

                        if (networkController.gameStarted)
                        {
                            // Sends position, Euler angles and the name; Spawn gives each item a
                            // unique name so peers can find the same object.
                            netview.RPC("SyncObject", RPCMode.Others, new object[] { transform.position, transform.eulerAngles, gameObject.name });
                        }
                    }
                    interaction.HeldObject = null;

                    //Remote & local TNT:
                    if (networkController.gameStarted && gameObject.GetComponent<TNT>())
                    {
                        // RPCMode.All also runs Explode on this peer and passes the current TNT
                        // progress; offline drops send no Explode call.
                        netview.RPC("Explode", RPCMode.All, new object[] { gameObject.name, gameObject.GetComponent<TNT>().progress});
                    }


                    carried = false;
                    keep = false;
                    // Range flags are cleared at drop; a later OnTriggerStay sets them again.
                    range = false;
                    interaction.objectRange = false;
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
    /// Recursively turns non-trigger colliders on or off while triggers keep reporting range.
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
