/*
 * Lets a tester enter the opponent stage and level as "stage, level" and stores them in
 * TestTeamInfo once both parse. Start shows the current values and checks them; onFormation then
 * opens the tactics scene editing BTeam.
 */
using UnityEngine;
using System;

public class TestLevelManager : MonoBehaviour {
	public MyInput m_input;
	public MyTextArea m_resultArea;
	public bool			m_checkOk;
	
	public void Start()
	{
		m_checkOk = false;
		
		int stage = TestTeamInfo.Instance.getStage();
		int level = TestTeamInfo.Instance.getLevel();
		
		m_input.mStringToEdit = string.Format("{0}, {1}", stage, level);
		
		onCheck();
	}
	
	public void onFormation()
	{
		if(m_checkOk)
		{
			TestTeamInfo.Instance.startEditingTeamInfo("BTeam");
			SceneLoader.Instance.Load(SceneType.Tactics, null);
		}
	}
	
	public void onCheck()
	{
		string str = m_input.mStringToEdit;
		
		// Any parse failure shows the format error and leaves the stored values and m_checkOk
		// unchanged.
		if(str == string.Empty)
		{
			m_resultArea.mStringToEdit = "잘못된 형식입니다.";
			return;
		}
		
		char []delimiterChars = {','};
		
		string []words = str.Split(delimiterChars);
		
		if(words[0] == string.Empty)
		{
			m_resultArea.mStringToEdit = "잘못된 형식입니다.";
			return ;
		}
		
		// Only the first two fields are read, e.g. "12, 3" gives stage 12 and level 3; a single
		// field leaves the level at -1.
		int count = 0;
		
		int innerStage = -1;
		int innerLevel = -1;
		
		foreach(string word in words)
		{
			if(count == 0)
			{
				try
				{
					innerStage = Convert.ToInt32(word);
				}
				catch(Exception)
				{
					m_resultArea.mStringToEdit = "잘못된 형식입니다.";
					return;
				}
			}
			else if(count == 1)
			{
				try
				{
					innerLevel = Convert.ToInt32(word);
				}
				catch(Exception)
				{
					m_resultArea.mStringToEdit = "잘못된 형식입니다.";
					return;
				}
			}
			++count;
		}
		
		m_resultArea.mStringToEdit = "OK";
		
		TestTeamInfo.Instance.setStageLevel(innerStage, innerLevel);
		
		m_checkOk = true;
	}
}
