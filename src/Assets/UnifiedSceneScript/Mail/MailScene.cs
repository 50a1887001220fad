/*
 * Controls the mail scene. On first preload it shows the General tab, records the last mailbox
 * check time and requests the mail list. When the list arrives it switches to the category with
 * the largest count. Tabs load the list widget and update the per-category badges. ConfirmMail
 * sends an accept or decline for one mail and applies the result by mail type. It then removes the
 * mail from the session list and refreshes the view. Popups and list rows reach this scene through
 * the static Instance.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;
using LitJson;

public class MailScene : UnifiedSceneBase
{
	static MailScene _instance;
	public static MailScene Instance
	{
		get
		{
			// Once found the scene is cached; while none exists, each access searches again and
			// returns null.
			if (_instance != null)
				return _instance;
			_instance = FindObjectOfType(typeof(MailScene)) as MailScene;
			return _instance;
		}
	}

	public UICheckbox[] menus;
	public BadgeWidget[] badges;
	public MailListWidget mailList;

	bool _inited = false;

	long lastMailCheckTimeTick;
	public long LastMailCheckTimeTick { get { return lastMailCheckTimeTick; } }

	void Init()
	{
		if (_inited)
			return;

		// The first tab is checked and the General list shown before the server answers, using the
		// mail list already in the session.
		menus[0].startsChecked = true;
		menus[0].isChecked = true;
		SelectGeneral();

		// The previous check time stays in memory for the new markers. The saved value becomes the
		// current server tick, so mails newer than the last visit are marked new only during this
		// visit.
		lastMailCheckTimeTick = LocalSaveData.LastMailCheckTimeTick;	
		LocalSaveData.LastMailCheckTimeTick = TimeUtil.GetCurrentServerTick();	// 서버시간으로 업데이트.

		GameRequestCallback responseProc = delegate (ResponseType responseType, JsonData response) {
			if (responseType == ResponseType.OK)
			{
				long tick = (long)response["curTick"];
                TimeManager.Instance.SyncTick(tick);

				JsonData mailListJson = response["mailList"];
				Session.Instance.teamInfo.mailList = Serialize.deserializeListFromJson<MailSchema>(mailListJson);
				
				Session.Instance.teamInfo.sortMailByTime();

				// 가장 안읽은 메일이 많은 탭으로 보여줌.
				int max = -1;
				MailCategoryType select = MailCategoryType.General;
				// Only a strictly larger count replaces the choice, so ties go to the lower
				// category; e.g. counts 2, 5, 5 pick Gift. The chosen enum value is also the menus
				// index.
				for (int i = 0; i < 3; ++i)
				{
					int count = Session.Instance.teamInfo.getMailCount((MailCategoryType)i);
					if (max < count)
					{
						max = count;
						select = (MailCategoryType)i;
					}
				}
				switch (select)
				{
				case MailCategoryType.General: SelectGeneral(); break;
				case MailCategoryType.Gift: SelectGift(); break;
				case MailCategoryType.Etc: SelectEtc(); break;
				}
				menus[(int)select].isChecked = true;
				
				return true;
			}
			return false;
		};
		GameClient.Instance.GetMailList(responseProc);

		_inited = true;
	}

	public override SceneType SceneType { get { return SceneType.Mail; } }
	
	protected override void OnPreLoad()
	{
		Init();
	}

	protected override void OnPostLoad()
	{
	}

	protected override void OnClose()
	{
	}

	void SelectGeneral()
	{
		mailList.Load(MailCategoryType.General);
		UpdateBadge(MailCategoryType.General);
	}

	void SelectGift()
	{
		mailList.Load(MailCategoryType.Gift);
		UpdateBadge(MailCategoryType.Gift);
	}

	void SelectEtc()
	{
		mailList.Load(MailCategoryType.Etc);
		UpdateBadge(MailCategoryType.Etc);
	}

	void UpdateBadge(MailCategoryType current)
	{
		// The badge index is the category value; the current tab's badge is hidden, and others
		// show their count only when it is above zero.
		for (int i = 0; i < badges.Length; ++i)
		{
			if (i == (int)current)
			{
				badges[i].gameObject.SetActive(false);
			}
			else
			{
				int count = Session.Instance.teamInfo.getMailCount((MailCategoryType)i);
				if (0 < count)
				{
					badges[i].gameObject.SetActive(true);
					badges[i].Set(count);
				}
				else
				{
					badges[i].gameObject.SetActive(false);
				}
			}
		}
	}

	public void ConfirmMail(MailSchema mail, bool accept)
	{
		// On OK the mail-type branch runs first, then the mail is removed locally and the list
		// refreshed. On other responses the mail is kept, except friend, mentor and guild
		// requests, which are removed anyway.
		GameRequestCallback responseProc = delegate (ResponseType responseType, JsonData response) {
			if (responseType == ResponseType.OK)
			{
				UISoundPack.Instance.PlaySound(UISoundType.MailBoxAccept);

				// 선물처리
				if (mail.mailType == (int)MailType.Gift)
				{
					long tick = (long)response["curTick"];
                    TimeManager.Instance.SyncTick(tick);

					Session.Instance.ApplyGiftRewardFromJson(response);
					InfoBar.Refresh();

					RewardWindow.RewardsInfo rewards = new RewardWindow.RewardsInfo();
					rewards.gold = mail.gold;
					rewards.crystal = mail.crystal;
					rewards.honorPoint = mail.honorPoint;
					rewards.clearCard = mail.clearCard;
					rewards.coloCoin = mail.coloCoin;
					rewards.survCoin = mail.survCoin;
					rewards.guildCoin = mail.guildCoin;
					rewards.energy = mail.energy;
					
					rewards.fastPlay = mail.fastPlay;
					rewards.fastGold = mail.fastGold;
					rewards.fastGoldRate = mail.fastGoldRate;
					rewards.fastGoldType = mail.fastGoldType;
					rewards.fastMExp = mail.fastMExp;
					rewards.fastMExpRate = mail.fastMExpRate;
					rewards.fastMExpType = mail.fastMExpType;
					rewards.fastMDrop = mail.fastMDrop;
					rewards.fastMDropRate = mail.fastMDropRate;
					rewards.fastMDropType = mail.fastMDropType;

					// 아이템이 추가됬다면.
					if (response.Contains("addedItem"))
					{
						ItemSchema scheme = Serialize.deserializeFromJson<ItemSchema>(response["addedItem"].ToJson(false, true));
						List<ItemSchema> list = new List<ItemSchema>() { scheme };
						List<ItemSchema> rewardItems = Session.Instance.applyItemRewards(list);
						rewards.items = rewardItems;
					}
					// 몬스터가 추가됬다면.
					else if (response.Contains("addedMonster"))
					{
						MonsterInfo monster = Serialize.deserializeFromJson<MonsterInfo>(response["addedMonster"].ToJson(false, true));
						// The monster is flagged new, added to the team and refreshed before the
						// reward window lists it.
						monster.isNew = true;
						Session.Instance.teamInfo.addMonster(monster, true);
						Session.Instance.teamInfo.refreshMonster(monster._id);
						rewards.monsters = new List<MonsterInfo>() { monster };
					}

					RewardWindow.ShowRewards(this, rewards);
				}
				// 친구 초대
				else if (mail.mailType == (int)MailType.RequestFriend)
				{
					if (response.Contains("newFriend"))
					{
						FriendSchema friend = Serialize.deserializeFromJson<FriendSchema>(response["newFriend"]);
						Session.Instance.teamInfo.addFriend(friend);

						NoticeWindow.Show(string.Format(Localizer.LT("code.mailscene.cs.1"), mail.sender), NoticeWindow.NoticeType.Info);					
					}
					JsonData jsonAchievements = response.OptArray("updateAchievements");

					// Achievement updates are applied only when the response carries them as a
					// non-null array.
					if (jsonAchievements != null)
					{
						List<AchievementSchema> achievements = Serialize.deserializeListFromJson<AchievementSchema>(jsonAchievements.ToJson(false, true));
						Session.Instance.ApplyUpdatedAchievements(achievements);
					}
				}
				// 멘토 제안: 멘토 요청한 사람에게 알림.
				else if (mail.mailType == (int)MailType.RequestMentor)
				{
					// 수락 거부 여부에 상관없이 보낸건 지워야 함.
					if (accept)
					{
                        Session.Instance.teamInfo.addMentee(mail.sender);
                        NoticeWindow.Show(string.Format(Localizer.LT("code.mailscene.cs.2"), mail.sender), NoticeWindow.NoticeType.Info);						
					}

				}
				else if (mail.mailType == (int)MailType.InviteToGuild)
				{
					// 수락 거부 여부에 상관없이 보낸건 지워야 함.
					if (accept)
					{
                        // The guild name is stored on accept before the prompt; answering YES
                        // opens the Guild scene at its main entry point, and any other answer
                        // stays here.
                        Session.Instance.teamInfo.joinGuildName = mail.guildName;
						MessageWindowCallback callback = delegate (MessageWindowResultType result) {
                            if (result == MessageWindowResultType.YES)
                            {
                                GuildSceneParam param = SceneParam.NewInstance<GuildSceneParam>();
                                param.entryPoint = GuildSceneParam.EntryPoint.GuildMain;
		                        SceneLoader.Instance.Load(SceneType.Guild);
                            }
                        };
                        MessageWindow.Show(Localizer.LT("code.mailscene.cs.4"), callback);
                    }
                }


				Session.Instance.teamInfo.removeMail(mail.mailUid);
				mailList.Refresh();

				return true;
			}
			// 초대에 대한 응답인데 실패하면 지운다.
			else if (mail.mailType == (int)MailType.RequestFriend
				|| mail.mailType == (int)MailType.RequestMentor
				|| mail.mailType == (int)MailType.InviteToGuild)
			{
				Session.Instance.teamInfo.removeMail(mail.mailUid);
				mailList.Refresh();
			}

			return false;
		};
		GameClient.Instance.ConfirmMail(mail.mailUid, accept, responseProc);
	}

	public void BackToPrev()
	{
		SceneLoader.Instance.BackToPrev();

		// Clearing the flag after the back request makes Init run again, with a fresh mail list,
		// on the next preload.
		_inited = false;
	}

	void WriteMessage()
	{
		MessageWriteWindow.Show ();
	}
}
