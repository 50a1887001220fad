/*
 * Carries one game request: its type, user, target server, JSON payload, callback, timeout and
 * progress message.
 */
using LitJson;

using Core;

[System.Serializable]
public class GameRequest
{	
	public RequestType type;
	public string	userId = string.Empty;
	public string	serverName = null;
	public GameRequestCallback callback = null;
	public JsonData data = new JsonData();
	public int timeout = 0;
	public string progressMsg;
}
