/// <summary>
/// Connection states, ordered from STATE_UNCONFIGURED as 0 to STATE_CONNECTED as 3.
/// </summary>
public enum GPConnectionState {
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3
}
