using UnityEngine;

/// <summary>
/// Binds one chart axis to its label and monster property.
/// </summary>
public class MonsterStatGraphValue : MonoBehaviour 
{
	public int Index;
	public UILabel Label;
	public string PropertyName;
}
