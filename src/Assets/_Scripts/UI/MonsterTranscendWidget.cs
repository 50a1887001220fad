/*
 * Shows the cost and result of transcending the selected training-center monster, which raises its
 * level cap, and sends that request. On enable it reads the main monster from the shared scene
 * params and looks up cost info by the monster's current cap. The widget can act only when cost
 * info exists and the grade meets the balance requirement. Transcend asks for confirmation, and
 * DoTranscend applies the server's new gold, crystal, item counts and cap to local data, redraws
 * the widget and plays the IncMaxLevelWidget cap-raise sequence.
 */
using UnityEngine;
using Core;
using LitJson;

public class MonsterTranscendWidget : TrainingCenterMenuContextBase 
{
	public MonsterInfoWidget MonsterInfo;
	public UILabel LabelCurMaxLv;
	public UILabel LabelNextMaxLv;
	public UILabel LabelIncMaxLv;
	public UILabel LabelCostGold;
    public UILabel LabelCostCrystal;
	public UIGrid GridCostItems;
	public GameObject CostItemPrefab;
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;
	public GameObject StateNoReq;
	public GameObject StateCantDo;
	public GameObject StateCanDo;
	public MonsterTranscendReqInfoWidget ReqInfo;

    private MonsterInfo _monsterInfo;

    /// <summary>
    /// Searches the scene on every read, the same way as the strengthen widget.
    /// </summary>
    public static MonsterTranscendWidget Instance
    {
        get { return FindObjectOfType(typeof(MonsterTranscendWidget)) as MonsterTranscendWidget; }
    }

    void OnEnable()
    {
        Invalidate();
    }

    public override void Invalidate()
    {
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        OnSelectMonster(param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster));
    }

	void OnSelectMonster (MonsterInfo info)
	{
        _monsterInfo = info;
        MonsterInfo.Set(_monsterInfo, false);

		if ( _monsterInfo != null )
		{
			// Cost info is keyed by the current max level, so after each transcend the next lookup
			// uses the raised cap.
			MonsterTranscendCostInfo costInfo = Core.BalanceManager.getMonsterParameter ().getTranscendCostInfo ( _monsterInfo.maxLevel );
			if (costInfo != null && info.grade >= Core.BalanceManager.getMonsterParameter().transcendInfo.reqGrade) {
				LabelCurMaxLv.text = _monsterInfo.maxLevel.ToString ();
				LabelNextMaxLv.text = costInfo.maxLevel.ToString ();
				// Shows how much the cap rises; for example, 60 to 70 passes 10 into the localized
				// format.
				LabelIncMaxLv.text = string.Format (Localizer.LT("code.monstertranscendwidget.cs.1"), costInfo.maxLevel - _monsterInfo.maxLevel);
				LabelIncMaxLv.gameObject.SetActive (true);
				// Costs are shown negated, so a cost of 5000 reads "-5000".
				LabelCostGold.text = (-costInfo.costGold).ToString ();
                LabelCostCrystal.text = (-costInfo.costCrystal).ToString();

				// The grid is cleared before it is rebuilt, so switching monsters does not pile up
				// old cost items; each tuple supplies the item type in x and the amount in y.
				UnityHelper.DestroyAllChilds (GridCostItems.gameObject);
				foreach (Tuple2 costItem in costInfo.costItems) {
					GameObject obj = Instantiate(CostItemPrefab) as GameObject;
					obj.transform.parent = GridCostItems.transform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = Vector3.one;
					
					ReqItemWidget widget = obj.GetComponent<ReqItemWidget>();
					widget.Set(costItem.x, costItem.y);
				}
				GridCostItems.repositionNow = true;
				
				ButtonAction.SetActive (true);
				ButtonNoAction.SetActive (false);
				
				StateNoReq.SetActive (false);
				StateCantDo.SetActive (false);
				StateCanDo.SetActive (true);
				
				ReqInfo.gameObject.SetActive (true);
				ReqInfo.Invalidate (info);
			} else {
				LabelCurMaxLv.text = _monsterInfo.maxLevel.ToString ();
				LabelNextMaxLv.text = _monsterInfo.maxLevel.ToString ();
				LabelIncMaxLv.gameObject.SetActive (false);
				
				ButtonAction.SetActive (false);
				ButtonNoAction.SetActive (true);
				
				// A missing cost entry shows the can't-do state, while a grade below the
				// requirement shows the no-requirement state.
				if (costInfo == null){
					StateNoReq.SetActive (false);
					StateCantDo.SetActive (true);
				}else if (info.grade < Core.BalanceManager.getMonsterParameter().transcendInfo.reqGrade ){
					StateNoReq.SetActive (true);
					StateCantDo.SetActive (false);
				}else{
					StateNoReq.SetActive (false);
					StateCantDo.SetActive (true);
				}
				
				StateCanDo.SetActive (false);
				
				ReqInfo.gameObject.SetActive (false);
				ReqInfo.Invalidate (info);
			}
		}
		else
		{
			
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
	
			StateNoReq.SetActive (false);
			StateCantDo.SetActive (true);
			StateCanDo.SetActive (false);
			
			ReqInfo.gameObject.SetActive (false);
			ReqInfo.Invalidate (info);
		}
	}
	
	/// <summary>
	/// DoTranscend runs only after the player confirms with OK.
	/// </summary>
	void Transcend()
	{

        MessageWindow.Show(Localizer.LT("code.mercselectlistwidget.cs.7"), (result) =>
        {
            if (result == MessageWindowResultType.OK)
            {
                DoTranscend();
            }
        });
        
	}
	void DoTranscend ()
	{

		// Uses the _monsterInfo chosen when the widget was last refreshed.
		GameClient.Instance.TranscendMonster ( _monsterInfo._id, (responseType, response ) => {
			if ( responseType == ResponseType.OK ) {
				int newGold = (int)response["newGold"];
				Session.Instance.teamInfo.gold = newGold;
                
                int newCrystal = (int)response["newCrystal"];
                Session.Instance.teamInfo.crystal = newCrystal;

                // 소모된 재료.
                JsonData removedItems = response["removedItems"];
                // Each entry carries an item's remaining count: zero removes the item from the
                // inventory, otherwise the local item's count is overwritten with it.
                for ( var i = 0; i < removedItems.Count; ++i)
                {
                    ItemSchema itemSchema = Serialize.deserializeFromJson<ItemSchema>(removedItems[i].ToJson());
                
                    if (itemSchema.numItems == 0)
                        Session.Instance.teamInfo.removeItem(itemSchema.itemUid);
                    else
                    {
				        ItemSchema removedItem = Session.Instance.teamInfo.findItem(itemSchema.itemUid);
                        removedItem.numItems = itemSchema.numItems;
                    }
                }


				// The old cap is read before it is overwritten so the pop-up can show the
				// difference.
				int oldMaxLevel = _monsterInfo.maxLevel;
				int newMaxLevel = (int)response["newMaxLevel"];
				_monsterInfo.maxLevel =  newMaxLevel;
                
                // Redrawing looks up the next cost tier from the new cap before the pop-up starts.
                Invalidate();

                UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
                SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));

                TrainingCenterScene.Instance.IncMaxLevelWidget.ShowIncMaxLevel(_monsterInfo, newMaxLevel - oldMaxLevel, null);

				return true;
			}
			return false;
		} );
	}
}
