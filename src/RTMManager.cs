/*
 * Bridges real-time multiplayer events to the scene. Start subscribes to three connection events
 * on the GooglePlayConnection singleton and to the GooglePlayRTM static actions, and OnDestroy
 * removes the same handlers. Room status changes and incoming messages become SendMessage calls on
 * the object named MultiManager, or direct calls on the Panel_guest component. Outgoing text goes
 * through sendMessage, which encodes it as UTF-8 and sends it reliably to all peers. An invitation
 * stores its id so that the dialog callback can accept it later.
 */
using UnityEngine;
using UnionAssets.FLE;

public class RTMManager : MonoBehaviour {
	/// <summary>
	/// Written by OnInvite and read when the invite dialog closes; a second invite that arrives
	/// before the first dialog is answered overwrites it, so YES then accepts the later one.
	/// </summary>
	private string inviteId;
	
	private bool isActive = false;
	// Use this for initialization
	void Start () {
		SA_Singleton< GooglePlayConnection>.instance.addEventListener ("player_connected", OnPlayerConnected);
		SA_Singleton< GooglePlayConnection>.instance.addEventListener ("player_disconnected", OnPlayerDisconnected);
		SA_Singleton< GooglePlayConnection>.instance.addEventListener ("connection_result_received", OnConnectionResult);
		GooglePlayRTM.ActionInvitationReceived  += OnInvite;
		GooglePlayRTM.ActionLeftRoom += OnRoomLeft;
		GooglePlayRTM.ActionRoomCreated   += OnRoomCreated;
		GooglePlayRTM.ActionDataRecieved  += OnGCDataReceived;
		GooglePlayRTM.ActionRoomUpdated    += OnRoomUpdate;
		GooglePlayRTM.ActionPeerLeft += OnPeerLeft;
		GooglePlayRTM.ActionPeersDisconnected += OnPeersDisconnected;
	}
	/// <summary>
	/// Removes exactly the handlers Start added; the static GooglePlayRTM actions would otherwise
	/// keep references to this component after it is destroyed.
	/// </summary>
	void OnDestroy() {
		SA_Singleton< GooglePlayConnection>.instance.removeEventListener ("player_connected", OnPlayerConnected);
		SA_Singleton< GooglePlayConnection>.instance.removeEventListener ("player_disconnected", OnPlayerDisconnected);
		SA_Singleton< GooglePlayConnection>.instance.removeEventListener ("connection_result_received", OnConnectionResult);
		
		GooglePlayRTM.ActionInvitationReceived  -= OnInvite;
		GooglePlayRTM.ActionLeftRoom -= OnRoomLeft;
		GooglePlayRTM.ActionRoomCreated   -= OnRoomCreated;
		GooglePlayRTM.ActionDataRecieved  -= OnGCDataReceived;
		GooglePlayRTM.ActionRoomUpdated    -= OnRoomUpdate;
		GooglePlayRTM.ActionPeerLeft -= OnPeerLeft;
		GooglePlayRTM.ActionPeersDisconnected -= OnPeersDisconnected;
	}
	
	void OnPlayerConnected() {
		
	}
	
	void OnPlayerDisconnected() {
		
	}
	
	void OnConnectionResult(CEvent e) {
		
	}
	
	
	void OnInvite(GP_Invite invitationId) {
		inviteId = invitationId.Id;
		AndroidDialog dialog = AndroidDialog.Create("초대", "친구로부터 초대를 받았습니다.", "게임하기", "Open Inbox");
		// YES accepts the stored invitation and NO opens the inbox; any other result, such as
		// CLOSED, falls through the switch and does nothing.
		dialog.OnComplete+= OnInvDialogComplete;
	}
	void OnInvDialogComplete(AndroidDialogResult result) {
		switch(result) {
		case AndroidDialogResult.YES:
			SA_Singleton< GooglePlayRTM>.instance.AcceptInvitation (inviteId);
			break;
		case AndroidDialogResult.NO:
			SA_Singleton< GooglePlayRTM>.instance.OpenInvitationInBoxUI ();
			break;
		}
	}
	
	
	
	
	void OnRoomLeft(GP_RTM_Result package) {
	}
	
