using System;

public class State
{
	public Action onEnter;
	public Action onLeave;
	
	public State(Action onEnter = null, Action onLeave = null)
	{
		this.onEnter = onEnter;
		this.onLeave = onLeave;
	}
}

public class StateManager 
{
	State curState;
	
	public Action preTransite;
	public Action postTransite;

	/// <summary>
	/// Order: preTransite, old onLeave, new onEnter, curState update, postTransite. During onEnter,
	/// curState still holds the old state.
	/// </summary>
	public void transite(State state)
	{
		// 상태 변화 전에 할 일들
		if (preTransite != null)
		{
			preTransite();
		}

		// 현재 상태를 빠져나감
		if (curState != null && curState.onLeave != null)
		{
			curState.onLeave();
		}
		
		// 새 상태로 진입
		if (state != null && state.onEnter != null)
		{
			state.onEnter();
		}
		curState = state;

		// 상태 변화 후에 할 일들
		if (postTransite != null)
		{
			postTransite();
		}
	}
}
