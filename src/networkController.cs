/*
 * Runs a two-player session over Unity's legacy networking. One machine hosts with StartServer and
 * the other joins with ConnectToServer, and the connection callbacks count players and fill the
 * static state flags. Once a player has joined, the host calls StartPlaying, whose SetPlayers RPC
 * tells each machine whether it is the tinker or the brute and spawns the local character. After
 * that, Update and FixedUpdate send sounds and position to the other side, and the remaining RPCs
 * replay that player's actions on this machine. A disconnect resets the static flags and the
 * player count and switches the interface page.
 */
using UnityEngine;

public class networkController : MonoBehaviour {
    //Player information
    public static int curPlayerCount = 1;
    public static int maxPlayerCount = 2;
    public static int minPlayerCount = 2;
    private bool LANOnly;
    /// <summary>
    /// This machine's role is set by SetPlayers and cleared on disconnect; the other role belongs
    /// to the remote player, which is why the RPC handlers act on the opposite character.
    /// </summary>
    public static bool isTinker;
    public static bool isBrute;

    //Player models
    public Animation tinkerCharacter;
    public Animation bruteCharacter;

    //Camera follows
    public PlayerFollow tinkerFollow;
    public PlayerFollow bruteFollow;

    //Player objects
    public GameObject characterController;
    /// <summary>
    /// otherPlayer is moved by SetPosition to the position the remote machine sends, while
    /// characterController is the locally driven character, kept inactive until Spawn.
    /// </summary>
    public GameObject otherPlayer;
    public AudioSource tinkerVoice;
    public AudioSource bruteVoice;

    //Scene managment
    public AudioListener cameraListener;
    public Interaction interaction;
    public CameraFollow cameraFollow;

    //Sound clips
    public AudioClip hello;
    public AudioClip haha;
    public GameObject audioBubble;

    //Information about the current game state
    public static bool inGame;
    /// <summary>
    /// Set by SetPlayers; it gates the music switching, the voice keys in Update and the position
    /// sending in FixedUpdate.
    /// </summary>
    public static bool gameStarted;
    public static bool inPlay;
    public static bool isReady;
    public static bool paused;

    //Connections
    public Interface myInterface;
    /// <summary>
    /// Holds 1 or 2, drawn by the host in OnPlayerConnected (Random.Range with int bounds excludes
    /// the upper one), and decides in StartPlaying which address becomes the tinker.
    /// </summary>
    private int randomSelection;
    private bool demo;
    private string LocalAddress = "127.0.0.1";
    private string ServerAddress = "192.168.43.118";
    /// <summary>
    /// Filled on the host in OnPlayerConnected: serverIp is the host's own LAN address and playerIp
    /// is the joining client's.
    /// </summary>
    private string playerIp = string.Empty;
    private string serverIp = string.Empty;

    //The music being played
    public AudioSource menuMusic;
    public AudioSource gameMusic;
	
	//The objects for the bridge
	public BrugPlank brugPlank;
	
	//Used to send position info
	private Vector3 previousPosition;

    /// <summary>
    /// Keeps the scene camera's listener on for the menus; Spawn turns it off once a character is
    /// placed.
    /// </summary>
    void Awake()
    {
        cameraListener.enabled = true;
    }

	// Use this for initialization
	void Start () {
        // Static fields keep their values across scene loads, so the counts are restored here, and
        // the character stays hidden until Spawn activates it.
        maxPlayerCount = 2;
        minPlayerCount = 2;
        curPlayerCount = 1;
        
        characterController.SetActive(false);
	}
    // Called on client requests
    public void StartServer()
    {
        // Port 25000; NAT punchthrough is used only when not on LAN. The host takes one of the slots.
        Network.InitializeServer(maxPlayerCount - 1, 25000, !Interface.LAN);
    }
    /// <summary>
    /// The result arrives later through OnConnectedToServer or OnFailedToConnect.
    /// </summary>
    public void ConnectToServer(string ip, int portno)
    {
        Debug.Log("Connect to server: " + ip + ":" + portno);
        Network.Connect(ip, portno);
    }

    // Called on server events

    void OnConnectedToServer()
    {
        Debug.Log("Connected to server!");
        // On the client the count goes from 1 to 2 when the join succeeds.
        curPlayerCount++;
        Debug.Log("Playercount: " + curPlayerCount);
        inGame = true;
    }


    void OnPlayerConnected(NetworkPlayer p)
    {
		Debug.Log("Player connected!");
        // Runs on the host; the first client brings the count from 1 to 2.
        curPlayerCount++;
        Debug.Log("Playercount: " + curPlayerCount);
        serverIp = Network.player.ipAddress;
        playerIp = p.ipAddress;
        randomSelection = Random.Range(1, 3);
    }
    /// <summary>
    /// Host side: sends SetPlayers to every machine, this one included, with the tinker address
    /// first. A selection of 1 makes the client the tinker and the host the brute, and 2 does the
    /// reverse.
    /// </summary>
    public void StartPlaying()
    {
        // A RPC message to all clients which sets active players
        if (randomSelection == 1)
        {
            networkView.RPC("SetPlayers", RPCMode.All, playerIp, serverIp);
        }
        else
        {
            networkView.RPC("SetPlayers", RPCMode.All, serverIp, playerIp);
        }

    }
	void OnServerInitialized()
	{
        // Only a LAN host sets inGame here; an online host is registered through the interface
        // instead.
        if (!Interface.LAN)
        { 
            Debug.Log("Public server initialized: "+ Network.player.externalIP);
            myInterface.Register();
        }
        else {
            Debug.Log("LAN Server initialized: " + Network.player.ipAddress);
            inGame = true;
        }
	}

