/*
 * Builds a row of monster widgets for one team, then stretches the list background, both mana
 * gauges and their markers to fit that row. After that, each frame drives the gauges from the
 * team's mana. Set must run before the first Update, because Update reads the team that Set
 * stores. Set clears the earlier widgets first, so calling it again with another team rebuilds the
 * row instead of appending to it. Exactly one of the two gauges is active at a time, chosen by
 * whether current mana has reached the awakening cost from the balance parameters.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using static Core.Sandbox;


public class NewTypeWidget : MonoBehaviour
{
	//プレハブ
	public GameObject monsterWidgetPrefab;
	public UIGrid Grid;
	public UISprite Sprite_ListBg;
    public UISlider Progressbar;
    public UISlider ProgressbarFull;
    public GameObject Max;
    public GameObject wakeUpTips;
    public GameObject wakeUpTips2;

	#region	変数
	//対象チーム
	private TeamProxy	team;
	
	//モンスターリスト
	private List<NewTypeMonsterWidget>	monsters = new List<NewTypeMonsterWidget>();
	
		#endregion
	
	
	#region	Unity標準関数

	public	void	Set(TeamProxy team)
	{
		// 既存のモンスターウィットをクリア
		Clear();
		
		this.team = team;

		// モンスターウィットを生成
		for(int i = 0; i < team.getMonsterNo(); i++)
		{
			//モンスター情報
			MonsterProxy monster = team.getMonster(i);
			
			GameObject		wightObj	= (GameObject)GameObject.Instantiate( monsterWidgetPrefab );
            wightObj.name = "WakeUp" + monster.info.raceType;
			wightObj.transform.parent	= Grid.transform;
			wightObj.transform.localPosition	= Vector3.zero;
			wightObj.transform.localScale		= Vector3.one;
			
			//swScriptを取得しチーム情報をセット
			NewTypeMonsterWidget widget = wightObj.GetComponent<NewTypeMonsterWidget>();
			// The second argument is true only for the monster that is the same object getLeader
			// returns.
			widget.Set(monster, team.getLeader() == monster);
			
			//リストに追加
			monsters.Add(widget);
		}
		
		//リポジション
		Grid.repositionNow = true;
		
		// The width is sized for at least six slots even with fewer monsters: three monsters still
		// give count 6, while eight give 8.
		float count = Mathf.Max(6, monsters.Count);          // リーダー含めて固定で6体描画

        // 背景のスプライト整形
        Vector3 scale = Sprite_ListBg.transform.localScale;
        // Worked example: cellWidth 100 at grid scale 1 with count 6 gives a background width of
        // 622, gauge children of 530, awakening markers at x ≈ 353.3 (two thirds of 530) and the
        // Max marker at 490.
        scale.x = Grid.cellWidth * Grid.transform.localScale.x * count + 22;
        Sprite_ListBg.transform.localScale = scale;

        // ゲージのスプライト整形
        for (int i = 0; i < Progressbar.transform.childCount;i++)
        {
            Transform child = Progressbar.transform.GetChild(i);
            // The child with this name keeps its own scale, as does wakeuptips2 in the full gauge
            // below; every other child is stretched.
            if (child.name == "wakeuptips")
            {
                // 頭文字で始まっているので、ここをスルー
                continue;
            }
            Vector3 scale2 = child.localScale;
            scale2.x = Grid.cellWidth * Grid.transform.localScale.x * count - 70;
            child.localScale = scale2;
        }
        // ゲージのスプライト整形
        for (int i = 0; i < ProgressbarFull.transform.childCount; i++)
        {
            Transform child = ProgressbarFull.transform.GetChild(i);
            if (child.name == "wakeuptips2")
            {
                // 頭文字で始まっているので、ここをスルー
                continue;
            }

            Vector3 scale2 = child.localScale;
            scale2.x = Grid.cellWidth * Grid.transform.localScale.x * count - 70;
            child.localScale = scale2;
        }

        //覚醒可能表示の位置を数値に合わせて変更
        var pos = wakeUpTips.transform.localPosition;     // どっちに合わせてもいいはず。
        pos.x = 2f * (Grid.cellWidth * Grid.transform.localScale.x * count - 70) / 3f;
        wakeUpTips.transform.localPosition = pos;
        // Both markers share one position, so they sit at the same spot whichever gauge is
        // showing.
        wakeUpTips2.transform.localPosition = pos;      //覚醒可能表示の2セット目

        //Max表示の位置を数値に合わせて変更
        var endPos = Max.transform.localPosition;
        endPos.x = Grid.cellWidth * Grid.transform.localScale.x * count - 110;
        Max.transform.localPosition = endPos;
    }
    void Start()
	{
	}

	void Update()
	{
        float wakeUpNeedMana = BalanceManager.getTeamParameter().manaToUseNewType;     // 覚醒に必要なマナ
		float currentMana = team.getMana();
		float maxMana = team.getMaxMana();
		
		// A maximum of zero yields 0 instead of dividing by zero; otherwise 30 of 120 mana, for
		// example, gives 0.25 on both sliders.
		float progress = maxMana == 0 ? 0 : currentMana / maxMana;
        // ゲージを操作して値を変更
        Progressbar.sliderValue = progress;
        ProgressbarFull.sliderValue = progress;

        // ゲージの状態によって表示を切り替え
        Progressbar.gameObject.SetActive(currentMana < wakeUpNeedMana);
        // The two conditions are complementary, so the full gauge takes over exactly when mana
        // reaches the awakening cost.
        ProgressbarFull.gameObject.SetActive(currentMana >= wakeUpNeedMana);
    }
	
		#endregion
	
	
	#region	private関数
	
	////////////////////////////////////////////
	//
	//	全てのモンスターウィジェットをクリア
	//
	////////////////////
	private	void	Clear()
	{
		foreach(NewTypeMonsterWidget widget in monsters)
		{
			// 非アクティブにしてから削除
			widget.gameObject.SetActive(false);
			// Widgets are destroyed immediately, so they are gone from the grid before Set adds
			// new ones and asks it to reposition.
			GameObject.DestroyImmediate( widget.gameObject );
		}
		
		monsters.Clear();
	}
	
	#endregion
}
