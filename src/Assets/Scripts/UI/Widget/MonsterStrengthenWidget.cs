/*
 * Training-center panel that strengthens the main selected monster by using up one inventory item.
 * The monster comes from TrainingCenterSceneParams on enable or Invalidate, and the item comes
 * from OnItemSelected. After each change, InvalidateState picks one of three state panels and the
 * action or no-action button. DoStrengthen records the level, battle power and six stats, then
 * sends the request. On success it updates the cached team inventory, applies any reward, and
 * plays either level-up feedback with stat deltas or only the exp bar, with input blocked until
 * the exp animation finishes.
 */
using System;
using UnityEngine;
using Core;
using static Core.Reward;
using LitJson;

public class MonsterStrengthenWidget : TrainingCenterMenuContextBase {
	public MonsterOverviewWidget 	MonsterInfo;

	public GameObject StateOk;
	public GameObject StateMaxLevel;
	public GameObject StateNoItem;

	public ItemListWidget 			ItemListWidget;

	public UILabel					LabelExpAmount;

	public GameObject 				ButtonAction;
	public GameObject 				ButtonNoAction;

	private MonsterInfo				_monsterInfo;
	private ItemWidget 				_selectedItemWidget;

	/// <summary>
	/// Each access searches the scene with FindObjectOfType and gives null when no such widget
	/// exists, so callers that use it often should keep the result.
	/// </summary>
	public static MonsterStrengthenWidget Instance {
		get {
			return FindObjectOfType(typeof(MonsterStrengthenWidget)) as MonsterStrengthenWidget;
		}
	}

	/// <summary>
	/// Resets to the OK panel first, then lets Invalidate work out the real state.
	/// </summary>
	private void OnEnable() {
        StateOk.SetActive(true);
        StateMaxLevel.SetActive(false);
        StateNoItem.SetActive(false);
		
		// The item list is refreshed before Invalidate, so InvalidateState reads a current
		// ItemCount.
		ItemListWidget.Invalidate();
		
		Invalidate();
	}
	
	public override void Invalidate() {
		var sceneParam = SceneParam.Instance<TrainingCenterSceneParams>();
        
        var selectedMonster = sceneParam.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		OnSelectMonster(selectedMonster);
	}
	
	/// <summary>
	/// Checks run in this order: no monster, then max level, then no items, then OK. A missing
	/// monster shows the same NoItem panel as an empty inventory. Max level wins over an empty
	/// inventory, so a level 30 monster with maxLevel 30 shows the max-level panel even with items.
	/// </summary>
	private void InvalidateState() {
		if (_monsterInfo == null) {
			StateOk.SetActive(false);
			StateMaxLevel.SetActive(false);
			StateNoItem.SetActive(true);
			
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
		}
		else if (_monsterInfo.level >= _monsterInfo.maxLevel) {
			StateOk.SetActive(false);
			StateMaxLevel.SetActive(true);
			StateNoItem.SetActive(false);
			
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
		}
		else if (ItemListWidget.ItemCount <= 0) {
			StateOk.SetActive(false);
			StateMaxLevel.SetActive(false);
			StateNoItem.SetActive(true);
			
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
		}
		else {
			StateOk.SetActive(true);
			StateMaxLevel.SetActive(false);
			StateNoItem.SetActive(false);
			
			ButtonAction.SetActive(true);
			ButtonNoAction.SetActive(false);
		}
		
		// The exp text changes only while an item is selected. Otherwise the label keeps whatever
		// it showed last.
		if (_selectedItemWidget != null) {
			// For an item whose table entry has expAmount 12000, the label reads "EXP +12,000",
			// with the digit grouping taken from the current culture through the N0 format.
			var info = BalanceManager.getItemTable().findItem(_selectedItemWidget.ItemType);
			
			LabelExpAmount.text = "EXP +" + info.expAmount.ToString("N0");
		}
	}
	
	/// <summary>
	/// Writes the choice back to the shared scene parameters, so other training menus see the same
	/// main monster. A null monster clears the selection there.
	/// </summary>
	private void OnSelectMonster(MonsterInfo info) {
		_monsterInfo = info;
		
		var setting = SceneParam.Instance<TrainingCenterSceneParams>();
		if (_monsterInfo != null) {
			setting.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
		}
		else {
			setting.UnselectMonster(SelectTrainingMonsterType.MainMonster);
		}
		
		MonsterInfo.Set(_monsterInfo);

		InvalidateState();
	}
	
	public void OnItemSelected(ItemWidget itemWidget) {
		_selectedItemWidget = itemWidget;
		
		InvalidateState();
	}
	
	private void OnStrengthenPressed() {
		DoStrengthen();
	}

