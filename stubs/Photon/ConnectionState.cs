// Stand-in for Photon PUN classic's ConnectionState and DisconnectCause: where the connection to the in-process server
// stands; it never fails, so no cause is ever given.
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum DisconnectCause { }
