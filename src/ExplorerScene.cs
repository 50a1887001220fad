/*
 * Draws the map of one explorer-mode area as a tree of points joined by dotted lines. The map
 * comes from the session's team data. If the session has none, a generated test map of five areas
 * is stored there before the scene loads. Invalidate rebuilds every point from the node list each
 * time the area, turn or reset state changes. Server callbacks for next turn and reset write their
 * results into the session before calling Invalidate again. Selecting a battle-ready node opens
 * the battle widget, and the next-turn button stays hidden until that widget closes.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using LitJson;

/**
 * @brief 세계관 모드 씬 클래스
 */
public class ExplorerScene : UnifiedSceneBase
{
	#region public static methods
	public static ExplorerModeSchema createTestExplorerModeData()
	{
		ExplorerModeSchema explorerMode = new ExplorerModeSchema()
		{
			personal = new List<ExplorerModePersonalSchema>(),
			nodes = new List<ExplorerModeMapNodeSchema>(),
			resetCount = 1,
			battleCount = 5,
			turnCount = 1
		};
		ExplorerModeMapNodeSchema parentNode = null;
		int areaCount = 5;
		for (int area = 0; area < areaCount; area++)
		{
			// Unity's integer Random.Range excludes its upper bound, so each area gets 6 to 8
			// nodes. The previous area's last node is passed in as the parent, which chains the
			// areas together.
			var mapData = ExplorerMapCreator.Create(area, parentNode, UnityEngine.Random.Range(6, 9));
			foreach (var node in mapData)
			{
				ExplorerModeMapNodeSchema.State state;
				// The checks run in order, so the start node is never marked Boss or Treasure. A
				// node with one link becomes Treasure; for example, a node whose linked list holds
				// only one id is classed that way.
				if (node.nodeId == 0)
					state = ExplorerModeMapNodeSchema.State.Start;
				else if (mapData.Last() == node)
					state = ExplorerModeMapNodeSchema.State.Boss;
				else if (node.linked.Count == 1)
					state = ExplorerModeMapNodeSchema.State.Treasure;
				else
					state = ExplorerModeMapNodeSchema.State.Normal;

				node.state = (int)state;
				node.mapType = (int)Core.ExplorerMapType.Normal;
				// The preset encodes the area in the tens digit; for example, area 3 gives 30 plus
				// the state value.
				node.presetId = area * 10 + (int)state;
			}
			explorerMode.nodes.AddRange(mapData);
			parentNode = mapData.Last();
		}

		return explorerMode;
	}
	#endregion

	#region singlton
	private static ExplorerScene _instance;
	public static ExplorerScene Instance
	{
		get
		{
			// The scene object is found lazily on first access and cached from then on.
			if (_instance == null)
				_instance = (ExplorerScene)FindObjectOfType(typeof(ExplorerScene));
			return _instance;
		}
	}

	#endregion

	public GameObject pointParent;
	public GameObject pointPrefab;
	public GameObject linePrefab;
	public GameObject nextTurnBtn;

	public UILabel turnLabel;
	public UILabel resetLabel;

	public ExplorerBattleWidget battleWidget;

	public float dotPerLine = 30;
	public float noDotDist = 40;

	public int area;

	public override SceneType SceneType
	{
		get { return global::SceneType.Explorer; }
	}

	public ExplorerModeSchema explorerMode
	{
		get { return Session.Instance.teamInfo.explorerMode; }
	}
	
	protected override void OnPreLoad()
	{
		// The test map is used only when the session holds no explorer data, so server data always
		// takes precedence.
		if (explorerMode == null)
		{
			var newExplorerMode = createTestExplorerModeData();
			Session.Instance.teamInfo.explorerMode = newExplorerMode;
		}
	}

	protected override void OnPostLoad()
	{
		Invalidate();
	}

	protected override void OnClose()
	{
	}

