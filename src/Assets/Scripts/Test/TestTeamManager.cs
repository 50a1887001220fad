/*
 * Edits one test team from six text fields, one member per field, written as race, level,
 * strengthen, grade. Start fills the fields from the team that TestTeamInfo stores under this
 * GameObject's name and then runs onCheck. onCheck parses the fields, regenerates the monsters
 * from a seed, keeps tactics and gear where they still fit, and writes the result back to
 * TestTeamInfo. onFormation acts only after a successful check and opens the tactics scene on that
 * team.
 */
using UnityEngine;
using System;
using Core;
using System.Collections.Generic;

/// <summary>
/// Parsed fields for one member; grade -1 marks that no grade was given, and level stays 1 when
/// only a race is written.
/// </summary>
public class MemberCreateInfo
{
	public int raceType;
	public int level = 1;
	public int grade = -1;
	public int strengthenLv;
}

public class TestTeamManager : MonoBehaviour {
	public MyInput m_member1;
	public MyInput m_member2;
	public MyInput m_member3;
	public MyInput m_member4;
	public MyInput m_member5;
	public MyInput m_member6;
	public MyInput m_randSeed;
	
	public MyTextArea m_resultArea;
	
	public List<MyInput> m_memberList = new List<MyInput>();
	
	public bool			m_checkOk;
	
	/// <summary>
	/// Ordinal order on _id; onCheck builds ids as team digit, zero padding and slot index, so
	/// sorting restores slot order, e.g. "1…01" before "1…02".
	/// </summary>
	public int Comparison(MonsterInfo a, MonsterInfo b)
	{
		return string.Compare(a._id, b._id, StringComparison.Ordinal);
	}
	
	public void Start()
	{
		BalanceDataTool dataProvider = BalanceDataTool.Instance;
		dataProvider.loadAllLocalData();
		
		m_checkOk = false;
		
		m_memberList.Add(m_member1);
		m_memberList.Add(m_member2);
		m_memberList.Add(m_member3);
		m_memberList.Add(m_member4);
		m_memberList.Add(m_member5);
		m_memberList.Add(m_member6);
		
		MonsterTeamScheme teamInfo = TestTeamInfo.Instance.getTeamInfo(gameObject.name);
		
		if(teamInfo.monsters.Count > 0)
		{
			teamInfo.monsters.Sort(Comparison);
		}
		
		for(int i = 0; i < teamInfo.monsters.Count; ++i)
		{
			string str = string.Empty;
			
			string raceType = string.Empty;
			
			
			if(MonsterRaceTypeUtil.IsWildMob(teamInfo.monsters[i].raceType))
			{
				raceType = ((MonsterRaceType)teamInfo.monsters[i].raceType).ToString();
			}
			else
			{
				raceType = ((MonsterRaceType)teamInfo.monsters[i].raceType).ToString();
			}
			
			string level = Convert.ToString(teamInfo.monsters[i].level);
			
			// Text mirrors onCheck's field order, e.g. GoldImp level 5, strengthen 0, grade 2
			// reads "GoldImp, 5, 0, 2"; strengthen is shown when non-negative and grade when not
			// -1.
			str = string.Format("{0}, {1}", raceType, level);
			
			if(teamInfo.monsters[i].strengthenLevel >= 0)
			{
				str = string.Format("{0}, {1}", str, Convert.ToString(teamInfo.monsters[i].strengthenLevel));
			}
			
			if(teamInfo.monsters[i].grade != -1)
			{
				str = string.Format("{0}, {1}", str, Convert.ToString(teamInfo.monsters[i].grade));
			}
			
			// There are only six fields, so extra stored members are formatted but not shown.
			if(i >= 6)
			{
				continue;
			}
			
			m_memberList[i].mStringToEdit = str;
		}
		
		// Runs the check at once so the stored team is rebuilt from the displayed text and
		// m_checkOk reflects it.
		onCheck();
	}
	
	public void onFormation()
	{
		// The team goes into the session before the tactics scene loads.
		if(m_checkOk)
		{
			TestTeamInfo.Instance.startEditingTeamInfo(gameObject.name);
			
			SceneLoader.Instance.Load(SceneType.Tactics, null);
		}
	}
	
