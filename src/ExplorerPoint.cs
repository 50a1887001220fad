using UnityEngine;
using Core;

/**
 * @brief 세계관 모드의 맵의 각 점
 */
public class ExplorerPoint : MonoBehaviour
{
	/// <summary>
	/// ExplorerMapNode 객체의 id
	/// </summary>
	public int nodeId;

	/// <summary>
	/// 선택이 불가능할 떄 보여줄 Lock 이미지
	/// </summary>
	public GameObject locked;

	/// <summary>
	/// 노드의 상태에 따라 적절한 이미지를 보여줌
	/// </summary>
	public EnumTable stateObjects = new EnumTable(typeof(ExplorerModeMapNodeSchema.State));

	/// <summary>
	/// Shows the lock image and exactly one state object: the one whose key equals the node's
	/// current state.
	/// </summary>
	public void Invalidate()
	{
		ExplorerModeSchema explorerMode = Session.Instance.teamInfo.explorerMode;
		var node = explorerMode.getNode(nodeId);
		locked.SetActive(explorerMode.isLocked(node.nodeId));
		foreach (var elem in stateObjects.GetElems())
		{
			var isActive = elem.key == node.state;
			elem.val.SetActive(isActive);
		}
	}
}
