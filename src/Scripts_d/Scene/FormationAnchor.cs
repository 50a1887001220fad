using UnityEngine;

using Core;

/// <summary>
/// 배치창에 표시될 종속 기물들의 표시 위치 목록
/// </summary>
public class FormationAnchor : MonoBehaviour {
	
	/// <summary>
	/// Draws a small red sphere in the editor, then restores the gizmo color for other gizmos.
	/// </summary>
	void OnDrawGizmos()
	{
		Color defaultColor = Gizmos.color;
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, 0.03f);
		Gizmos.color = defaultColor;
	}
	
}