	public void onCheck()
	{
		int memberCount = 6;
		
		List<MemberCreateInfo> memebberList = new List<MemberCreateInfo>();
		
		for(int i = 0; i < memberCount; ++i)
		{
			string str = m_memberList[i].mStringToEdit;
		
			// Empty fields and fields with nothing before the first comma are skipped, so blank
			// slots just shrink the team.
			if(str == string.Empty)
			{
				continue ;
			}
			
			char []delimiterChars = {','};
			
			string []words = str.Split(delimiterChars);
			
			if(words[0] == string.Empty)
			{
				continue ;
			}
			
			MemberCreateInfo info = new MemberCreateInfo();
			
			int count = 0;
			
			// Fields after the fourth are ignored; missing ones keep the MemberCreateInfo
			// defaults.
			foreach(string word in words)
			{
				if(count == 0)
				{
					try
					{
						// Race names match MonsterRaceType case-insensitively; a failure reports
						// the 1-based slot and returns before anything is stored.
						info.raceType = (int)System.Enum.Parse(typeof(MonsterRaceType), word, true);
					}
					catch(Exception)
					{
						try
						{
							info.raceType = (int)System.Enum.Parse(typeof(MonsterRaceType), word, true);
						}
						catch(Exception)
						{
							m_resultArea.mStringToEdit = string.Format("팀원{0} 의 종족타입이 올바르지 않습니다", i+1);
							return;
						}
					}
				}
				else if(count == 1)
				{
					info.level = Convert.ToInt32(word);
				}
				else if(count == 2)
				{
					info.strengthenLv = Convert.ToInt32(word);
				}
				else if(count == 3)
				{
					info.grade = Convert.ToInt32(word);
				}
				++count;
			}
			
			memebberList.Add(info);
		}
		
		if(memebberList.Count <= 0)
		{
			m_resultArea.mStringToEdit = "전투에 참여할 팀원이 아무도 없습니다";
			return;
		}
		
		// Default seed is 10; member i is generated with seed + i, so the same seed and text
		// reproduce the same team.
		int randSeed = 10;
		
		if(m_randSeed.mStringToEdit != string.Empty)
		{
			randSeed = Convert.ToInt32(m_randSeed.mStringToEdit);
		}
		
		// The team digit is 1 for BTeam and 0 for any other name, and it leads every member id.
		string teamIdentifier = "0";
		if(gameObject.name == "BTeam")
		{
			teamIdentifier = "1";
		}
		
		MonsterTeamScheme targetScheme = new MonsterTeamScheme();
		
		for(int i = 0; i < memebberList.Count; ++i)
		{
			MonsterInfo info = Sandbox.generatorMonsterEx(randSeed+i, memebberList[i].raceType, memebberList[i].level, memebberList[i].strengthenLv, memebberList[i].grade);
			
			// E.g. BTeam slot 2 gets "1", 22 zeros, then "2".
			info._id = string.Format("{0}0000000000000000000000{1}", teamIdentifier, i.ToString());
			
			if(memebberList[i].grade != -1)
			{
				info.grade = memebberList[i].grade;
			}

			targetScheme.monsters.Add(info);
		}
		
		
		// Stored tactics are reused only when the first stored tactics set has one personal entry
		// per new member; skills and equipment then carry over for slots whose race is unchanged.
		if(TestTeamInfo.Instance.getTeamInfo(gameObject.name).tacticsList.Count > 0
			&& TestTeamInfo.Instance.getTeamInfo(gameObject.name).tacticsList[0].personal.Count == targetScheme.monsters.Count)
		{
			targetScheme.tactics = TestTeamInfo.Instance.getTeamInfo(gameObject.name).tacticsList[0];
			targetScheme.tactics.tacticsUid = 1;
			
			for(int i = 0; i < targetScheme.monsters.Count; ++i)
			{
				bool sameCharacter = (targetScheme.monsters[i].raceType == TestTeamInfo.Instance.getTeamInfo(gameObject.name).monsters[i].raceType);
				if(sameCharacter)
				{
					targetScheme.monsters[i].exSkills = TestTeamInfo.Instance.getTeamInfo(gameObject.name).monsters[i].exSkills;
					targetScheme.monsters[i].equipWeapon = TestTeamInfo.Instance.getTeamInfo(gameObject.name).monsters[i].equipWeapon;
					targetScheme.monsters[i].equipArmor = TestTeamInfo.Instance.getTeamInfo(gameObject.name).monsters[i].equipArmor;
					targetScheme.monsters[i].equipAcc = TestTeamInfo.Instance.getTeamInfo(gameObject.name).monsters[i].equipAcc;
				}
			}
		}
		else
		{
			targetScheme.tactics = new TeamTacticsInfo();
			targetScheme.tactics.tacticsUid = 1;
			MonsterTacticsInfo info = new MonsterTacticsInfo();
			// The team digit plus 23 zeros equals member 0's id, so the fresh tactics cover only
			// the first member.
			info.monsterUid = string.Format("{0}00000000000000000000000", teamIdentifier);
			targetScheme.tactics.personal.Add(info);
		}
		
		// tacticsUid and mainTacticsUid are both 1, so the main tactics id points at this entry.
		targetScheme.tacticsList.Add(targetScheme.tactics);
		
		targetScheme.mainTacticsUid = 1;
		targetScheme._id = gameObject.name;
		targetScheme.level = 1;
		// Seed and scheme are saved before the battle power shown in the result is computed.
		TestTeamInfo.Instance.setRandSeed(gameObject.name, randSeed);
		TestTeamInfo.Instance.setTeamInfo(gameObject.name, targetScheme);

		int battlePower = targetScheme.getBattlePower(targetScheme.getMainTactics());
		
		m_resultArea.mStringToEdit = string.Format("{0} 전투력:{1}", "OK", battlePower);
		
		m_checkOk = true;
	}
}
