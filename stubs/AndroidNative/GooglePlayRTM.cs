// Stand-in for the Android plug-in's Google Play real-time multiplayer part. There is no Google server and
// no other phone: the room lives here, what the game sends is printed ("rtm send: TEXT"), and the opponent
// is played from the console player's "peer" commands (Join, Leave, Drop, Say, Invite).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum GP_RTM_RoomStatus
{
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3,
	ROOM_STATUS_DELETED = 4
}

public enum GP_RTM_PackageType { RELIABLE, UNRELIABLE }

public enum GP_GamesStatusCodes { STATUS_OK = 0 }

public class GP_Participant
{
	public string id;
}

public class GP_RTM_Room
{
	public GP_RTM_RoomStatus status = GP_RTM_RoomStatus.ROOM_STATUS_DELETED;
	public List<GP_Participant> participants = new List<GP_Participant>();
}

public class GP_Invite
{
	public string Id;
}

public class GP_RTM_Result
{
	public GP_GamesStatusCodes status;
}

public class GP_RTM_Network_Package
{
	public byte[] buffer;
}

public class GooglePlayRTM : SA_Singleton<GooglePlayRTM>
{
	public static Action<GP_Invite> ActionInvitationReceived = delegate { };
	public static Action<GP_RTM_Result> ActionLeftRoom = delegate { };
	public static Action<GP_GamesStatusCodes> ActionRoomCreated = delegate { };
	public static Action<GP_RTM_Network_Package> ActionDataRecieved = delegate { };
	public static Action<GP_RTM_Room> ActionRoomUpdated = delegate { };
	public static Action<string[]> ActionPeerLeft = delegate { };
	public static Action<string[]> ActionPeersDisconnected = delegate { };

	public GP_RTM_Room currentRoom = new GP_RTM_Room();

	public void FindMatch(int minPlayers, int maxPlayers)
	{
		Debug.Log("rtm: looking for " + minPlayers + "-" + maxPlayers + " players");
		currentRoom = new GP_RTM_Room { status = GP_RTM_RoomStatus.ROOM_STATUS_AUTO_MATCHING };
		currentRoom.participants.Add(new GP_Participant { id = GooglePlayManager.instance.player.playerId });
		ActionRoomCreated(GP_GamesStatusCodes.STATUS_OK);
	}

	public void LeaveRoom()
	{
		Debug.Log("rtm: left the room");
		currentRoom.status = GP_RTM_RoomStatus.ROOM_STATUS_DELETED;
		ActionLeftRoom(new GP_RTM_Result { status = GP_GamesStatusCodes.STATUS_OK });
	}

	public void AcceptInvitation(string invitationId)
	{
		Debug.Log("rtm: accepted invitation " + invitationId);
		currentRoom = new GP_RTM_Room { status = GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING };
		currentRoom.participants.Add(new GP_Participant { id = GooglePlayManager.instance.player.playerId });
		Join();
	}

	public void OpenInvitationInBoxUI() { Debug.Log("rtm: invitation inbox screen"); }

	public void SendDataToAll(byte[] data, GP_RTM_PackageType type)
	{
		if (currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE) Debug.Log("rtm send: " + Encoding.UTF8.GetString(data));
	}

	/// <summary>The opponent joins: the room connects, then becomes active, unless the game has left it.</summary>
	public void Join()
	{
		if (currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_DELETED)
		{
			Debug.Log("rtm: no room to join");
			return;
		}
		currentRoom.participants.Add(new GP_Participant { id = "peer" });
		currentRoom.status = GP_RTM_RoomStatus.ROOM_STATUS_CONNECTING;
		ActionRoomUpdated(currentRoom);
		if (currentRoom.status == GP_RTM_RoomStatus.ROOM_STATUS_DELETED) return;
		currentRoom.status = GP_RTM_RoomStatus.ROOM_STATUS_ACTIVE;
		ActionRoomUpdated(currentRoom);
	}

	public void Leave()
	{
		ActionPeerLeft(new[] { "peer" });
		currentRoom.participants.RemoveAll(p => p.id == "peer");
	}

	public void Drop()
	{
		ActionPeersDisconnected(new[] { "peer" });
		currentRoom.participants.RemoveAll(p => p.id == "peer");
	}

	public void Say(string text) { ActionDataRecieved(new GP_RTM_Network_Package { buffer = Encoding.UTF8.GetBytes(text) }); }

	public void Invite(string id) { ActionInvitationReceived(new GP_Invite { Id = id }); }
}
