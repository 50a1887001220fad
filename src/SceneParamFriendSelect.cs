/*
 * Friend selection parameter. It carries an Action object whose virtual Select receives the chosen
 * FriendSchema, and by default Select does nothing.
 */
using UnityEngine;

public class FriendSelectSceneParams : SceneParam
{
	public Action action;

	public class Action
	{
		public virtual void Select(FriendSchema friend)
		{
		}
	}
}
