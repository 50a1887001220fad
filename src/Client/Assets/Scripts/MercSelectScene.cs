/*
 * Scene for picking mercenary monsters: after loading it initializes its list widget, and
 * MercSelectSceneParam carries the main monster, the selection purpose (Promotion unless set) and
 * the chosen monsters.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
public class MercSelectScene : UnifiedSceneBase
{
	public MercSelectListWidget listWidget;
	public override SceneType SceneType { get { return SceneType.MercSelect; } }
	/// <summary>
	/// Searches the loaded scene with FindObjectOfType on every access and gives null when no such
	/// object exists.
	/// </summary>
	public static MercSelectScene Instance { get { return FindObjectOfType(typeof(MercSelectScene)) as MercSelectScene; } }
	
	// UnifiedSceneBase
	protected override void OnPreLoad()
	{
	}
	
	protected override void OnPostLoad()
	{
		listWidget.Init();
	}
	
	protected override void OnClose()
	{
	}
}

public class MercSelectSceneParam : SceneParam
{
	public enum SelectType {Strengthen , Evolution , Transcend , Promotion , OldStrengthen };
	public MonsterInfo mainMonster = null;
	public SelectType selectType = SelectType.Promotion;
	public List<MonsterInfo> selection= new List<MonsterInfo>();
}
