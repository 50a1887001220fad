/*
 * Drives the guild screen: it decides which guild to show, fetches that guild's data from the game
 * server, and switches between the non-member menu, the guild list and the role-dependent guild
 * menu. Reset is the entry path after loading and after guild creation; it asks the server for the
 * joined guild name, picks a guild name and entry point from GuildSceneParam, then calls
 * RefreshGuildInfo or SearchGuild. RefreshGuildInfo fetches basic info and then members, and the
 * completion callback builds the menu through InvalidateMenu. mGuildName, mGuildInfo and
 * mMemberInfos are the shared state these callbacks fill and other windows read through Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Core;

public class GuildScene : UnifiedSceneBase
{
	private static GuildScene mInstance = null;
	
	public UICheckbox chkInitialMenu;
	public GameObject createWindowPrefab;
    public UIGrid guildMenu;
	public GameObject[] masterMenuItems;
	public GameObject[] memberMenuItems;
	public GameObject[] observerMenuItems;
    public GameObject notMemberMenu;
	public GuildListWidget guildListWidget;
    public GameObject guildMenuContext;
    public BadgeWidget memberRequesterBadge;
    public GameObject guildStoreButton;
	
	public Delegate_BackToPrev backToPrev;
    
    /// <summary>
    /// Any blocker that is active itself makes BlockMonsterTouch report true.
    /// </summary>
    public GameObject[] monsterTouchBlockers;
    
    private string mGuildName = string.Empty;
    /// <summary>
    /// Null means RefreshGuildInfo must fetch the guild again, which is why Reset and
    /// VisitGuildRoom clear it before refreshing.
    /// </summary>
    private GuildSchema mGuildInfo = null;
    private List<GuildMemberInfo> mMemberInfos = new List<GuildMemberInfo>();
    
    public override SceneType SceneType { get { return SceneType.Guild; } }
	/// <summary>
	/// Found in the scene on first access and cached; while no GuildScene exists it stays null and
	/// the next access searches again.
	/// </summary>
	public static GuildScene Instance { get { if(mInstance == null) { mInstance = FindObjectOfType(typeof(GuildScene)) as GuildScene; } return mInstance; } }
    
    public string GuildName { get { return mGuildName; } }
    public GuildSchema GuildInfo { get { return mGuildInfo; } }
    public List<GuildMemberInfo> MemberInfos { get { return mMemberInfos; } }
    /// <summary>
    /// The local team's role is found by matching Session's team name against the loaded members.
    /// It is None when the team is not listed or the list is empty, which makes InvalidateMenu show
    /// the observer items.
    /// </summary>
    public Core.GuildRoleType GuildRoleType
    {
    	get
    	{
    		foreach (GuildMemberInfo memberInfo in mMemberInfos)
			{
				if (memberInfo.teamName == Session.Instance.TeamName)
				{
					return (Core.GuildRoleType) memberInfo.roleType;
				}
			}
			return GuildRoleType.None;
    	}
    }
	
	/// <summary>
	/// Returns the first member whose team name matches, or null.
	/// </summary>
	public GuildMemberInfo FindMember(string teamName)
	{
		foreach (GuildMemberInfo memberInfo in mMemberInfos)
		{
			if (memberInfo.teamName == teamName)
			{
				return memberInfo;
			}
		}
		return null;
	}
	
	void OnEnable()
	{

	}
	
	protected override void OnPreLoad()
	{
	}
	
	protected override void OnPostLoad()
	{
        Reset();
    }
    
    protected override void OnCurtainOpenAfter()
	{
    }
    
    protected override void OnClose()
    {
		GuildCampManager.Instance.Hide();
    }
    
    /// <summary>
    /// An empty blocker array gives false.
    /// </summary>
    public bool BlockMonsterTouch()
    {
        for(int i=0; i<monsterTouchBlockers.Length; ++i)
        {
            if(monsterTouchBlockers[i].activeSelf == true)
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Unloads the camp, hides every child of guildMenuContext and all panels, and decides what to
    /// show only after the server answers with the joined guild name.
    /// </summary>
    public void Reset()
    {
		GuildCampManager.Instance.Unload();

        // Hide all
		for (int i = 0; i < guildMenuContext.transform.childCount; i++)
		{
			guildMenuContext.transform.GetChild(i).gameObject.SetActive(false);
		}

		// Both flags are set so the initial tab is checked now and on later resets, and its
		// MenuContext target is shown to match.
		chkInitialMenu.startsChecked = true;
		chkInitialMenu.isChecked = true;
		chkInitialMenu.GetComponent<MenuContext>().target.SetActive(true);		
		notMemberMenu.SetActive(false);
        guildMenu.gameObject.SetActive(false);
		guildMenuContext.SetActive(false);
		guildListWidget.gameObject.SetActive(false);

		// Get guild name joined
        GameClient.Instance.GetJoinGuildName(delegate (ResponseType responseType, JsonData data)
            {
                if(responseType == ResponseType.OK)
                {
					Session.Instance.teamInfo.joinGuildName = (string) data["joinGuildName"];

					// The guild requested through the scene parameter wins; with none, the team's
					// joined guild is used, and an empty result makes RefreshGuildInfo show the
					// non-member menu.
					mGuildName = SceneParam.Instance<GuildSceneParam>().entryGuildName;
					if (string.IsNullOrEmpty(mGuildName) && Session.Instance.teamInfo != null)
					{
						mGuildName = Session.Instance.teamInfo.joinGuildName;
					}
					mGuildInfo = null;

					// See the SceneParam
                    var entryPoint = SceneParam.Instance<GuildSceneParam>().entryPoint;
					// A stored last entry point overrides both the entry point and the guild name
					// once; clearing it here makes the next Reset fall back to entryPoint.
					if (SceneParam.Instance<GuildSceneParam>().lastEntryPoint != GuildSceneParam.EntryPoint.None)
					{
						entryPoint = SceneParam.Instance<GuildSceneParam>().lastEntryPoint;
						mGuildName = SceneParam.Instance<GuildSceneParam>().lastEntryGuildName;
						SceneParam.Instance<GuildSceneParam>().lastEntryPoint = GuildSceneParam.EntryPoint.None;
					}

					// Refresh guild and show menu
					if ((entryPoint == GuildSceneParam.EntryPoint.GuildMain) ||
						(entryPoint == GuildSceneParam.EntryPoint.GuildMemberList) ||
						(entryPoint == GuildSceneParam.EntryPoint.GuildMemberRequesterList))
					{
						RefreshGuildInfo();
					}
					else if (entryPoint == GuildSceneParam.EntryPoint.GuildList)
					{
						SearchGuild();
					}

					return true;
                }
                
                return false;
            }
        );
    }

	/// <summary>
	/// Clearing mGuildInfo forces a fresh basic-info request, and the panels are hidden and
	/// refreshed inside the curtain callback so the switch happens behind the curtain.
	/// </summary>
	public void VisitGuildRoom(string guildName)
    {
    	mGuildName = guildName;
    	mGuildInfo = null;
    	var curtain = Curtain.Create();
        curtain.CloseAndOpen(delegate
            {
            	notMemberMenu.SetActive(false);
				guildMenu.gameObject.SetActive(false);
				guildMenuContext.SetActive(false);
				guildListWidget.gameObject.SetActive(false);
				Instance.RefreshGuildInfo();
            }, 0.0f);
    }

    /// <summary>
    /// The badge's parent carries the requester tab checkbox. The count is shown only to a Master
    /// whose requester tab is unchecked and only when positive, for example 3 requesters show 3;
    /// otherwise it is hidden. GuildInfo must already be loaded.
    /// </summary>
    public void UpdateBadge()
    {
    	var chkMemberRequesterMenu = ((GameObject) memberRequesterBadge.transform.parent.gameObject).GetComponent<UICheckbox>();
    	bool checkedMemberRequesterMenu = chkMemberRequesterMenu.isChecked;

    	if (!checkedMemberRequesterMenu && GuildRoleType == GuildRoleType.Master)
    	{
    		if (GuildInfo.numMemberRequesters > 0)
	        {
	        	memberRequesterBadge.gameObject.SetActive(true);
	            memberRequesterBadge.Set(GuildInfo.numMemberRequesters);
	        }
	        else
	        {
	        	memberRequesterBadge.gameObject.SetActive(false);
	        }
    	}
    	else
    	{
    		memberRequesterBadge.gameObject.SetActive(false);
    	}
    }
    
    /// <summary>
    /// Every guildMenu child is hidden and unchecked first, then the initial tab is rechecked and
    /// only the current role's items are shown, so items from an earlier role do not stay visible.
    /// </summary>
    private void InvalidateMenu()
    {
    	// Reset all menus
    	for (int i = 0; i < guildMenu.transform.childCount; i++)
		{
			var obj = guildMenu.transform.GetChild(i).gameObject;
			obj.SetActive(false);

			var chk = obj.GetComponent<UICheckbox>();
			chk.isChecked = false;
		}

		// Show checked menu
		chkInitialMenu.isChecked = true;

		switch(this.GuildRoleType)
		{
			case GuildRoleType.Master:
				System.Array.ForEach(masterMenuItems, obj => obj.SetActive(true));
				break;
			case GuildRoleType.SubMaster:
			case GuildRoleType.Captain:
			case GuildRoleType.Normal:
				System.Array.ForEach(memberMenuItems, obj => obj.SetActive(true));
				break;
			case GuildRoleType.None:
				System.Array.ForEach(observerMenuItems, obj => obj.SetActive(true));
				break;
		}
		
		// The grid reflows because the set of visible items changed.
		guildMenu.repositionNow = true;
		UpdateBadge();
		
		// The store button shows only when the displayed guild's _id equals the joined guild name,
		// so it stays hidden while visiting another guild.
		guildStoreButton.SetActive(GuildInfo._id == Session.Instance.teamInfo.joinGuildName);
    }
    
    /// <summary>
    /// With no guild name the camp and the non-member menu are shown. Otherwise everything is
    /// hidden: a cached mGuildInfo only reloads members, while a null one first fetches and stores
    /// basic info, then loads members, builds the menu and loads the camp with them.
    /// </summary>
    public void RefreshGuildInfo()
    {
    	if (string.IsNullOrEmpty(mGuildName))
    	{
    		GuildCampManager.Instance.Show(1);
    		notMemberMenu.SetActive(true);
			guildMenu.gameObject.SetActive(false);
			guildMenuContext.SetActive(false);
			guildListWidget.gameObject.SetActive(false);
    	}
    	else
    	{
    		notMemberMenu.SetActive(false);
			guildMenu.gameObject.SetActive(false);
			guildMenuContext.SetActive(false);
			guildListWidget.gameObject.SetActive(false);
    	
	    	var callback = new GameRequestCallback((ResponseType responseType, JsonData response) =>
	        {
	            if(responseType == ResponseType.OK)
	            {
	            	var guildInfo = Serialize.deserializeFromJson<GuildSchema>(response["guildInfo"]);
	            	mGuildInfo = guildInfo;
	            	
	            	UpdateMemberInfos(delegate()
	            		{
			            	notMemberMenu.SetActive(false);
							guildMenu.gameObject.SetActive(true);
							InvalidateMenu();
							guildMenuContext.SetActive(true);
							GuildCampManager.Instance.Load(mMemberInfos);					
	            		}
	            	);
	               
	                return true;
	            }
	            
	            return false;
	        }
	        );
	        
	        // This cached path rebuilds the menu but does not call GuildCampManager.Load.
	        if (mGuildInfo != null)
	        {
	        	UpdateMemberInfos(delegate()
	            	{
		            	notMemberMenu.SetActive(false);
						guildMenu.gameObject.SetActive(true);
						InvalidateMenu();
						guildMenuContext.SetActive(true);
	            	}
	            );
	        }
	        else
	        {
		        GameClient.Instance.GuildGetBasicInfo(mGuildName, callback);
		    }
        }
    }

    /// <summary>
    /// The list is cleared and refilled only on an OK response, so a failed request keeps the
    /// previous members and onComplete is not called.
    /// </summary>
    public void UpdateMemberInfos(Delegate_UpdateMemberInfosComplete onComplete)
	{
		var callback = new GameRequestCallback((ResponseType responseType, JsonData response) =>
			{
				if (responseType == ResponseType.OK)
				{
					mMemberInfos.Clear();

					var memberInfos = response["memberInfos"];
					for (var i = 0; i < memberInfos.Count; i++)
					{
						var memberInfo = Serialize.deserializeFromJson<GuildMemberInfo>(memberInfos[i]);
						mMemberInfos.Add(memberInfo);
					}

					// roleType is sorted ascending, and within one roleType the larger
					// lastPlayDate comes first. For example, members with roles 2 and 1 put role 1
					// first, and two role 2 members with lastPlayDate 50 and 80 order as 80 then
					// 50.
					mMemberInfos.Sort((GuildMemberInfo a, GuildMemberInfo b) => a.roleType == b.roleType ? (int)(b.lastPlayDate - a.lastPlayDate) : a.roleType - b.roleType);

					if (onComplete != null)
					{
						onComplete();
					}

					return true;
				}

				return false;
			}
		);

		GameClient.Instance.GuildGetMemberInfos(mGuildName, callback);
	}

    /// <summary>
    /// A successful creation runs Reset, which asks the server again for the joined guild name.
    /// </summary>
    private void CreateGuild()
    {
		var createWindow = UIUtil.AttachToCamera<GuildCreateWindow>(createWindowPrefab);
    	createWindow.onSuccess = OnGuildCreated;
    }
    
    private void SearchGuild()
    {
    	GuildCampManager.Instance.Show(1);
    	notMemberMenu.SetActive(false);
		guildMenu.gameObject.SetActive(false);
		guildMenuContext.SetActive(false);
		guildListWidget.gameObject.SetActive(true);
    }
    
    private void ShowGuildRank()
    {
        GuildRankWindow.Show(true);
	}

    private void OpenGuildStore()
    {
        NoticeWindow.Show(Localizer.LT("code.guildscene.cs.1"), NoticeWindow.NoticeType.Error);
    }
    
    /// <summary>
    /// A set backToPrev delegate takes priority. From GuildMain, an open guild list closes back to
    /// the non-member menu. From GuildList, leaving a guild view clears backToPrev and resets
    /// behind a curtain, which shows the list again. In all other cases the scene loader goes back.
    /// </summary>
    public void BackToPrev()
    {
    	if (backToPrev != null)
    	{
    		backToPrev();
    	}
    	else
    	{
    		var entryPoint = SceneParam.Instance<GuildSceneParam>().entryPoint;

			if (entryPoint == GuildSceneParam.EntryPoint.GuildMain)
			{
				if (guildListWidget.gameObject.activeSelf)
				{
					guildListWidget.gameObject.SetActive(false);
					notMemberMenu.SetActive(true);
				}
				else
				{
					SceneLoader.Instance.BackToPrev(SceneType.Unknown);
				}
			}
			else if (entryPoint == GuildSceneParam.EntryPoint.GuildList)
			{
				if (!guildListWidget.gameObject.activeSelf)
				{
					Instance.backToPrev = null;
					var curtain = Curtain.Create();
					curtain.CloseAndOpen(delegate
						{
							Reset();
						}, 0.0f);
				}
				else
				{
					SceneLoader.Instance.BackToPrev(SceneType.Unknown);
				}
			}
			else
			{
				SceneLoader.Instance.BackToPrev(SceneType.Unknown);
			}
		}
    }

    void OnGuildCreated()
    {
    	Reset();
    }

    public delegate void Delegate_UpdateMemberInfosComplete();
    public delegate void Delegate_BackToPrev();
}
