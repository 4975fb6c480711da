using System;

namespace HSServer {

/// <summary>
/// Класс, содержащий информацию о событии, произошедшем на стороне соединения
/// </summary>
public class HSEvent {
	public HSEvent(HSEventType type, Int32 pluginID = -1, Byte[] message = null, String errorText = "") {
		Type = type;
		PluginID = pluginID;
		Message = message;
		ErrorText = errorText;
	}
	
	public HSEventType Type { get; private set; }
	public Int32 PluginID { get; private set; }
	public Byte[] Message { get; private set; }
	public String ErrorText { get; private set; }
}



}  // end of namespace HSServer
/* End Of File */
