/*
 * Loads scripted event definitions from JSON and plays their steps one by one on a persistent
 * object. GameEventInfo.Create reads a definition's requirements and its ordered StepList. After
 * its delay, GameEvent.Begin calls StartStep(0), and from then on _step and _waitForEvent hold all
 * progress. A step either starts at once or waits until ProcessEvent reports its RequireEvent; it
 * then waits its Delay, may show a dialog, and runs each action whose CheckAction passes before
 * moving to the next step. When _step reaches the step count, the server is told the event is
 * complete, and on an OK reply the session and crystal total are updated and GameEventManager ends
 * the event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Core;

[Serializable]
public class GameEventInfo
{
    /// <summary>
    /// Filled from the JSON "ReqStage" string; both fields stay -1 when built without it.
    /// </summary>
    [Serializable]
    public class ReqStageInfo
    {
        public int		StageId		= -1;
        public int		LevelIdx	= -1;
    }

	public int		  ID					{ get; private set; }
	/// <summary>
	/// Left null when the JSON has no "StartCondition" key.
	/// </summary>
	public string		StartCondition  { get; private set; }
	/// <summary>
	/// Create stores -1 here when the key is absent, and does the same for ReqAchievementID,
	/// ReqTeamLevel and ReqLevelSelectWindow.
	/// </summary>
	public int			ReqEventID		{ get; private set; }
	public int			ReqAchievementID { get; private set; }
	public int			ReqTeamLevel	{ get; private set; }
	/// <summary>
	/// Null unless the JSON holds "ReqStage".
	/// </summary>
	public ReqStageInfo	ReqStage		{ get; private set; }
	public int			ReqLevelSelectWindow { get; private set; }
	public List<int>	ReqCompletedAchievementIDs = new List<int>();
	public List<GameEventStepInfo>	StepList	= new List<GameEventStepInfo>();

	/// <summary>
	/// Returns the first step in list order whose RequireEvent equals type, or null when no step
	/// matches.
	/// </summary>
	public GameEventStepInfo NeedRequireEvent(GameEventRequireEventType type)
	{
		foreach (GameEventStepInfo info in StepList)
		{
			if (info.RequireEvent == type)
				return info;
		}
		return null;
	}
	
	/// <summary>
	/// "ID" and "StepList" must be present, because they are read without a Contains check; all
	/// other keys are optional.
	/// </summary>
	public static GameEventInfo Create(LitJson.JsonData json)
	{
		GameEventInfo info = new GameEventInfo();
		info.ID				= (int)json["ID"];
		info.ReqEventID		= json.Contains("ReqEventID") ? (int)json["ReqEventID"] : -1;
		info.ReqAchievementID = json.Contains("ReqAchievementID") ? (int)json["ReqAchievementID"] : -1;
		info.ReqTeamLevel	= json.Contains("ReqTeamLevel") ? (int)json["ReqTeamLevel"] : -1;
		info.ReqLevelSelectWindow = json.Contains("ReqLevelSelectWindow") ? (int)json["ReqLevelSelectWindow"] : -1;
		if (json.Contains("StartCondition"))
		{
			info.StartCondition = (string)json["StartCondition"];
		}
		if (json.Contains("ReqCompletedAchievementIDs"))
		{
			LitJson.JsonData jsonList = json["ReqCompletedAchievementIDs"];
			for (int i = 0; i < jsonList.Count; ++i)
			{
				info.ReqCompletedAchievementIDs.Add((int)jsonList[i]);
			}
		}
		if (json.Contains("ReqStage"))
		{
			string reqStage = (string)json["ReqStage"];
			// The value must hold at least two comma-separated integers. For example, "3,2" gives
			// StageId 3 and LevelIdx 2.
			string[] args = reqStage.Split(',');
			info.ReqStage = new ReqStageInfo();
			info.ReqStage.StageId = Convert.ToInt32(args[0]);
			info.ReqStage.LevelIdx = Convert.ToInt32(args[1]);
		}
		
		// Array order fixes the step indices that _step, GoToStep and Quit refer to.
		LitJson.JsonData stepList = json["StepList"];
		for (int i = 0; i < stepList.Count; ++i)
		{
			info.StepList.Add(GameEventStepInfo.Create(stepList[i]));
		}
		return info;
	}

	public GameEventStepInfo GetStepInfo(int idx)
	{
		// An index at or past the count logs an error and returns null. A negative index is not
		// checked here; StartStep clamps it to 0 first.
		if (idx < StepList.Count)
		{
			return StepList[idx];
		}

		Debug.LogError("invalid step index " + idx);
		return null;
	}
}


public class GameEvent : MonoBehaviour
{
    public	GameEventInfo	Info { get; set; }
	/// <summary>
	/// Index into Info.StepList. A value equal to the count means the event is finishing.
	/// </summary>
	int			_step { get; set; }
	/// <summary>
	/// True while the current step waits for its RequireEvent. ProcessEvent ignores every call
	/// while it is false.
	/// </summary>
	bool		_waitForEvent;

	void	Awake()
	{
		// Keeps the running event alive across scene loads started by actions such as MoveScene
		// and StartEventBattle.
		GameObject.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Coroutine: Info must be set before the caller starts it with StartCoroutine.
	/// </summary>
	public IEnumerator	Begin(float delay)
	{
		UIBlocker.Block();

		yield return new WaitForSeconds(delay);

		UIBlocker.Unblock();

		StartStep(0);
	}

	void	StartStep(int newStep)
	{
		// Clamps negative indices, e.g. when ProcessEvent steps back from step 0 with _step - 1 =
		// -1.
		if (newStep < 0)
		{
			newStep	= 0;
		}
		_step	= newStep;

		// Reaching exactly the count takes the completion path. Quit jumps straight here.
		if (Info.StepList.Count == _step)
		{
			GameClient.Instance.CompleteGameEvent(Info.ID, (ResponseType responseType, LitJson.JsonData response) =>
			{
				// On a non-OK reply the event is not marked complete and OnEndEvent is not called.
				if (responseType != ResponseType.OK)
				{
					return false;
				}

				GameEventSchema eventSchema = Session.Instance.teamInfo.findGameEvent(Info.ID);
				eventSchema.completed = true;

				int newCrystal = (int)response["newCrystal"];
				// Example: a crystal total of 100 and a newCrystal of 150 give 50, which is shown
				// as a reward. Zero or a negative difference shows nothing.
				int difCrystal = newCrystal - Session.Instance.teamInfo.crystal;
				Session.Instance.teamInfo.crystal = newCrystal;

				if (difCrystal > 0)
				{
					RewardWindow.Show_Crystal(difCrystal);
				}

				GameEventManager.Instance.OnEndEvent();

				Logger.Log("GameEvent Completed. ID:" + Info.ID);
				return true;
			});
		}
		else
		{
			GameEventStepInfo	info	= Info.GetStepInfo(_step);
			// A step with RequireEvent None starts now. Otherwise it waits until ProcessEvent sees
			// the matching event.
			if (info.RequireEvent == GameEventRequireEventType.None)
			{
				OnStartStep();
			}
			else
			{
				_waitForEvent = true;
			}
		}
	}

    void OnStartStep()
    {
		// Releases any touch lock left by an earlier guide before this step's delay and dialog.
		UITouch.ExclusiveUnlock();

		StartCoroutine(OnStartStep_Internal());
    }

    IEnumerator OnStartStep_Internal()
    {
		UIBlocker.Block();
		
		GameEventStepInfo info = Info.GetStepInfo(_step);
		
		yield return new WaitForSeconds(info.Delay);
		
		UIBlocker.Unblock();

		// A step without dialog text acts as if Yes was chosen, so only actions expecting Yes run.
		if (string.IsNullOrEmpty(info.Dialog))
		{
			StartAction(DialogResult.Yes);
		}
		else
		{
			DialogWidget	dialogWidget = DialogWidget.Show();
			// StartAction becomes the dialog callback and receives the player's choice.
			dialogWidget.Begin(info.Dialog, StartAction);
		}
    }

	/// <summary>
	/// An action runs only if its optional check passes and its DialogResultType equals result. For
	/// ReviewPageOpened, CheckVar is parsed as a bool and must equal
	/// LocalSaveData.IsReviewPageOpened: "false" passes only while the page has not been opened,
	/// and an unparsable value fails. Any other check type leaves result2 false, so the action is
	/// skipped.
	/// </summary>
	bool	CheckAction(GameEventAction action, DialogResult result)
	{
		if (action.CheckType != GameEventActionCheckType.None)
		{
			bool	result2	= false;
			switch (action.CheckType)
			{
				case GameEventActionCheckType.ReviewPageOpened:
				{
					bool	boolVar;
					if (bool.TryParse(action.CheckVar, out boolVar) && boolVar == LocalSaveData.IsReviewPageOpened)
					{
						result2	= true;
					}
					break;
				}
			}
			if (result2 == false)
			{
				return	false;
			}
		}
		if (action.DialogResultType != result)
		{
			return	false;
		}
		return	true;
	}
	
	void	StartAction(DialogResult result)
	{
		// Removes the guide markers of the previous step before new ones are attached.
		ClearAllUIGuide();

		GameEventStepInfo	info	= Info.GetStepInfo(_step);
		// Matching actions run in list order, so one step can fire several of them.
		for (int i = 0; i < info.Actions.Count; ++i)
		{
			if (!CheckAction(info.Actions[i], result))
			{
				continue;
			}
			Logger.Log(info.Actions[i].Type.ToString());
			switch (info.Actions[i].Type)
			{
			case GameEventActionType.GuideTouch:			StartCoroutine(GuideTouch(info.Actions[i].Var));		break;
			case GameEventActionType.GuideFormationIcon:	GuideFormationIcon(info.Actions[i].Var);			break;
			case GameEventActionType.HighlightFormationPos:	HighlightFormationPos(info.Actions[i].Var);			break;
			case GameEventActionType.StartEventBattle:		StartEventBattle(info.Actions[i].Var);				break;
			case GameEventActionType.MoveScene:				MoveScene(info.Actions[i].Var);						break;
			case GameEventActionType.ClosePersonalTactics:	ClosePersonalTactics();								break;
			case GameEventActionType.MoveFormationIcon:		MoveFormationIcon(info.Actions[i].Var);				break;
			case GameEventActionType.LockTacticsPositionMove:	LockTacticsPositionMove();							break;
			case GameEventActionType.UnlockTacticsPositionMove:	UnlockTacticsPositionMove();						break;
			// Quit and Cancel return without advancing, because they finish or end the event
			// themselves.
			case GameEventActionType.Quit:					Quit(info.Actions[i].Var);							return;
			case GameEventActionType.Cancel:				Cancel(info.Actions[i].Var);						return;
			case GameEventActionType.CloseLevelSelect:		CloseLevelSelect();									break;
			case GameEventActionType.OpenReviewPage:		AppPages.OpenReviewPage();	LocalSaveData.IsReviewPageOpened = true;	break;
			case GameEventActionType.AskPhoneNumber:		AskPhoneNumber(info.Actions[i].Params);				break;
			case GameEventActionType.GoToStep:
				{
					int idx = 0;
					// If the index does not parse, the action is skipped and the loop goes on,
					// ending in the normal advance.
					if (int.TryParse(info.Actions[i].Var, out idx))
					{
						StartStep(idx);
						return;
					}
					break;
				}
			case GameEventActionType.CompleteAchievement:	CompleteAchievement(info.Actions[i].Var);			break;
			case GameEventActionType.SetUpgradeTarget:		SetUpgradeTarget(info.Actions[i].Var);				break;
			case GameEventActionType.AchivementGotcha:		AchivementGotcha(info.Actions[i].Var);				break;
			case GameEventActionType.EndMercWakeUp:			EndMercWakeUp();									break;
			case GameEventActionType.EndMoveWaveDialog:			AdventureBattleWorldHandler.isDialog = false;		break;
			case GameEventActionType.ShowBossWord:			BossDialogWidget.Show().Begin(Localizer.LT("code.bossdialogwidegt.cs"));	break;
			}
		}
		// GuideTouch coroutines started above keep running after this advance. Their
		// OnTouch_UIGuide hook reports a Touch to whichever step is current by then.
		StartStep(_step + 1);
	}

	/// <summary>
	/// var has the form "name[:param][,independent[,guideType[,offsetX[,offsetY]]]]". For example,
	/// "$Achievement:12,false,1,0.5,-2" gives param "12", independent false, type 1 and offset
	/// (0.5, -2). The defaults are true, 0, 0 and 0.
	/// </summary>
	IEnumerator GuideTouch(string var)
	{
		UIBlocker.Block();

		string[]	args		= var.Split(',');
		string		targetName	= args[0];
		string		targetParam	= string.Empty;
		bool		independent	= (args.Length >= 2) ? Convert.ToBoolean(args[1]) : true;
		int			guideType	= (args.Length >= 3) ? Convert.ToInt32(args[2]) : 0;
		// The invariant culture keeps "." as the decimal separator whatever the device locale is.
		float		offsetX		= (args.Length >= 4) ? float.Parse(args[3], CultureInfo.InvariantCulture) : 0;
		float		offsetY		= (args.Length >= 5) ? float.Parse(args[4], CultureInfo.InvariantCulture) : 0;
		if (targetName.Contains(":"))
		{
			string[]	subArgs	= targetName.Split(':');
			targetName		= subArgs[0];
			if (subArgs.Length >= 2)
			{
				targetParam		= subArgs[1];
			}
		}

		// Names starting with "$" are resolved by the current scene into the name of a concrete UI
		// object. Other names are searched for as given.
		if (targetName == "$MercSelectByRace")
		{
			int		raceType	= 0;
			int.TryParse(targetParam, out raceType);
			targetName	= MercSelectScene.Instance.listWidget.ShowAndGetNameByRaceType(raceType);
		}
		else if (targetName == "$LearnableSkill")
		{
			targetName	= TrainingCenterScene.Instance.SkillLearnScene.MainWidget.GetObjectNameOfLearnableSkill();
		}
		else if (targetName == "$Achievement")
		{
			int		achievementId	= 0;
			int.TryParse(targetParam, out achievementId);
			targetName	= AchievementScene.Instance.List.ShowAndGetNameByAchievementId(achievementId);
		}
		
		yield return null;

		GameObject	target	= null;
		// Polls every 0.1 s under the UI camera until the object exists. There is no timeout, so
		// input stays blocked until it appears.
		while (true)
		{
			target	= UnityHelper.FindChild(UICamera.mainCamera.gameObject, targetName);
			if (target != null)
			{
				break;
			}
			yield return new WaitForSeconds(0.1f);
		}

		if (targetName == "ShowBattleMode" && SceneLoader.Instance.CurrentSceneType == SceneType.Camp)
		{
			MainScene.Instance.battleModeSelectWindow.Close();
		}
		
		// Removes only the first earlier OnTouch_UIGuide hook, then adds a fresh one pointing at
		// this object. This way repeated guides on the same target do not stack hooks.
		UIButtonMessage[]	buttonMsgs	= target.GetComponentsInChildren<UIButtonMessage>(); 
		foreach (UIButtonMessage msg in buttonMsgs)
		{
			if (msg.functionName == "OnTouch_UIGuide")
			{
				msg.enabled	= false;
				GameObject.Destroy(msg);
				break;
			}
		}
		UIButtonMessage	buttonMsg	= target.AddComponent<UIButtonMessage>();
		buttonMsg.functionName	= "OnTouch_UIGuide";
		buttonMsg.target		= gameObject;

		UIGuide.Attach(target, independent, new Vector3(offsetX, offsetY, 0), (UIGuide.GuideType)guideType);
		// Touch stays locked to the target until OnTouch_UIGuide or the next OnStartStep unlocks
		// it.
		UITouch.ExclusiveLock(target);

		UIBlocker.Unblock();
	}

	/// <summary>
	/// Called by name through the UIButtonMessage added in GuideTouch. ProcessEvent lowercases the
	/// reported object name before comparing it.
	/// </summary>
	void	OnTouch_UIGuide(GameObject obj)
	{
		UIGuide	guide	= obj.GetComponent<UIGuide>();
		if (guide != null)
		{
			guide.Destroy();
		}
		UITouch.ExclusiveUnlock();
		ProcessEvent(GameEventRequireEventType.Touch, obj.name);
	}

	/// <summary>
	/// var is "battleType[,guideType[,isBarricadeType]]". The enum name is parsed ignoring case,
	/// and Enum.Parse throws on an unknown name.
	/// </summary>
	void	GuideFormationIcon(string var)
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("current scene must tactics", this);
			return;
		}

		string[]	args		= var.Split(',');
		MonsterBattleType	battleType	= (MonsterBattleType)Enum.Parse(typeof(MonsterBattleType), args[0], true);
		int			guideType	= 0;
		if (args.Length > 1)
		{
			guideType	= Convert.ToInt32(args[1]);
		}
		int			isBarricadeType	= 0;
		if (args.Length > 2)
		{
			isBarricadeType	= Convert.ToInt32(args[2]);
		}
		FormationGridIcon	target	= TacticsScene.Instance.formationGrid.FindIconByBattleType(battleType, isBarricadeType);
		if (target == null)
		{
			Logger.Log("couldn't find icon", this);
			return;
		}

		TacticsScene.Instance.personalTacticsLeft.Close();
		TacticsScene.Instance.personalTacticsRight.Close();
		TacticsScene.Instance.formationGrid.HidePresetPanel();
		TacticsScene.Instance.CloseChangeInfoWindow();

		UITouch.ExclusiveLock(target.gameObject);
		UIGuide.Attach(target.gameObject, false, Vector3.zero, (UIGuide.GuideType)guideType);
	}

	void	HighlightFormationPos(string var)
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("current scene must tactics", this);
			return;
		}

		string[]	args	= var.Split(',');
		// Requires exactly "row,column". Anything else only logs.
		if (args.Length != 2)
		{
			Logger.Log("invalid var:" + var, this);
			return;
		}

		int	row		= Convert.ToInt32(args[0]);
		int	column	= Convert.ToInt32(args[1]);
		Cell	cell	= TacticsScene.Instance.formationGrid.CombatantList.FindCell(row, column);
		if (cell != null)
		{
			UIGuide.Attach(cell.Anchor, true, Vector3.zero, UIGuide.GuideType.Touch);
		}
	}

	void	StartEventBattle(string var)
	{
		GameEventBattleSceneParam param =  SceneParam.NewInstance<GameEventBattleSceneParam>();
		// The whole var is used as the preset name.
		param.PresetName = var;

		GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param);

		UIBlocker.Block();
	}

	void	MoveScene(string var)
	{
		// Closes any open dialog before the scene changes.
		DialogWidget.Close();
		
		string[]	args	= var.Split(',');
		SceneType	sceneType	= (SceneType)Enum.Parse(typeof(SceneType), args[0], true);
		if (sceneType == SceneType.Achievement)
		{
			AchievementSceneParam	param	= SceneParam.Instance<AchievementSceneParam>();
			param.category	= AchievementCategoryType.WaitForComplete;
			SceneLoader.Instance.Load(sceneType, null);
		}
		else if (sceneType == SceneType.Tactics && SceneLoader.Instance.CurrentSceneType == SceneType.Battle)
		{
			BattlePlayer.Instance.EditTactics();
		}
		else if(sceneType == SceneType.TrainingCenter)
		{
			TrainingCenterSceneParams	param	= SceneParam.Instance<TrainingCenterSceneParams>();
			param.MenuType	= TrainingCenterMenuType.OldStrengthen;
			// An optional second argument overrides the OldStrengthen default. Unlike the scene
			// name, it is parsed case-sensitively.
			if(args.Length >= 2)
			{
				param.MenuType	= (TrainingCenterMenuType)Enum.Parse(typeof(TrainingCenterMenuType), args[1]);
			}
			
			SceneLoader.Instance.Load(sceneType, null);
		}
		else
		{
			SceneLoader.Instance.Load(sceneType, null);
		}
	}

	void	ClosePersonalTactics()
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("ClosePersonalTactics() failed. current scene should be tactics.", this);
			return;
		}
		
		TacticsScene.Instance.personalTacticsLeft.Close();
		TacticsScene.Instance.personalTacticsRight.Close();
	}

	/// <summary>
	/// var is "role,row,column". Any icon in the target cell is first moved back to the member
	/// list. Then the first icon with that role is placed in the cell.
	/// </summary>
	void	MoveFormationIcon(string var)
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("MoveFormationIcon() failed. current scene should be tactics.", this);
			return;
		}

		string[]	args	= var.Split(',');

		MonsterRoleType	role	= (MonsterRoleType)Enum.Parse(typeof(MonsterRoleType), args[0], true);
		int			row			= Convert.ToInt32(args[1]);
		int			column		= Convert.ToInt32(args[2]);
		Cell		targetCell	= TacticsScene.Instance.formationGrid.CombatantList.FindCell(row, column);

		if (targetCell != null && targetCell.Icon != null)
		{
			TacticsScene.Instance.formationGrid.MoveToMemberList(targetCell.Icon);
		}

		FormationGridIcon	fromIcon	= TacticsScene.Instance.formationGrid.FindIconByRole(role, 0);
		if (fromIcon == null)
		{
			Logger.Log("couldn't find icon: " + role.ToString(), this);
			return;
		}
		TacticsScene.Instance.formationGrid.MoveToCombatantList(fromIcon, targetCell);
	}

	void	LockTacticsPositionMove()
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("LockTacticsPositionMove() failed. current scene should be tactics.", this);
			return;
		}

		TacticsScene.Instance.formationGrid.lockTacticsPositionMove	= true;
	}
	
	void	UnlockTacticsPositionMove()
	{
		if (SceneLoader.Instance.CurrentSceneType != SceneType.Tactics)
		{
			Logger.Log("UnlockTacticsPositionMove() failed. current scene should be tactics.", this);
			return;
		}
		
		TacticsScene.Instance.formationGrid.lockTacticsPositionMove	= false;
	}

	/// <summary>
	/// Finishes through the server completion path, optionally after a dialog whose result is
	/// ignored.
	/// </summary>
	void	Quit(string dialog)
	{
		if (dialog.Length > 0)
		{
			DialogWidget.Show().Begin(dialog, (DialogResult result) =>
			{
				StartStep(Info.StepList.Count);
			});
		}
		else
		{
			StartStep(Info.StepList.Count);
		}
	}

	/// <summary>
	/// Cancels the event in the local session before any dialog, then ends it without the server
	/// completion call.
	/// </summary>
	void	Cancel(string dialog)
	{
		Session.Instance.teamInfo.cancelGameEvent(Info.ID);
		if (dialog.Length > 0)
		{
			DialogWidget.Show().Begin(dialog, (DialogResult result) =>
			{
				GameEventManager.Instance.OnEndEvent();
			});
		}
		else
		{
			GameEventManager.Instance.OnEndEvent();
		}
	}

	void	CloseLevelSelect()
	{
		if (WorldMapScene.Instance != null)
		{
			WorldMapScene.Instance.CloseLevelSelect();
		}
	}

	void	ClearAllUIGuide()
	{
		UIGuide[]	allGuide	= GameObject.FindObjectsOfType<UIGuide>();
		foreach (UIGuide guide in allGuide)
		{
			guide.Destroy();
		}
	}

	/// <summary>
	/// Reads the parameter keys "Ask", "Yes", "No" and "AlreadyKnow". With no phone number stored,
	/// an "Ask" text asks first: Yes opens the window, and anything else runs callback(false),
	/// which shows the "No" text. With a number already stored, only the "AlreadyKnow" text is
	/// shown, if one is given.
	/// </summary>
	void	AskPhoneNumber(Dictionary<string, string> parameters)
	{
		PhoneNumberWindowCallback	callback	= new PhoneNumberWindowCallback((bool yes) =>
		{
			string	text	= string.Empty;
			parameters.TryGetValue(yes ? "Yes" : "No", out text);
			DialogWidget.Show().Begin(text, (DialogResult result) =>
			{
			});
		});

		if (string.IsNullOrEmpty(Session.Instance.teamInfo.phoneNumber))
		{
			string	text	= string.Empty;
			parameters.TryGetValue("Ask", out text);
			if (string.IsNullOrEmpty(text))
			{
				PhoneNumberWindow.Show(callback);
			}
			else
			{
				DialogWidget	dialogWidget = DialogWidget.Show();
				dialogWidget.Begin(text, (DialogResult result) =>
				{
					if (result == DialogResult.Yes)
					{
						PhoneNumberWindow.Show(callback);
					}
					else
					{
						callback(false);
					}
				});
			}
		}
		else
		{
			string	text	= string.Empty;
			parameters.TryGetValue("AlreadyKnow", out text);
			if (!string.IsNullOrEmpty(text))
			{
				DialogWidget	dialogWidget = DialogWidget.Show();
				dialogWidget.Begin(text, (DialogResult result) =>
				{
				});				
			}
		}
	}

	void	CompleteAchievement(string var)
	{
		// int.Parse throws if var is not an integer.
		int		achievementId	= int.Parse(var);
		// Looked up before the call, so the callback changes this same schema object.
		AchievementSchema	schema	= Session.Instance.teamInfo.findAchievement(achievementId);
		AchievementListWidget.DoCompleteAchievement(this, achievementId, true, () =>
		{
			schema.result	= -99;	// for force complete
		});
	}

	void	SetUpgradeTarget(string var)
	{
		MonsterInfo	monsterInfo	= null;
		// Only "$TeamLeader" is handled; any other value changes nothing.
		if (var == "$TeamLeader")
		{
			monsterInfo	= Session.Instance.teamInfo.getAvatar();
		}

		if (monsterInfo != null)
		{
			TrainingCenterSceneParams	param	= SceneParam.Instance<TrainingCenterSceneParams>();
			param.SelectMonster(SelectTrainingMonsterType.MainMonster, monsterInfo);
		}
	}

	void	AchivementGotcha(string var)
	{
		int	count	= -1;
		// TryParse writes 0 on failure, so an unparsable var passes 0, not the initial -1.
		int.TryParse(var, out count);
		GotchaScene.Instance.OnAchivementGotcha(count);
	}

	/// <summary>
	/// Undoes the pause from StartWakeUp by resuming in the speed mode still flagged, checking
	/// triple fast, then fast, then normal. It does nothing when the battle is not paused.
	/// </summary>
	void	EndMercWakeUp()
	{
		if (BattleScene.Instance.paused)
		{
			if (BattleScene.Instance.tribleFastMode)
			{
				BattlePlayer.Instance.GameMenu.SetTribleFast();
				BattleScene.Instance.ChangeToTribleFastMode();
			}
			else if (BattleScene.Instance.fastMode)
			{
				BattlePlayer.Instance.GameMenu.SetCheckedFast();
				BattleScene.Instance.ChangeToFastMode();
			}
			else
			{
				BattlePlayer.Instance.GameMenu.SetCheckedPlay();
				BattleScene.Instance.ChangeToNormalMode();
			}
		}
	}

	/// <summary>
	/// Entry point for outside game events. The call is ignored unless a step is waiting and type
	/// equals that step's RequireEvent. A value that does not match keeps the step waiting.
	/// </summary>
	public void	ProcessEvent(GameEventRequireEventType type, string val)
	{
		if (!_waitForEvent)
		{
			return;
		}
		val	= val.ToLower();

		GameEventStepInfo	info	= Info.GetStepInfo(_step);
		if (type != info.RequireEvent)
		{
			return;
		}
		Logger.Log(string.Format("ProcessEvent: {0} {1}, {2}", type.ToString(), val, info.RequireEventVar));
		switch (info.RequireEvent)
		{
		case GameEventRequireEventType.ChangeTacticsPosition:
			{
				// Unlocks touch even when the check below then rejects the value.
				UITouch.ExclusiveUnlock();
				string[]	args1	= val.Split(',');
				string[]	args2	= info.RequireEventVar.ToLower().Split(',');
				if (args1[0] != args2[0])
				{
					return;
				}
				// RequireEventVar is "name,row,column", and a position of -1,-1 accepts any cell.
				// Example: a required "x,2,3" with a val of "x,1,3" returns to the previous step
				// so it plays again.
				if (Convert.ToInt32(args2[1]) != -1 || Convert.ToInt32(args2[2]) != -1)
				{
					if (args2[1] != args1[1] || args2[2] != args1[2])
					{
						StartStep(_step - 1);
						return;
					}
				}
				break;
			}

		case GameEventRequireEventType.EnterScene:
		case GameEventRequireEventType.StartWave:
		case GameEventRequireEventType.ChangeTacticsAggressive:
		case GameEventRequireEventType.ChangeTacticsAttackPriority:
		case GameEventRequireEventType.CompleteAchievement:
		case GameEventRequireEventType.CompleteDailyQuest:
			{
				if (val != info.RequireEventVar.ToLower())
				{
					return;
				}
				break;
			}
		// Any victory or defeat continues the event, whatever val is.
		case GameEventRequireEventType.VictoryBattle:	break;
		case GameEventRequireEventType.DefeatBattle:	break;

		case GameEventRequireEventType.ApplictionPause:
			if (val != info.RequireEventVar.ToLower())
			{
				return;
			}
			break;

		case GameEventRequireEventType.ShowMessageWindow:
			break;

		// Pauses the battle before continuing; the EndMercWakeUp action resumes it.
		case GameEventRequireEventType.MercWakeUp:
			StartWakeUp();
			break;
		}
		// Cleared before the step starts so that repeated reports of the same event are ignored.
		_waitForEvent = false;
		OnStartStep();
	}

	void	StartWakeUp()
	{
		if (ChatWindow.Instance != null)
		{
			ChatWindow.Instance.Hide();
		}
		BattlePlayer.Instance.GameMenu.SetCheckedPause();
		BattleScene.Instance.Pause();
	}
}
