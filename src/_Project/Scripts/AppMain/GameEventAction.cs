using System;
using System.Collections.Generic;

// 게임 이벤트 단계(GameEventStepInfo)에서 실행하는 행동 하나
[Serializable]
public class GameEventAction
{
	public GameEventActionType		Type			{ get; private set; }
	public string					Var				{ get; private set; }
	public GameEventActionCheckType	CheckType		{ get; private set; }	// 실행 전에 확인할 조건
	public string					CheckVar		{ get; private set; }
	public DialogResult				DialogResultType { get; private set; }	// 대화창에서 이 결과를 골랐을 때만 실행
	public Dictionary<string, string>	Params		= new Dictionary<string, string>();

	public static GameEventAction Create(LitJson.JsonData json)
	{
		GameEventAction action = new GameEventAction();
		action.Type				= (GameEventActionType)Enum.Parse(typeof(GameEventActionType), (string)json["Type"], true);
		action.Var				= json.Contains("Var") ? (string)json["Var"] : string.Empty;
		action.CheckType		= json.Contains("CheckType") ? (GameEventActionCheckType)Enum.Parse(typeof(GameEventActionCheckType), (string)json["CheckType"], true) : GameEventActionCheckType.None;
		action.CheckVar			= json.Contains("CheckVar") ? (string)json["CheckVar"] : string.Empty;
		action.DialogResultType	= json.Contains("DialogResult") ? (DialogResult)Enum.Parse(typeof(DialogResult), (string)json["DialogResult"], true) : DialogResult.Yes;
		if (json.Contains("Params"))
		{
			// [{"key":..., "value":...}, ...]
			LitJson.JsonData jsonParams = json["Params"];
			for (int i = 0; i < jsonParams.Count; ++i)
			{
				action.Params.Add((string)jsonParams[i]["key"], (string)jsonParams[i]["value"]);
			}
		}
		return action;
	}
}
