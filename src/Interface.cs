/*
 * Runs the game's menus with Unity's immediate-mode GUI. Each OnGUI pass picks one window from the
 * connection flags on networkController. When no game is running, it picks the window from the
 * static page string instead, and the window methods change that string on button clicks. Hosting
 * and joining go to the netcontroller instance, and player counts and state flags are read from
 * networkController statics. Coroutines post forms to a web service: one checks the version at
 * start, one registers a hosted server, one fetches the list that BrowseListMenu shows, and a
 * repaint timer in OnGUI repeats the keep-alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Interface : MonoBehaviour {
	public networkController netcontroller;
	public GameObject MenuCam;
	
	public float introFade;
	public Texture2D fadeTexture;
	public GameObject yorikaLogoObject;
	public GUISkin guiSkin;
	
	public static bool OculusMode;
	/// <summary>
	/// Set by the toggle in HostMenu. When true, OnGUI sends no keep-alive pings and LobbyMenu
	/// shows the local address instead of the external one.
	/// </summary>
	public static bool LAN;
	/// <summary>
	/// Set only by SetServer after the service answers success. Together with LAN it decides
	/// whether OnGUI sends keep-alive pings.
	/// </summary>
	public static bool registered;
	
	/// <summary>
	/// Seconds counted on repaint events since the last keep-alive or registration. KeepAlive and
	/// SetServer both start it again from 0.
	/// </summary>
	private float aliveTimer;
	/// <summary>
	/// Sent to the service for the version check and for registration. BrowseListMenu compares it
	/// as a plain string with each listed server's version, so only an exact match can be joined.
	/// </summary>
	public string version = "0.0.1";
	
	/// <summary>
	/// Awake fills this with 2, 4 and 8. The settings slider picks index 0 to 2 from it.
	/// </summary>
	public int[] antiAliasingInt;
	private int antiAliasingSlider;
	
	// Join IP
	private string ip = "10.0.0.0";
	private string password = "password";
	/// <summary>
	/// Kept as text: JoinIpMenu parses it, SetServer sends it unchanged, and LobbyMenu shows it.
	/// </summary>
	private string port = "25000";
	
	/// <summary>
	/// Names the window OnGUI draws while no game is running. A value that matches none of the
	/// checks draws no window.
	/// </summary>
	public static string page = "mainmenu";
	public static string joinerror = string.Empty;
	
	// GameServer
	private string gamename = "The Chronicles Of Yorika";
	/// <summary>
	/// Starts true and is cleared only when CheckVersion gets the answer "false". While it is false
	/// the main menu shows the update box.
	/// </summary>
	public bool upToDate = true;
	
	// ServerBrowser
	public List<Dictionary<string,string>> serverList = new List<Dictionary<string,string>>();
	public string disconnectedMessage = string.Empty;
	public Vector2 scrollPosition = Vector2.zero;
	private string refreshFeedback = "Getting server list...";
	/// <summary>
	/// Its y value is subtracted from every window's top edge, so a positive y lifts all menus by
	/// that many pixels.
	/// </summary>
	public Vector2 windowOffset = new Vector2(0, 0);
	/// <summary>
	/// Index into serverList of the highlighted row, or -1 for none. GetServer resets it to -1 at
	/// the start of each fetch.
	/// </summary>
	private int selectedServer = -1;
	
	void Awake(){
		antiAliasingInt = new int[] {2, 4, 8};
		// IndexOf returns -1 when the current level is not 2, 4 or 8, for example 0 when
		// anti-aliasing is off. Max clamps that to 0, so the slider starts at the 2x entry.
		antiAliasingSlider = Mathf.Max(0, System.Array.IndexOf(antiAliasingInt, QualitySettings.antiAliasing));
	}
	
	void Start () {
		StartCoroutine(CheckVersion());
	}
	
	void OnGUI () {
		// Lower depth values draw on top, so GUI drawn with a depth below 2 appears over these
		// menus.
		GUI.depth = 2;
		GUI.skin = guiSkin;
		
		// In a game but not playing shows the lobby. Playing and paused shows the pause window.
		// Playing otherwise turns off the menu camera and locks the cursor.
		if(networkController.inGame){
			if(!networkController.inPlay){
				// Ping the server so it stays visible on the serverlist if connection is public
				if(registered && !LAN){
					// At 60 fps it takes about 1200 repaints to reach 20. KeepAlive then starts
					// and the count restarts from 0.
					if(aliveTimer < 20){
						// OnGUI runs several times a frame; the timer counts on the repaint only.
						if(Event.current.type == EventType.Repaint) aliveTimer += Time.deltaTime;
					}else if(aliveTimer != 20){
						StartCoroutine(KeepAlive());
						aliveTimer = 0;
					}
				}
				
				Screen.showCursor = true;
				Screen.lockCursor = false;
				
				// Every 512x512 window is centred the same way: left is width/2 - 256 and top is
				// height/2 - 256 - windowOffset.y. On a 1920x1080 screen with no offset this is
				// (704, 284).
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), LobbyMenu, string.Empty);
			}else if(networkController.paused){
				Screen.showCursor = true;
				Screen.lockCursor = false;
				
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), PauseMenu, string.Empty);
			} else {
				// The menu camera is switched off once play starts. LobbyMenu, PauseMenu and the
				// main menu switch it back on.
				if(MenuCam.activeSelf){
					MenuCam.SetActive(false);
				}
				Screen.showCursor = false;
				Screen.lockCursor = true;
			}
		}else{
			// Enable start menu camera.
			if(!MenuCam.activeSelf){
				MenuCam.SetActive(true);
			}
			
			Screen.showCursor = true;
			Screen.lockCursor = false;
			
			if(page == "mainmenu"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), MainMenu, string.Empty);
			}
			if(page == "host"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), HostMenu, string.Empty);
			}
			if(page == "join"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), JoinMenu, string.Empty);
			}
			if(page == "joinip"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), JoinIpMenu, string.Empty);
			}
			if(page == "browselist"){
				// This window is 768 wide, and its left edge is width/2 - 384, so it stays
				// centred.
				GUI.Window(0, new Rect(Screen.width/2 - 1024/2*0.75F, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2 + 256, 1024/2), BrowseListMenu, string.Empty);
			}
			if(page == "connecting"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), ConnectingMenu, string.Empty);
			}
			if(page == "disconnected"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), DisconnectedMenu, string.Empty);
			}
			if(page == "failed"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), FailedMenu, string.Empty);
			}
			if(page == "settings"){
				GUI.Window(0, new Rect(Screen.width/2 - 1024/4, Screen.height/2 - 1024/4 - windowOffset.y, 1024/2, 1024/2), SettingsMenu, string.Empty);
			}
		}
	}
	
	void MainMenu(int windowID){
		if(!MenuCam.activeSelf){
			MenuCam.SetActive(true);
		}
		
		GUILayout.BeginVertical();
		GUILayout.Label("Main menu");
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Host game")){
			page = "host";
		}
		if(GUILayout.Button("Join game")){
			page = "join";
		}
		if(GUILayout.Button("Settings")){
			page = "settings";
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Exit to desktop")){
			Application.Quit();
		}
		GUILayout.EndVertical();
		GUILayout.BeginHorizontal();
		GUILayout.Box("Version: " + version);
		
		// A Box is not a button, so the click is found by hand. GetLastRect gives the box's layout
		// rect, and a MouseUp inside it opens the update page and quits.
		if(!upToDate){
			GUILayout.Box("Update available - click here!");
			Rect buttonSize = GUILayoutUtility.GetLastRect();
			if (Event.current.type == EventType.MouseUp && buttonSize.Contains(Event.current.mousePosition)){
				Application.OpenURL("http://api.gamehost.example/multiplayer/yorika/reroute.php");
				Application.Quit();
			}
			
		}
		GUILayout.EndHorizontal();
	}
	
	void HostMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Please enter game name");
		GUILayout.FlexibleSpace();
		// The field accepts at most 25 characters.
		gamename = GUILayout.TextField(gamename, 25);
		LAN = GUILayout.Toggle(LAN, "This is a LAN server only");
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Host game")){
			// Only the start request is made here. The page does not change in this method.
			netcontroller.StartServer();
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "mainmenu";
		}
		
		GUILayout.EndVertical();
	}

	void JoinMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Select option");
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Quick join")){
			page = "connecting";
		}
		if(GUILayout.Button("Browse server list")){
			page = "browselist";
			// The old entries stay on screen until the new response has been decoded.
			StartCoroutine(GetServer());
		}
		
		if(GUILayout.Button("Join direct-ip")){
			page = "joinip";
			// Pre-fills the address field with this machine's own address.
			ip = Network.player.ipAddress;
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "mainmenu";
		}
		
		GUILayout.EndVertical();
	}
	
	void JoinIpMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Enter address");
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.Box("ip address", GUILayout.Width(128));
		ip = GUILayout.TextField(ip);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Box("password", GUILayout.Width(128));
		password = GUILayout.TextField(password);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Box("port", GUILayout.Width(128));
		port = GUILayout.TextField(port);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		
		if(GUILayout.Button("Join")){
			int portInt;
			// A port that is not a number, such as "abc", leaves the page as it is and makes no
			// connection attempt. "25000" connects on port 25000.
			if(int.TryParse(port, out portInt)){
				page = "connecting";
				netcontroller.ConnectToServer(ip, portInt);
			}
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "join";
		}
		
		GUILayout.EndVertical();
	}
	
	void BrowseListMenu(int windowID) {
		GUILayout.BeginVertical();
		GUILayout.Label("Select server");
		GUILayout.FlexibleSpace();
		// Fixed 192-pixel height with the vertical scrollbar always shown.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true, GUILayout.Height(192), GUILayout.MaxHeight(192));
		// When the list is empty, refreshFeedback shows the fetching, no-servers or error text
		// instead.
		if(serverList.Count == 0){
			GUILayout.FlexibleSpace();
			GUILayout.Box(refreshFeedback);
			GUILayout.FlexibleSpace();
		}else{
			// Saves the tint so it can be restored after the selected row is drawn black.
			Color color = GUI.color;
			for(int i = 0; i < serverList.Count; i++){
				if(selectedServer == i){
					GUI.color = Color.black;
				}
				GUILayout.BeginHorizontal();
				GUILayout.Box(serverList[i]["game"]);
				GUILayout.Box(serverList[i]["players"], GUILayout.Width(64));
				GUILayout.Box(serverList[i]["version"], GUILayout.Width(64));
				GUI.color = color;
				GUILayout.EndHorizontal();
				// GetLastRect after EndHorizontal gives the whole row's rect, so a MouseUp
				// anywhere on the row selects row i.
				Rect buttonSize = GUILayoutUtility.GetLastRect();
				if (Event.current.type == EventType.MouseUp && buttonSize.Contains(Event.current.mousePosition)){
                    selectedServer = i;
                }
			}
		}
		GUILayout.EndScrollView();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Refresh", GUILayout.Width(128))){
			StartCoroutine(GetServer());
		}
		if(selectedServer == -1){
			Color color = GUI.backgroundColor;
			GUI.backgroundColor = Color.grey;
			if(GUILayout.Button("Join selected")){
				// Button disabled
			}
			GUI.backgroundColor = color;
		}else{
			if(serverList[selectedServer]["version"] == version){
				if(GUILayout.Button("Join selected")){
					// The port string from the list is parsed here, and the page switches to
					// connecting after the call.
					netcontroller.ConnectToServer(serverList[selectedServer]["ip"], int.Parse(serverList[selectedServer]["port"]));
					page = "connecting";
				}
			}else{
				Color color = GUI.backgroundColor;
				GUI.backgroundColor = Color.grey;
				if(GUILayout.Button("Version mismatch")){
					// Button disabled
				}
				GUI.backgroundColor = color;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "join";
		}
		
		GUILayout.EndVertical();
	}
	
	void ConnectingMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Connecting");
		GUILayout.FlexibleSpace();
		GUILayout.Box("Connecting to server ...");
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Cancel")){
			// Disconnect abandons the pending attempt before returning to the join options.
			Network.Disconnect();
			page = "join";
		}
		
		GUILayout.EndVertical();
	}
	
	void DisconnectedMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Disconnected");
		GUILayout.FlexibleSpace();
		GUILayout.Box(disconnectedMessage);
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back to main menu")){
			page = "mainmenu";
			// Reloading the scene resets the scene objects. page is static, so its value survives
			// the reload and the main menu is shown.
			Application.LoadLevel(Application.loadedLevel);
		}
		GUILayout.EndVertical();
	}
	
	void FailedMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Failed to connect");
		GUILayout.FlexibleSpace();
		GUILayout.Box(joinerror);
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "join";
		}
		GUILayout.EndVertical();
	}
	
	void SettingsMenu(int windowID){
		GUILayout.BeginVertical();
		GUILayout.Label("Settings");
		GUILayout.FlexibleSpace();
		GUILayout.Box("Anti-aliasing: " + QualitySettings.antiAliasing + "x");
		
		// The slider returns a float and the cast truncates it. For example, 1.7 becomes 1, which
		// selects 4x, and only the far right end gives 2 (8x).
		antiAliasingSlider = (int)GUILayout.HorizontalSlider(antiAliasingSlider , 0 , 2);
		// This is reapplied on every GUI call while the window is open, so opening settings sets
		// anti-aliasing to at least 2x.
		QualitySettings.antiAliasing = antiAliasingInt[antiAliasingSlider];
		GUILayout.FlexibleSpace();
		string vsyncSetting = string.Empty;
		// Only counts 0 to 2 get a label. Any other value leaves the box empty.
		switch(QualitySettings.vSyncCount){
			case 0:
				vsyncSetting = "V-Sync: Don't Sync";
				break;
			case 1:
				vsyncSetting = "V-Sync: Sync once";
				break;
			case 2:
				vsyncSetting = "V-Sync: Sync twice";
				break;
		}
		GUILayout.Box(vsyncSetting);
		QualitySettings.vSyncCount = (int)GUILayout.HorizontalSlider(QualitySettings.vSyncCount , 0, 2);
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back")){
			page = "mainmenu";
		}
		
		GUILayout.EndVertical();
	}
	
	void LobbyMenu(int windowID){
		if(!MenuCam.activeSelf){
			MenuCam.SetActive(true);
		}
		
		GUILayout.BeginVertical();
		if(Network.isServer && LAN){
			GUILayout.Label("Lobby - " + Network.player.ipAddress);
		}else if(Network.isServer && !LAN){
			GUILayout.Label("Lobby - " + Network.player.externalIP + " (" + port + ")");
		}else{
			GUILayout.Label("Lobby");
		}
		GUILayout.FlexibleSpace();
		
		// Recomputed on every call. With min 2 and current 1 the difference is 1, so the lobby is
		// not ready and shows "Waiting for 1 more player...". With current 2 the difference is 0
		// and the lobby is ready.
		if(networkController.minPlayerCount - networkController.curPlayerCount <= 0){
			networkController.isReady = true;
		}else{
			networkController.isReady = false;
		}
		
		if(networkController.isReady){
			GUILayout.BeginHorizontal();
			GUILayout.Box("Players in game: " + networkController.curPlayerCount);
			GUILayout.Box("Slots available: " + (networkController.maxPlayerCount - networkController.curPlayerCount));
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			
			// Start the game.
			if(Network.isServer){
				if(GUILayout.Button("Start Game")){
					// All clients should initialize gameworld prefab and load the world.
					netcontroller.StartPlaying();
				}
				GUILayout.FlexibleSpace();
			}else if(Network.isClient){
				GUILayout.Box("Waiting for host to start the game...");
				GUILayout.FlexibleSpace();
			}
		}else{
			// If player count is not met, display waiting for players
			if(networkController.minPlayerCount - networkController.curPlayerCount <= 1){
				GUILayout.Box("Waiting for " + (networkController.minPlayerCount - networkController.curPlayerCount) + " more player...");
			}else{
				GUILayout.Box("Waiting for " + (networkController.minPlayerCount - networkController.curPlayerCount) + " more players...");
			}
			GUILayout.FlexibleSpace();
		}
			
		if(GUILayout.Button("Disconnect from server")){
			// The page is not changed here.
			Network.Disconnect();
		}
		
		GUILayout.EndVertical();
	}
	
	void PauseMenu(int windowID){
		if(!MenuCam.activeSelf){
			MenuCam.SetActive(true);
		}
		
		GUILayout.BeginVertical();
		GUILayout.Label("Paused");
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Resume game")){
			// On the next OnGUI pass the menu closes and the cursor locks again.
			networkController.paused = false;
		}
		
		if(GUILayout.Button("Disconnect from server")){
			Network.Disconnect();
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back to main menu")){
			// OnGUI ignores page while inGame is true, so the main menu appears only once the game
			// has ended.
			page = "mainmenu";
		}
		GUILayout.EndVertical();
	}
	
	/// <summary>
	/// Starts the registration coroutine. SetServer itself waits until the external address is
	/// known.
	/// </summary>
	public void Register(){
		StartCoroutine(SetServer());
	}
	
	/// <summary>
	/// Expects a JSON array of objects whose ip, port, game, version and players fields are all
	/// present and are JSON strings. Each object becomes a string dictionary.
	/// </summary>
	void DecodeServerList(string json){
		// Cleared first, so a refresh replaces the list rather than adding to it.
		serverList.Clear();
		List<object> list = (List<object>)MiniJSON.Json.Deserialize(json);
		
		foreach(object obj in list){
			Dictionary<string,object> server = obj as Dictionary<string,object>;
			Dictionary<string,string> dict = new Dictionary<string, string>();
			dict.Add("ip", (string)server["ip"]);
			dict.Add("port", (string)server["port"]);
			dict.Add("game", (string)server["game"]);
			dict.Add("version", (string)server["version"]);
			dict.Add("players", (string)server["players"]);
			serverList.Add(dict);
		}
		// refreshFeedback is only seen when the list is empty, so it is only updated in that case.
		if(serverList.Count == 0)refreshFeedback = "No servers available at the moment.";
	}
	
	IEnumerator SetServer() {
		// Wait for Network.player.externalIP to be set..
		while(Network.player.externalIP == "UNASSIGNED_SYSTEM_ADDRESS"){
			yield return new WaitForEndOfFrame();
		}
		
		Debug.Log("Registering server...");
		
		// Register server.
		WWWForm form = new WWWForm();
		// The auth field carries the Base64 form of a fixed string's UTF-8 bytes. All four
		// requests send the same value.
		byte[] auth = System.Text.Encoding.UTF8.GetBytes("AUTH_SECRET_PLACEHOLDER");
		form.AddField( "auth", System.Convert.ToBase64String(auth) );
		form.AddField( "ip", Network.player.externalIP  );
		form.AddField( "port", port );
		form.AddField( "game", gamename );
		form.AddField( "version", version);
		form.AddField( "players", networkController.curPlayerCount + "/" + networkController.maxPlayerCount);
		form.AddField( "password", 0);
		WWW www = new WWW("http://api.gamehost.example/multiplayer/yorika/setServer.php", form);
		
		// Yielding the WWW suspends the coroutine until the request completes.
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log(www.text);
			// Registration counts as successful only when the response text is exactly "succes",
			// spelled this way.
			if(www.text == "succes"){
				Debug.Log("Server registered (" + Network.player.externalIP + ")!");
				registered = true;
				// Marks the game as running so OnGUI shows the lobby. Resetting aliveTimer makes
				// the first keep-alive come 20 seconds after registration.
				networkController.inGame = true;
				aliveTimer = 0;
			}else{
				Debug.Log("Server register authentication failure.");
			}
		}else{
			Debug.Log("Could not connect to registration server.");
		}
	}
	
	/// <summary>
	/// Makes no retry of its own. OnGUI has already restarted the timer, so the next ping follows
	/// about 20 seconds later whatever the outcome.
	/// </summary>
	IEnumerator KeepAlive(){
		Debug.Log("Trying to keep server alive... (" + Network.player.externalIP + ")");
		
		// Alive call
		WWWForm form = new WWWForm();
		byte[] auth = System.Text.Encoding.UTF8.GetBytes("AUTH_SECRET_PLACEHOLDER");
		form.AddField( "auth", System.Convert.ToBase64String(auth) );
		form.AddField( "ip", Network.player.externalIP  );
		form.AddField( "game", gamename );
		form.AddField( "players", networkController.curPlayerCount + "/" + networkController.maxPlayerCount);
		WWW www = new WWW("http://api.gamehost.example/multiplayer/yorika/keepAlive.php", form);
		
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("Server kept alive: " + www.text);
		}else{
			Debug.Log("Could not keep server alive, retrying in 20 seconds...");
		}
	}
	
	IEnumerator GetServer() {
		// The selection is cleared before the list is replaced.
		selectedServer = -1;
		
		Debug.Log("Retreiving server list...");
		refreshFeedback = "Getting server list...";
		
		// Retreive server list 
		WWWForm form = new WWWForm();
		byte[] auth = System.Text.Encoding.UTF8.GetBytes("AUTH_SECRET_PLACEHOLDER");
		form.AddField( "auth", System.Convert.ToBase64String(auth) );
		WWW www = new WWW("http://api.gamehost.example/multiplayer/yorika/getServer.php", form);
		
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("Retreived server list: " + www.text);
			Debug.Log("Decoding...");
			DecodeServerList(www.text);
		}else{
			refreshFeedback = "Could not retreive server list :(";
			Debug.Log("Could not retreive server list: The registration server is unreachable.");
		}
	}
	
	IEnumerator CheckVersion(){
		Debug.Log("Checking game version...");
		// Check version
		WWWForm form = new WWWForm();
		byte[] auth = System.Text.Encoding.UTF8.GetBytes("AUTH_SECRET_PLACEHOLDER");
		form.AddField( "auth", System.Convert.ToBase64String(auth) );
		form.AddField( "version", version);
		WWW www = new WWW("http://api.gamehost.example/multiplayer/yorika/checkVersion.php", form);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)){
			Debug.Log("Up to date: " + www.text);
			// Only the exact answer "false" marks the game outdated. Any other answer, or an
			// error, leaves upToDate true.
			if(www.text == "false"){
				upToDate = false;
			}
		}else{
			Debug.Log("Could not retreive game version status.");
		}
	}
}
