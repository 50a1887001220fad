/*
 * Scene for monster combination: both lists are built during preload and stay inactive until
 * postload. Other widgets reach MaterialList through Instance, which searches the scene with
 * FindObjectOfType on each access.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterCombinationScene : UnifiedSceneBase
{
	public MonsterCombinationListWidget List;
	public MonsterCombineMaterialListWidget MaterialList;
	public override SceneType SceneType { get { return SceneType.MonsterCombination; } }
	public static MonsterCombinationScene Instance { get { return FindObjectOfType(typeof(MonsterCombinationScene)) as MonsterCombinationScene; } }
	
	protected override void OnPreLoad()
	{
		List.Show();
		List.gameObject.SetActive(false);
		MaterialList.Show();
		MaterialList.gameObject.SetActive(false);
	}
	
	protected override void OnPostLoad()
	{
		List.gameObject.SetActive(true);
		MaterialList.gameObject.SetActive(true);
	}
	
	protected override void OnClose()
	{
	}
}
