/*
 * Each LateUpdate moves and turns this object toward target, then picks an animation from keyboard
 * or joystick input. With smooth on, rotation eases toward the target; with it off, facing snaps
 * and the private alpha eases toward 0 inside minDistance and toward 1 outside it. Forward
 * movement scales with the remaining distance and stops within distanceTrigger. Pressing F or
 * joystick button 2 starts an Attack only when this component's role flag matches
 * networkController's, and a Tinker with an activeTree, which Tree assigns, also faces and damages
 * that tree.
 */
using UnityEngine;

public class PlayerFollow : MonoBehaviour {

	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;
	public float minDistance = 10;
	public string property = string.Empty;
 
	private Color color;
	private float alpha = 1.0f;
 
	private Transform _myTransform;

    public Tree activeTree;
    
    private bool idle = false;
    private bool walk = false;
    private bool attack = false;
    private bool hit = false;
    private bool dead = false;

    public float distanceTrigger = 0.25f;
    public float walkSpeed = 5.0f;
    private string currentAnimation = string.Empty;
    
    public Animation animationHolder;
    public NetworkView networkView;

    public bool isTinker;
    public bool isBrute;
 
    void Awake()
    {
    	_myTransform = transform;
    }
 
    void LateUpdate()
    {
    	if (target)
    	{
    		// Only smooth if activated
    		if (smooth) {
    			// If our distance is greater than our trigger-distance -> we slowly rotate the player to the target
    			if (Vector3.Distance(transform.position, target.position) > distanceTrigger) {
	    			Quaternion rotation = Quaternion.LookRotation(target.position - _myTransform.position);
	    			// The Slerp factor deltaTime*damping is a fraction of the remaining angle: at
	    			// 60 fps with damping 6, about 10% is covered per frame.
	    			_myTransform.rotation = Quaternion.Slerp(_myTransform.rotation, rotation, Time.deltaTime * damping);
	    		}
	    	} else {
	    		// Look at the target
	    		_myTransform.rotation = Quaternion.FromToRotation (Vector3.forward, (target.position - _myTransform.position).normalized);
	    		
	    		float distance = Vector3.Distance(target.position, _myTransform.position);
			
				
				if (distance < minDistance) {
					alpha = Mathf.Lerp(alpha, 0.0f, Time.deltaTime * 2.0f);
				} else {
					alpha = Mathf.Lerp(alpha, 1.0f, Time.deltaTime * 2.0f);
				}
	    	}
    	
    		if (Vector3.Distance(transform.position, target.position) > distanceTrigger) {
				// The step is distance*deltaTime*walkSpeed along local forward: 2 units away at
				// walkSpeed 5 and 60 fps moves about 0.17 units, so the approach slows as it
				// closes in.
				transform.Translate(Vector3.forward * Vector3.Distance(transform.position, target.position) * Time.deltaTime * walkSpeed, Space.Self);
			}
			
			idle = false;
            walk = false;
            attack = false;
            hit = false;
            dead = false;
            
            if ((Input.GetKey(KeyCode.JoystickButton2)||Input.GetKey(KeyCode.F))){
                bool mayHit = false;
                // Input acts only on the component whose isBrute/isTinker flag agrees with the
                // current role held in networkController.
                if(isBrute && networkController.isBrute)
                    mayHit = true;
                else if(isTinker && networkController.isTinker)
                    mayHit = true;
                
                
                if(mayHit){
            
                        // This guard also makes the RPC and tree damage fire once per attack
                        // start, not on every frame the key is held.
                        if (!animationHolder.IsPlaying("Attack"))
                        {
                        if(networkController.gameStarted){ 
                            networkView.RPC("Animate", RPCMode.Others, "Attack");
                        }
                        animationHolder.CrossFade("Attack");
                        if (activeTree != null && networkController.isTinker) {
                            transform.LookAt(new Vector3(activeTree.transform.position.x, transform.position.y, activeTree.transform.position.z));
                            // Shake(-1) takes 15 health; the resulting health and the tree's name
                            // go to other peers so they can set the same value.
                            activeTree.Shake(-1);
                            if(networkController.gameStarted){ 
                                networkView.RPC("ChopWood", RPCMode.Others, activeTree.health, activeTree.gameObject.name);
                            }
                        }
                   }
                }
           } else {
	    	// Without attack input, Walk or Wait is chosen with the same distanceTrigger as the
	    	// movement, and neither replaces an Attack still playing.
	    	if(Vector3.Distance(transform.position, target.position) > distanceTrigger) {
	    			if(!animationHolder.IsPlaying("Attack")){	    			
	    			    animationHolder.CrossFade("Walk");
	    			}
			} else {
	    			if(!animationHolder.IsPlaying("Attack")){
			        animationHolder.CrossFade("Wait");
	    			}
			}
		}
    	}
    }
}