	void OnRoomCreated(GP_GamesStatusCodes code) {
		 
	}
	void OnPeerLeft(string[] ids) {
		// A peer leaving is forwarded only while the room is active; in any other room status it
		// is ignored.
		if(SA_Singleton< GooglePlayRTM>.instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE){
			GameObject.Find("MultiManager").SendMessage("peerLeft");
		}else{
		}
	}
	void OnPeersDisconnected(string[] id) {
		// Same rule as OnPeerLeft: disconnects are reported to MultiManager only for an active
		// room.
		if( SA_Singleton< GooglePlayRTM>.instance.currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE){
			GameObject.Find("MultiManager").SendMessage("peersDisconnected");
		}else{
		}
	}
	
	/// <summary>
	/// isActive makes sendMyData run once per active phase. Any other status clears it. Inviting is
	/// treated like auto-matching.
	/// </summary>
	void OnRoomUpdate(GP_RTM_Room  room) {
		if(room.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE){
			if(isActive)return;
			GameObject.Find("MultiManager").SendMessage("sendMyData");
			isActive = true;
		}else {
			if( room.status == GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING ||  room.status == GP_RTM_RoomStatus.ROOM_STATUS_INVITING){
				GameObject.Find("MultiManager").SendMessage("findMatch");
			}
			if( room.status == GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING ){
				GameObject.Find("MultiManager").SendMessage("connecting");
				
			}			
			isActive = false;	
		}
		
	}
	
	/// <summary>
	/// Public entry point for outgoing text; receivers split each message on '=' and use the part
	/// after it, so messages take the form NAME=value.
	/// </summary>
	public void sendMessage(string str){
		SendData(str);
	}
	
	void SendData(string str) {
		System.Text.UTF8Encoding encoding    = new System.Text.UTF8Encoding();
		byte[] data        = encoding.GetBytes(str);
		// RELIABLE is used for every message, since the receiver acts on each command text exactly
		// as it arrives.
		SA_Singleton< GooglePlayRTM>.instance.SendDataToAll(data, GP_RTM_PackageType.RELIABLE);
	}
	
	void OnGCDataReceived(GP_RTM_Network_Package package) {
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		string data = encoding.GetString(package.buffer);
		// Packets that arrive while the local room is not active are decoded but then dropped.
		if(SA_Singleton< GooglePlayRTM>.instance.currentRoom.status != GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE){
			
			return;
		}
		// The first three checks are separate ifs, so a message containing both LEVEL and START
		// fires both handlers; from REPLAY on, an else-if chain picks at most one branch.
		if(data.Contains("LEVEL")){
			// Splitting "LEVEL=3" gives arr[1] = "3"; only the part between the first and second
			// '=' is used, and a message with no '=' throws an IndexOutOfRangeException here.
			string[] arr = data.Split("="[0]);
			
			// DontRequireReceiver keeps Unity from logging an error when MultiManager has no
			// startPlay method.
			GameObject.Find("MultiManager").SendMessage("startPlay",arr[1],SendMessageOptions.DontRequireReceiver);
		}
		if(data.Contains("START")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("MultiManager").SendMessage("setBlock",arr[1],SendMessageOptions.DontRequireReceiver);
		}
		
		if(data.Contains("REPLAY")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("MultiManager").SendMessage("responseReplay",arr[1],SendMessageOptions.DontRequireReceiver);
		}
		else if(data.Contains("ADDBLOCK")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("Panel_guest").GetComponent<Panel_guest>().addBlock(arr[1]);
		}else if(data.Contains("REMOVEBLOCK")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("Panel_guest").GetComponent<Panel_guest>().removeBlock(arr[1]);
		}else if(data.Contains("SCORE")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("Panel_guest").GetComponent<Panel_guest>().setScore(arr[1]);
		}else if(data.Contains("WIN")){
			Vars.isWin = false;
			GameObject.Find("MultiManager").SendMessage("GameLose");
		}else if(data.Contains("LOSE")){
			Vars.isWin= true;
			GameObject.Find("MultiManager").SendMessage("GameLose");
		}else if(data.Contains("ATTACKREMOVE")){
			string[] arr = data.Split("="[0]);
			// ATTACKREMOVE clears cells on the guest board the same way REMOVEBLOCK does.
			GameObject.Find("Panel_guest").GetComponent<Panel_guest>().removeBlock(arr[1]);
		}else if(data.Contains("ATTACK")){
			string[] arr = data.Split("="[0]);
			GameObject.Find("MultiManager").SendMessage("receiveAttack",arr[1],SendMessageOptions.DontRequireReceiver);
		}else{
		}
		
	}
	// Update is called once per frame
	void Update () {
	
	}
}