	void OnPlayerDisconnected(NetworkPlayer p){
       
        // The host ends the whole session when the other player leaves, closing every connection.
        Network.Disconnect();
	}
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
        // The message depends on the side and the cause. Afterwards every static flag and the
        // player count go back to their pre-session values, so a new session starts from the menu
        // state.
        if (Network.isServer)
        {
            myInterface.disconnectedMessage = "Local server connection disconnected.";
        }
        else
        {
            if (info == NetworkDisconnection.LostConnection)
            {
                myInterface.disconnectedMessage = "Lost connection to the server.";
            }
            else
            {
                myInterface.disconnectedMessage = "Diconnected from the server.";
            }
        }
        inGame = false;
        gameStarted = false;
        inPlay = false;
        isReady = false;
        paused = false;
        isTinker = false;
        isBrute = false;
        curPlayerCount = 1;
        Interface.page = "disconnected";
	}

    void OnFailedToConnect(NetworkConnectionError error) {
        string message = "Could not connect to server.";
        // Errors not listed keep the generic message set above.
        switch (error) {
            case NetworkConnectionError.ConnectionFailed:       message = "Could not resolve host.";                break;
            case NetworkConnectionError.AlreadyConnectedToAnotherServer: message = "Already connected to another server."; break;
            case NetworkConnectionError.AlreadyConnectedToServer:        message = "Already connected to server.";         break;
            case NetworkConnectionError.EmptyConnectTarget:     message = "The target connection is empty.";     break;
            case NetworkConnectionError.IncorrectParameters:    message = "Incorrect parameters.";               break;
            case NetworkConnectionError.InvalidPassword:        message = "The provided password is invalid.";   break;
            case NetworkConnectionError.InternalDirectConnectFailed: message = "Internal direct connection failed."; break;
            case NetworkConnectionError.NATPunchthroughFailed:  message = "NAT punchtrhough failed.";            break;
            case NetworkConnectionError.RSAPublicKeyMismatch:   message = "Public key mismatch.";                break;
            case NetworkConnectionError.TooManyConnectedPlayers: message = "The server is full.";                break;
            case NetworkConnectionError.ConnectionBanned:       message = "You are banned from the server.";     break;
            
        }
        Debug.Log("Join failed: " + message);
        Interface.joinerror = message;
        Interface.page = "failed";
    }
	[RPC]
	void SetPlayers(string tinker, string brute)
	{
        // Each machine compares both addresses with its own LAN and external address. The tinker
        // check runs first, so if both addresses match this machine it becomes the tinker; with no
        // match it gets neither role but still spawns.
        if(tinker == Network.player.ipAddress || tinker == Network.player.externalIP)
        {
            isTinker = true;
        }
        else if (brute == Network.player.ipAddress || brute == Network.player.externalIP)
        {
            isBrute = true;
        }
        gameStarted = true;
        inPlay = true;
        Spawn();
	}

	private void Spawn()
	{
        
        // interaction.choice is true for the tinker and false for the brute. Each follow component
        // gets the local character for its own role and otherPlayer for the other role.
        cameraListener.enabled = false;
		if (isTinker) {
            interaction.choice = true;
            tinkerFollow.target = characterController.transform; 
            bruteFollow.target = otherPlayer.transform;
        }
        else if (isBrute) { 
            interaction.choice = false;
            tinkerFollow.target = otherPlayer.transform; 
            bruteFollow.target = characterController.transform;
        }
        characterController.SetActive(true);
	}
	[RPC]
	void SetPosition(Vector3 pos)
	{
		// Set the position of the other player
        otherPlayer.transform.position = pos;
	}
    [RPC]
    void Animate(string clip)
    {
        // Called from the remote machine, so the clip plays on the opposite role's character; with
        // no role, nothing plays.
        if (isTinker)
        {
            bruteCharacter.CrossFade(clip);
        }
        else if (isBrute)
        {
            tinkerCharacter.CrossFade(clip);
        }
    }

    void Update()
    {
        // Check if game is ready to start 
        if (gameStarted)
        { 
            // Is allowd to calculate input only when both players are present
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape only sets the flag here; OnDisconnectedFromServer clears it.
                paused = true;
            }
            // The music is checked every frame: game music plays during a session and menu music
            // otherwise.
            if (menuMusic.isPlaying)
            {
                menuMusic.Stop();
            }
            if (!gameMusic.isPlaying)
            {
                gameMusic.Play();
            }
            if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.E))
            {
                if (gameStarted)
                {
                    // The other side receives invert false and this side passes true, so both
                    // machines hear this player's role voice.
                    networkView.RPC("MakeSound", RPCMode.Others, "Hello", false);
                }
                MakeSound("Hello", true);
            }
            else if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Q))
            {
                if (gameStarted)
                {
                    networkView.RPC("MakeSound", RPCMode.Others, "Haha", false);
                }
                MakeSound("Haha", true);
            }


        }
        else
        {
            if (!menuMusic.isPlaying)
            {
                menuMusic.Play();
            }
            if (gameMusic.isPlaying)
            {
                gameMusic.Stop();
            }
        }

    }
    [RPC]
    void MakeSound(string clip, bool invert = false)
    {
        // Any name other than "Hello" plays the haha clip.
        AudioClip choice = haha;
        if (clip == "Hello") { choice = hello; }
 
        // Remote calls (invert false) come from the other player, so the opposite role's voice
        // plays; the local call passes true, so the player's own role voice plays. No new sound
        // starts while that voice is still playing, and each sound spawns a bubble parented to the
        // speaking voice.
        if (!invert)
        {
            if (isTinker)
            {
                if (!bruteVoice.isPlaying)
                {
                    bruteVoice.clip = choice;
                    bruteVoice.Play();
                    var bubble = Instantiate(audioBubble, bruteVoice.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
                    bubble.transform.parent = bruteVoice.transform;
                }
            }
            else if (isBrute)
            {
                if (!tinkerVoice.isPlaying)
                {
                    tinkerVoice.clip = choice;
                    tinkerVoice.Play();
                    var bubble = Instantiate(audioBubble, tinkerVoice.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
                    bubble.transform.parent = tinkerVoice.transform;
                }
            }
        }
        else
        {
            // If this machine holds no role, a local sound uses the brute voice.
            if (!isTinker)
            {
                if (!bruteVoice.isPlaying)
                {
                    bruteVoice.clip = choice;
                    bruteVoice.Play();
                    var bubble = Instantiate(audioBubble, bruteVoice.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
                    bubble.transform.parent = bruteVoice.transform;
                }
            }
            else if (!isBrute)
            {
                if (!tinkerVoice.isPlaying)
                {
                    tinkerVoice.clip = choice;
                    tinkerVoice.Play();
                    var bubble = Instantiate(audioBubble, tinkerVoice.transform.position, Quaternion.Euler(0, 0, 0)) as GameObject;
                    bubble.transform.parent = tinkerVoice.transform;
                }
            }
        }
        
    }
	[RPC]
	void ChopWood(int life, string treename)
	{
		// The tree name comes from the remote player and must name an existing object with a Tree
		// component; the shake is stored on the follow of the opposite role.
		if (isTinker)
		{
			bruteFollow.activeTree = GameObject.Find(treename).GetComponent<Tree>();
            bruteFollow.activeTree.Shake(life);
		}
		else if (isBrute)
		{
			tinkerFollow.activeTree = GameObject.Find(treename).GetComponent<Tree>();
            tinkerFollow.activeTree.Shake(life);
		}
	}	
	
   	
   	
   	[RPC]
    void SyncObject(Vector3 position, Vector3 rotation, string name)
    {
        // Objects are matched by name, so the first object with that name is the one updated;
        // unknown names and objects without SyncObject are ignored.
        GameObject toSync = GameObject.Find(name);
        if (toSync != null)
        {
            SyncObject objectToSync = toSync.GetComponent<SyncObject>();
            if (objectToSync != null)
            {
                objectToSync.targetPosition = position;
                objectToSync.targetRotation = Quaternion.Euler(rotation);
                objectToSync.lastSetPosition = position;

            }
        }

    }
    [RPC]
    void SpawnItem(int objectId, string unique)
    {
      interaction.Spawn(objectId, unique);
    }
    [RPC]
    void Explode(string tntname, float timer)
    {
        GameObject tntObject = GameObject.Find(tntname);
        if (tntObject != null)
        {
            // The TNT continues from the sender's timer value instead of starting its own count.
            tntObject.GetComponent<TNT>().progress = timer;
            tntObject.GetComponent<TNT>().detonate = true;
        }
    }
    [RPC]
    void Bridge()
    {
		// Only y changes; the collider keeps its local x and z and drops to -5, and then the plank
		// is shown.
		Vector3 pos = brugPlank.colliderObject.transform.localPosition;
        pos.y = -5.0f;
		brugPlank.colliderObject.transform.localPosition = pos;
		
		brugPlank.plankObject.SetActive(true);
    }
    void FixedUpdate()
    {
        if (gameStarted)
        {
            // Sends the position to the other player when it changed
            Vector3 pos = characterController.transform.position;
            // Sends only when the position differs from the last fixed step. previousPosition is
            // updated every step, so a character standing still sends nothing after its last move.
            if (pos != previousPosition)
            {
                networkView.RPC("SetPosition", RPCMode.Others, pos);
            }
            previousPosition = pos;
        }
    }
    
}
