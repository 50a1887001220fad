/*
 * Tracks timed status effects on one Monster. StateManager keeps one MonsterState per effect plus
 * a bitmask of all active state bits, which checkState reads instead of scanning the list. Each
 * add or removal updates the mask, reports to the body's protocol and then notifies its brain.
 * update, called once per tick, expires states whose timer runs out. init must set the body before
 * any state is added.
 */
using System.Collections.Generic;

namespace Core
{
public class MonsterState
{
	public int		m_type;
	public Monster	m_body;	
	public Monster	m_invoker;
	/// <summary>
	/// -1 keeps the state until removed, a positive value counts down in update, and 0 never
	/// expires.
	/// </summary>
	public int		m_keepTick;

	public MonsterState(){}

	public void		init(int type, Monster body, Monster invoker, int keepTick)
	{
		m_type = type;
		m_body = body;
		m_invoker = invoker;
		m_keepTick = keepTick;
		
		start();
	}

	void		start()
	{
	}

	public void		end()
	{
	}

	/// <summary>
	/// Returns false on the update that brings the timer to zero. Example: keepTick 3 returns true,
	/// true, then false.
	/// </summary>
	public bool		update()
	{
		if(m_keepTick == -1) 
		{
			return true;
		}
		if(m_keepTick > 0)
		{
			m_keepTick--;
			if(m_keepTick <= 0)
			{
				return false;
			}
		}
		return true;
	}

	public int			getType() { return m_type; }
	public Monster		getInvoker(){ return m_invoker; }
}


public class StateManager
{
	public StateManager(){}

	private Monster 					m_body;
	private int 						m_stateFlag;
	private List<MonsterState>			m_states = new List<MonsterState>();

	public void		init(Monster body)
	{
		m_body = body;
	}

	public void		clearAll()
	{
		// Snapshot, because removeState changes m_states.
		MonsterState[] stateList = m_states.ToArray();
		for(int i=0; i<stateList.Length; i++)
		{
			removeState(stateList[i].getType());
		}
		m_states.Clear();
	}
	public bool		checkState(int type)
	{
		// True only when every bit of type is set.
		if((m_stateFlag & type) == type) return true;
		return false;
	}

	/// <summary>
	/// Rejects a state already present, and any state in the STUN, FAST or BLIND group while a bit
	/// of that same group is active.
	/// </summary>
	public bool		canAddState(int type)
	{
		if(checkState(type)) return false;

		// 다음의 경우(상호배타적 상태코드) 중첩할 수 없음.
		if(((int)type & (int)State.Flag._STUN_) > 0)
		{
			if((m_stateFlag & (int)State.Flag._STUN_)> 0) return false;
		}

		if(((int)type & (int)State.Flag.FAST) > 0)
		{
			if((m_stateFlag & (int)State.Flag.FAST)> 0) return false;
		}

		if(((int)type & (int)State.Flag.BLIND) > 0)
		{
			if((m_stateFlag & (int)State.Flag.BLIND)> 0) return false;
		}

		return true;
	}

	public bool 	addState(int eventId, int type, Monster invoker, int keepTick)
	{
		if(!canAddState(type)) return false;
		MonsterState state= new MonsterState();
		state.init(type, m_body, invoker, keepTick);
		m_states.Add(state);

		m_stateFlag |= (int)type;

		m_body.getProtocol().onMonsterStateAdd(eventId, m_body, (int)type, keepTick, invoker);

		m_body.getBrain().onStateAdded(type, invoker);
		
		return true;
	}
	/// <summary>
	/// Removes the first state whose type matches exactly; the checkState guard ensures the bits
	/// are set before the XOR clears them. The break follows at once because the list changed
	/// inside foreach.
	/// </summary>
	public void		removeState(int type)
	{
		if(! checkState(type)) return;
		foreach(MonsterState state in m_states)
		{
			if(state.getType() == type)
			{
				state.end();
				m_stateFlag ^= (int)type;
				
				m_body.getProtocol().onMonsterStateRemove(m_body, type);
				
				m_body.getBrain().onStateRemoved(type);
				
				m_states.Remove(state);				
				break;
			}			
		}
	}

	//* 회피를 제외한 모든 상태이상 제거
	public void		removeAllAbnormalState()
	{
		MonsterState[] stateList = m_states.ToArray();
		foreach(MonsterState state in stateList)
		{
			if((state.getType() & ((int)State.Flag._STUN_ | (int)State.Flag.FAST | (int)State.Flag.BLIND)) > 0)
			{
				state.end();
				m_stateFlag ^= (int)state.getType();
				
				m_body.getProtocol().onMonsterStateRemove(m_body, state.getType());
				
				m_body.getBrain().onStateRemoved(state.getType());
				
				m_states.Remove(state);				
			}
		}
	}

	public MonsterState		getState(int type)
	{
		if((m_stateFlag & type) == 0) return null;
		foreach(MonsterState state in m_states)
		{
			if(state.getType() == type)
			{
				return state;
			}
		}
		return null;
	}

	public Monster			getStateInvoker(int type)
	{
		if((m_stateFlag & type) == 0) return null;
		foreach(MonsterState state in m_states)
		{
			if(state.getType() == type)
			{
				return state.getInvoker();
			}
		}
		return null;
	}

	public void		update()
	{
		// Snapshot, because expired states are removed from m_states within the loop.
		MonsterState[] stateList = m_states.ToArray();
		foreach(MonsterState state in stateList)
		{
			if(! state.update())
			{
				m_stateFlag ^= (int)state.getType();
				state.end();				
				m_body.getProtocol().onMonsterStateRemove(m_body, state.getType());
				m_body.getBrain().onStateRemoved(state.getType());
				m_states.Remove(state);				
			}
		}
	}
	
}

}