	/// <summary>
	/// The old values are captured before the request because the OK handler reads the same
	/// properties from _monsterInfo again and subtracts them to get the deltas it shows.
	/// </summary>
	private void DoStrengthen() {
		if (_selectedItemWidget == null) {
			return;
		}

		int oldLevel					= this._monsterInfo.level;
		int oldBattlePower				= this._monsterInfo.getBattlePower();
		int oldBattleValue				= (int)MonsterDescTool.GetProperty(this._monsterInfo, "power");
		int oldMaxHpValue				= (int)MonsterDescTool.GetProperty(this._monsterInfo, "maxhp");
		int oldDefenseValue				= (int)MonsterDescTool.GetProperty(this._monsterInfo, "defense");
		int oldIntelligenceValue		= (int)MonsterDescTool.GetProperty(this._monsterInfo, "intelligence");
		int oldAgilityValue				= (int)MonsterDescTool.GetProperty(this._monsterInfo, "agility");
		int oldPerceptionValue			= (int)MonsterDescTool.GetProperty(this._monsterInfo, "perception");
		
		string itemUid = this._selectedItemWidget.ItemUid;

		GameClient.Instance.StrengthenMonster(this._monsterInfo._id, itemUid, delegate(ResponseType responseType, LitJson.JsonData response) {
            if (responseType == ResponseType.OK)
            {
				// removedItem carries the stack's remaining count. At 0 the item is dropped from
				// the team inventory and the whole list is rebuilt. Otherwise the cached entry's
				// count is overwritten and only the selected widget's amount is redrawn.
				Core.ItemSchema itemSchema = Serialize.deserializeFromJson<Core.ItemSchema>(response["removedItem"]);
				if (itemSchema.numItems == 0)
				{
					Session.Instance.teamInfo.removeItem(itemSchema.itemUid);
					ItemListWidget.Invalidate();
				}
				else
				{
					Core.ItemSchema itemSchema2 = Session.Instance.teamInfo.findItem(itemSchema.itemUid);
					itemSchema2.numItems = itemSchema.numItems;
					this._selectedItemWidget.InvalidateAmount();
				}
				// Run right away, so an inventory that just emptied switches to the NoItem panel
				// before the animations start.
				this.InvalidateState();

				int newLevel = (int)response["newLevel"];
				int newExp = (int)response["newExp"];
				int expInc = (int)response["incExp"];
                // rewardInfo is optional. When present, it is turned back into JSON text and
                // deserialized before the reward is applied to the session.
                RewardInfo reward = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
                if (reward != null)
                {
                    Session.Instance.applyBattleReward(reward);
                }
				
				// Compares the level captured before the request with the server's newLevel. For
				// example, 12 to 14 counts as leveled and passes a level gain of 2 to
				// ShowIncLevel.
				bool leveled = (oldLevel < newLevel);
				
				if (leveled) {
					int newBattlePower	= this._monsterInfo.getBattlePower();
					int incBattlePower	= newBattlePower - oldBattlePower;
					
					int newBattleValue		= (int)MonsterDescTool.GetProperty(this._monsterInfo, "power");
					int newMaxHpValue		= (int)MonsterDescTool.GetProperty(this._monsterInfo, "maxhp");
					int newDefenseValue		= (int)MonsterDescTool.GetProperty(this._monsterInfo, "defense");
					int newIntelligenceValue	= (int)MonsterDescTool.GetProperty(this._monsterInfo, "intelligence");
					int newAgilityValue		= (int)MonsterDescTool.GetProperty(this._monsterInfo, "agility");
					int newPerceptionValue	= (int)MonsterDescTool.GetProperty(this._monsterInfo, "perception");

                    // Input stays blocked from here until StartIncExp invokes its second callback,
                    // which unblocks. The first callback carries the level-up sound, music duck
                    // and stat popup.
                    UIBlocker.Block();
                    
                    MonsterInfo.MonsterInfoWidget.StartIncExp(expInc, delegate {
						UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
                        SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));
						
						TrainingCenterScene.Instance.IncMaxLevelWidget.ShowIncLevel(_monsterInfo, 
						                                                            newLevel - oldLevel, 
						                                                            oldBattlePower, 
						                                                            incBattlePower, 
						                                                            newBattleValue - oldBattleValue, 
						                                                            newMaxHpValue - oldMaxHpValue, 
						                                                            newDefenseValue - oldDefenseValue, 
						                                                            newIntelligenceValue - oldIntelligenceValue, 
						                                                            newAgilityValue - oldAgilityValue, 
						                                                            newPerceptionValue - oldPerceptionValue);
						
						// State is refreshed again after the level-up, so a monster that has now
						// reached maxLevel shows the max-level panel.
						this.InvalidateState();

						// Passes the strengthened monster's id so the team battle power can be
						// checked and uploaded after its stats changed.
						TeamBattlePowerUploader.CheckAndUpload(this._monsterInfo._id);

                  	}, delegate() {
                        UIBlocker.Unblock();
       				});
				}
				else {
					// With no level gained, only the Remodel sound and the exp bar animation play.
					// The same block and unblock pairing is used, with an empty first callback.
					UISoundPack.Instance.PlaySound(UISoundType.Remodel);
					
					UIBlocker.Block();
					MonsterInfo.MonsterInfoWidget.StartIncExp(expInc, delegate {
                  	}, delegate() {
						UIBlocker.Unblock();
       				});
				}
				
				return true;
            }
			
			// The handler returns true only for an OK response and false for any other response
			// type.
			return false;
		});
	}
}
