/*
 * Drives a test screen with two tabs: a normal battle between two configured teams, and a level
 * battle of one team against a chosen stage and level. Switching tabs toggles which team and level
 * panels are shown, tints the tab labels and records the tab in TestTeamInfo, and Start reads that
 * record back to restore the tab. BattleStart fills a scene parameter object for the selected tab
 * and asks SceneLoader to load the battle scene. SaveTeams writes both team schemes to JSON files.
 */
using UnityEngine;
using System.IO;

public class BattleTestScene : MonoBehaviour {

    public enum TabType
    {
        None,
        NormalBattle,
        LevelBattle,
    };

	public TestTeamManager    m_aTeam;
	public TestTeamManager    m_bTeam;
	public TestLevelManager   m_levelSelct;

    public UILabel m_normalBattleBtn;
    public UILabel m_levelBattleBtn;

    /// <summary>
    /// Starts as None, the enum's default, so the first onNormalBattle or onLevelBattle call never
    /// hits its early return, and disableCurrentTab has nothing to grey out.
    /// </summary>
    private TabType m_selectedTab;


	// Use this for initialization
	void Start () {
        API.Instance.DoNothing();

        TabType tabType = (TabType)TestTeamInfo.Instance.getSelectedTab();

        // With no saved tab yet, the screen falls back to the normal battle view.
        if( tabType == TabType.None )
        {
            tabType = TabType.NormalBattle;
        }

        if( tabType == TabType.NormalBattle )
        {
            onNormalBattle();
        }

        if( tabType == TabType.LevelBattle )
        {
            onLevelBattle();
        }
	}
	
	// Update is called once per frame
	void Update ()
    { 
	}

	void BattleStart_NormalBattle()
	{

        // Both team panels must report a passed check; otherwise the button does nothing.
        if (!m_aTeam.m_checkOk || !m_bTeam.m_checkOk)
            return;

        TestBattleSceneParam param = SceneParam.NewInstance<TestBattleSceneParam>();
        // The combined seed is the sum of both teams' seeds, e.g. 12 and 30 give 42.
        param.seed = TestTeamInfo.Instance.getRandSeed("ATeam")
                   + TestTeamInfo.Instance.getRandSeed("BTeam");
        param.redScheme = TestTeamInfo.Instance.getTeamInfo("ATeam").makeMainTeam( true );
        param.blueScheme = TestTeamInfo.Instance.getTeamInfo("BTeam").makeMainTeam( true );

        // The parameter object is filled before the load is requested.
        SceneLoader.Instance.Load(SceneType.Battle);
	}

    void BattleStart_LevelBattle()
    {
        // Only team A and the level selector take part here, because this tab hides team B.
        if (!m_aTeam.m_checkOk || !m_levelSelct.m_checkOk)
            return;

        TestAdventureBattleSceneParam param = SceneParam.NewInstance<TestAdventureBattleSceneParam>();
        param.seed = TestTeamInfo.Instance.getRandSeed("ATeam");
        param.redScheme = TestTeamInfo.Instance.getTeamInfo("ATeam");
        param.StageId = TestTeamInfo.Instance.getStage();
        param.LevelIdx = TestTeamInfo.Instance.getLevel();

        SceneLoader.Instance.Load(SceneType.Battle);
    }

	public void BattleStart()
	{
        switch (m_selectedTab)
        {
            case TabType.NormalBattle:
                BattleStart_NormalBattle();
                break;
            case TabType.LevelBattle:
                BattleStart_LevelBattle();
                break;
        }
	}

    public void SaveTeams()
    {
        string strA = Serialize.serializeToJson(TestTeamInfo.Instance.mTeamSchemeA);
        string strB = Serialize.serializeToJson(TestTeamInfo.Instance.mTeamSchemeB);

        // Relative file names resolve against the process working directory, and write failures
        // are only logged.
        try
        {
            System.IO.File.WriteAllText("TestBattle1.game", strA);
            System.IO.File.WriteAllText("TestBattle2.game", strB);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    private void disableCurrentTab()
    {
        switch (m_selectedTab)
        {
            case TabType.NormalBattle:
                // Grey marks the previously selected tab as inactive; with None nothing changes.
                m_normalBattleBtn.color = new Color(0.6f,0.6f,0.6f);
                break;
            case TabType.LevelBattle:
                m_levelBattleBtn.color = new Color(0.6f,0.6f,0.6f);
                break;
        }
    }

    private void enableCurrentTab()
    {
        switch (m_selectedTab)
        {
            case TabType.NormalBattle:
                // Red marks the active tab.
                m_normalBattleBtn.color = new Color(1f, 0f, 0f);
                break;
            case TabType.LevelBattle:
                m_levelBattleBtn.color = new Color(1f, 0f, 0f);
                break;
        }
    }

    public void onNormalBattle()
    {
        if (m_selectedTab == TabType.NormalBattle)
            return;

        disableCurrentTab();
        m_selectedTab = TabType.NormalBattle;
        enableCurrentTab();
        
        m_aTeam.gameObject.SetActive(true);
        m_bTeam.gameObject.SetActive(true);

        m_levelSelct.gameObject.SetActive(false);

        TestTeamInfo.Instance.setSelectedTab((int)m_selectedTab);
    }

    public void onLevelBattle()
    {
        if (m_selectedTab == TabType.LevelBattle)
            return;

        disableCurrentTab();
        m_selectedTab = TabType.LevelBattle;
        enableCurrentTab();

        m_aTeam.gameObject.SetActive(true);
        m_bTeam.gameObject.SetActive(false);

        m_levelSelct.gameObject.SetActive(true);

        TestTeamInfo.Instance.setSelectedTab((int)m_selectedTab);
    }
}
