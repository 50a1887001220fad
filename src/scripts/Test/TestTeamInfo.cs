/*
 * Persistent singleton holding the two test teams, ATeam and BTeam, along with their generation
 * seeds, the selected tab, and the opponent stage and level across scene loads. The teams are read
 * from TestBattle1.game and TestBattle2.game only when the instance is created on demand.
 * startEditingTeamInfo hands one team to Session for the tactics scene, and endEditingTeamInfo
 * copies Session's team back into the same slot.
 */
using UnityEngine;
using System;
using Core;
using System.IO;

public class TestTeamInfo : MonoBehaviour {
	private static TestTeamInfo			_instance	= null;
	
	public int							m_level;
	
	public int							m_selectedTab = 0;
	
	public MonsterTeamScheme			mTeamSchemeA = new MonsterTeamScheme();
	public int							m_teamA_randSeed = 10;
	
	public MonsterTeamScheme			mTeamSchemeB = new MonsterTeamScheme();
	public bool							m_editignATeam = true;
	public int							m_teamB_randSeed = 10;
	
	public int							m_stage = 10;
	
	public static  TestTeamInfo Instance
	{
		get 
		{
    		if(_instance != null) 
    			return _instance;
			
			// A component already in the scene is used as is and skips Load.
			_instance = FindObjectOfType(typeof(TestTeamInfo)) as TestTeamInfo;
    		if(_instance != null) 
    			return _instance;
    		
    		GameObject go = new GameObject("TestTeamInfo");

    		_instance = go.AddComponent<TestTeamInfo>();

    		_instance.Load();
			
			return _instance;
		}
	}
	
	void Start () 
	{
	}
	
	void Awake()
	{	
		// Keeps the instance, and the teams it holds, alive through scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	private void Load()
	{
		// Both files are read before either scheme is replaced, so a failed read keeps both
		// current schemes; any exception is swallowed.
		try
		{
			string testBattle1 = File.ReadAllText("TestBattle1.game");
			
			string testBattle2 = File.ReadAllText("TestBattle2.game");
			
			mTeamSchemeA = MonsterTeamScheme.create(testBattle1);
			mTeamSchemeB = MonsterTeamScheme.create(testBattle2);
		}
		catch(Exception)
		{
		}
	}
	
	public void setSelectedTab(int tab)
	{
		m_selectedTab = tab;
	}
	
	public int getSelectedTab()
	{
		return m_selectedTab;
	}
	
	public int getStage()
	{
		return m_stage;
	}
	
	public int getLevel()
	{
		return m_level;
	}
	
	public void setStageLevel(int stage, int level)
	{
		m_stage = stage;
		m_level = level;
	}
	
	public MonsterTeamScheme getTeamInfo(string name)
	{
		// Unknown names return null, whereas the setters below treat any name other than ATeam as
		// BTeam.
		if(name == "ATeam")
		{
			return mTeamSchemeA;
		}
		else if(name == "BTeam")
		{
			return mTeamSchemeB;
		}
		return null;
	}
	
	public int getRandSeed(string name)
	{
		if(name == "ATeam")
		{
			return m_teamA_randSeed;
		}
		else if(name == "BTeam")
		{
			return m_teamB_randSeed;
		}
		return 0;
	}
	
	public void setTeamInfo(string name, MonsterTeamScheme scheme)
	{
		if(name == "ATeam")
		{
			mTeamSchemeA = scheme;
		}
		else
		{
			mTeamSchemeB = scheme;
		}
	}
	
	public void setRandSeed(string name, int randSeed)
	{
		if(name == "ATeam")
		{
			m_teamA_randSeed = randSeed;
		}
		else
		{
			m_teamB_randSeed = randSeed;
		}
	}
	
	public void startEditingTeamInfo(string name)
	{
		if(name == "ATeam")
		{
			m_editignATeam = true;
			// The session gets the same scheme object, so edits made there affect this team until
			// endEditingTeamInfo stores Session's current value back.
			Session.Instance.teamInfo = mTeamSchemeA;
		}
		else
		{
			m_editignATeam = false;
			Session.Instance.teamInfo = mTeamSchemeB;
		}
	}
	
	public void endEditingTeamInfo()
	{
		if(m_editignATeam)
		{
			mTeamSchemeA = Session.Instance.teamInfo;
		}
		else
		{
			mTeamSchemeB = Session.Instance.teamInfo;
		}
	}
}
