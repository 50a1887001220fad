/*
 * Common contract for training result widgets: expose the monster, show, and clean up.
 */
using UnityEngine;

public abstract class MonsterTrainingResultWidgetBase : MonoBehaviour
{
	public abstract Core.MonsterInfo MonsterInfo { get; }

	public abstract void Show();

	public abstract void Cleanup();
}
