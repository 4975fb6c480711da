namespace HSServer {

/// <summary>
/// Тип события соединения (HSEvent.Type)
/// </summary>
public enum HSEventType {
	Connecting,
	Connected,
	Disconnected,
	Error,
	Message
}

}
