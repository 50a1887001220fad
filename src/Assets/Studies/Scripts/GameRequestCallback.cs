/// <summary>
/// Handler for a server response: it receives the ResponseType and a LitJson payload and returns a
/// bool.
/// </summary>
public delegate bool GameRequestCallback(ResponseType reponseType, LitJson.JsonData data);
