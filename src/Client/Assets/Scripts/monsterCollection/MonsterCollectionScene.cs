/*
 * Scene for the monster collection: its list is shown during preload but kept inactive until
 * postload, and closing cleans up the detail stat graph and the model viewer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterCollectionScene : UnifiedSceneBase
{
	public MonsterCollectionListWidget List;

	public override SceneType SceneType { get { return SceneType.MonsterCollection; } }
	public static MonsterCollectionScene Instance { get { return FindObjectOfType(typeof(MonsterCollectionScene)) as MonsterCollectionScene; } }
	
	protected override void OnPreLoad()
	{
		List.Show();
		List.gameObject.SetActive(false);
	}
	
	protected override void OnPostLoad()
	{
		List.gameObject.SetActive(true);
	}
	
	protected override void OnClose()
	{
		List.MonsterDetailInfo.statGraph.Cleanup();
		List.MonsterInfo.modelViewer.Cleanup();
	}
}
