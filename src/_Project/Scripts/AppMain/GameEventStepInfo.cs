using System;
using System.Collections.Generic;

// GameEvent 의 한 단계: 조건 이벤트(RequireEvent)를 기다린 뒤 Delay 초 후 대화(Dialog)를 보이고 Actions 를 실행한다.
[Serializable]
public class GameEventStepInfo
{
	public GameEventRequireEventType	RequireEvent	{ get; private set; }
	public string						RequireEventVar	{ get; private set; }
	public float						Delay			{ get; private set; }
	public string						Dialog			{ get; private set; }
	public List<GameEventAction>		Actions			= new List<GameEventAction>();

	public static GameEventStepInfo Create(LitJson.JsonData json)
	{
		GameEventStepInfo info = new GameEventStepInfo();
		info.RequireEvent		= json.Contains("RequireEvent") ? (GameEventRequireEventType)Enum.Parse(typeof(GameEventRequireEventType), (string)json["RequireEvent"], true) : GameEventRequireEventType.None;
		info.RequireEventVar	= json.Contains("RequireEventVar") ? (string)json["RequireEventVar"] : string.Empty;
		info.Delay				= json.Contains("Delay") ? (float)json["Delay"] : 0.0f;
		info.Dialog				= json.Contains("Dialog") ? (string)json["Dialog"] : string.Empty;
		if (json.Contains("Actions"))
		{
			LitJson.JsonData actionList = json["Actions"];
			for (int i = 0; i < actionList.Count; ++i)
			{
				info.Actions.Add(GameEventAction.Create(actionList[i]));
			}
		}
		return info;
	}
}