	private void Invalidate()
	{
		foreach (Transform child in pointParent.transform)
		{
			// Unity's Destroy is deferred to the end of the frame, so the old points still exist
			// while the new ones are created.
			GameObject.Destroy(child.gameObject);
		}

		// Reseeding with the area number makes the position jitter repeat on every redraw of the
		// same area, so points do not jump when the map is refreshed after a turn.
		UnityEngine.Random.seed = 1234 + area;

		float x = 160;
		float xGap = 150;
		float var = 40;

		List<ExplorerPoint> createdExplorerPoint = new List<ExplorerPoint>(); 
		List<ExplorerModeMapNodeSchema> nodeList = new List<ExplorerModeMapNodeSchema>();
			
		foreach (var node in explorerMode.nodes)
		{
			if (node.area != area)
				continue;

			// nodeList acts as a stack of ancestors along the current path. Nodes are popped until
			// the top one links to this node, which makes that top node its parent. If the stack
			// empties, the node is placed at the origin.
			while (nodeList.Count > 0 && !nodeList.Last().linked.Contains(node.nodeId))
				nodeList.RemoveLast();
			
			ExplorerPoint parentExplorerPoint = null;
			var parentNode = nodeList.Last();
			if (parentNode != null)
			{
				parentExplorerPoint = createdExplorerPoint.Find(p => p.nodeId == parentNode.nodeId);
			}

			var instantiated = Instantiate(pointPrefab) as GameObject;
			instantiated.transform.parent = pointParent.transform;
			instantiated.transform.localScale = Vector3.one;
			if (parentExplorerPoint == null)
			{
				instantiated.transform.localPosition = new Vector3(0, 0, 0);
			}
			else
			{
				Vector3 parentPos = parentExplorerPoint.transform.localPosition;
				// The index of this node among the parent's links sets its vertical slot. Indexes
				// 1, 2 and 3 shift to -0.5, 0.5 and 1.5, while index 0 stays at 0. For example,
				// index 2 gives y = 0.5 × 150 = 75, plus or minus 40.
				float xOffset = parentNode.linked.FindIndex(idx => idx == node.nodeId);
				if (xOffset > 0)
					xOffset -= 1.5f;
				// Each child lies 120 to 200 units to the right of its parent, because the 160
				// base gets a random ±40 added.
				float localX = x + UnityEngine.Random.Range(-var, var);
				float localY = xOffset * xGap + UnityEngine.Random.Range(-var, var);
				Vector3 offset = new Vector3(localX, localY, 0);
				instantiated.transform.localPosition = parentPos + offset;

				createLine(pointParent.transform, parentPos, parentPos + offset);
			}

			ExplorerPoint newExplorerPoint = instantiated.GetComponent<ExplorerPoint>();
			newExplorerPoint.nodeId = node.nodeId;
			newExplorerPoint.Invalidate();

			createdExplorerPoint.Add(newExplorerPoint);

			UIUtil.BindButtonMessage(instantiated, OnNodeSelected);

			nodeList.Add(node);
		}

		// The label reads "current turn/max turns", with the maximum taken from the balance table.
		int maxTurnCount = BalanceManager.getStageTable().maxExplorerTurn;

		turnLabel.text = string.Format("{0}/{1}", explorerMode.turnCount.ToString(), maxTurnCount);
		resetLabel.text = explorerMode.resetCount.ToString();
	}
	
	private void createLine(Transform parent, Vector3 startPos, Vector3 endPos)
	{
		Vector3 deltaPos = endPos - startPos;
		float dist = deltaPos.magnitude;
		Vector3 dir = deltaPos / dist;
		// Dots start and stop noDotDist away from the ends so they do not overlap the point
		// images. For example, a distance of 200 with the defaults places dots at 40, 70, 100 and
		// 130.
		for (float l = noDotDist; l < dist - noDotDist; l += dotPerLine)
		{
			Vector3 dotPos = startPos + dir * l;
			var obj = Instantiate(linePrefab) as GameObject;
			obj.transform.parent = parent;
			obj.transform.localPosition = dotPos;
			obj.transform.localScale = Vector3.one;
		}
	}
	
	private void OnNodeSelected(GameObject nodePoint)
	{
		var explorerPoint = nodePoint.GetComponent<ExplorerPoint>();
		if (!explorerMode.canBattle(explorerPoint.nodeId))
			return;

		battleWidget.Show(explorerPoint.nodeId, OnBattleWidgetClosed);
		// Hiding the button stops the turn from advancing while a battle is being set up.
		// OnBattleWidgetClosed shows it again.
		nextTurnBtn.SetActive(false);
	}

	private void OnBattleWidgetClosed()
	{
		nextTurnBtn.SetActive(true);
	}

	private void OnNextTurn()
	{
		GameClient.Instance.NextExplorerTurn((ResponseType responseType, JsonData response) =>
		{
			if (responseType != ResponseType.OK)
				return false;
			var explorerMode = Session.Instance.teamInfo.explorerMode;
			// Only the counts and the nodes returned in the response are updated. Each node
			// replaces the stored node with the same id, and all other nodes are left unchanged.
			explorerMode.battleCount = (int)response["battleCount"];
			explorerMode.turnCount = (int)response["turnCount"];

			var nodes = Serialize.deserializeListFromJson<ExplorerModeMapNodeSchema>(response["nodes"]);
			foreach (var node in nodes)
			{
				explorerMode.setNode(node.nodeId, node);
			}

			Invalidate();

			return true;
		});
	}
	
	private void OnReset()
	{
		GameClient.Instance.ResetExplorerMode((ResponseType responseType, JsonData response) =>
		{
			if (responseType != ResponseType.OK)
				return false;
			// The response holds the whole explorer state as a JSON string, which is parsed into a
			// new object that replaces the session's state.
			var explorerModeData = (string)response["explorerMode"];
			var explorerMode = Serialize.deserializeFromJson<ExplorerModeSchema>(explorerModeData);
			Session.Instance.teamInfo.explorerMode = explorerMode;
			// After a reset the view returns to the first area before redrawing.
			area = 0;
			Invalidate();
			return true;
		});
	}
	
	private void OnEditTactics()
	{
		TacticsSceneParam tacticsSceneParam = SceneParam.Instance<TacticsSceneParam>();
		// The edit mode must be set on the shared parameter before loading, so the Tactics scene
		// opens in explorer mode.
		tacticsSceneParam.EditMode = TacticsEditModeType.Explorer;
		SceneLoader.Instance.Load(SceneType.Tactics, null);
	}

	private void OnMovePrevArea()
	{
		if (area == 0)
			return;

		area--;
		Invalidate();
	}

	private void OnMoveNextArea()
	{
		// Areas run from 0 to 4, which matches the five areas the test map generates.
		if (area >= 4)
			return;

		area++;
		Invalidate();
	}
}
