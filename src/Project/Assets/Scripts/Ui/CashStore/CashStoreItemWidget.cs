/*
 * Drives one cash-store entry. SetSchema takes a CashStoreItemSchema, parses its productType
 * string into ProductType, shows the matching product and cost sub-objects, fills the labels and
 * binds the widget's click to BuyCashStoreItem. A click dispatches on productType to a purchase
 * method. Most purchase methods show a confirmation MessageWindow and then send a GameClient
 * request whose callback writes the returned totals into Session.Instance.teamInfo and refreshes
 * InfoBar. Crystal and month-card purchases take a longer chain: an optional event-limit check,
 * SDK login, a server order number, an SDK order check with a timed retry, and only then the
 * server buy request. SetSchema must run before any click, because every purchase path reads
 * schema and productType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.Reward;
using LitJson;
using UnityEngine;

public class CashStoreItemWidget : MonoBehaviour
{
	/// <summary>
	/// Members are matched case-insensitively by name against the schema's productType string in
	/// SetSchema, so renaming a member stops existing data from parsing.
	/// </summary>
	public enum ProductType
	{
		energy = 0,
		gold = 1,
		crystal = 2, 
		fastplay = 3,
		fastgold = 4,
		fastmexp = 5,
		fastmdrop = 6,
		honormerc = 7,
        blueprint = 8,
        monthcard = 9,
	}

	/// <summary>
	/// Inspector entry that links a product type to the child object to show and the label to fill;
	/// SetSchema activates the root only when type equals the parsed productType.
	/// </summary>
	[Serializable]
	public class ProductDesc
	{
		public ProductType			type;
		public GameObject			root;
		public UILabel				labelAmount;
    }

    /// <summary>
    /// type is compared with "cash" or "crystal" in SetSchema; a root whose type is any other
    /// string stays hidden.
    /// </summary>
    [Serializable]
    public class CostDesc
    {
        public string          type;
        public GameObject       root;
        public UILabel          labelPrice;
    }
    public ProductDesc[]		productDescs;
    public CostDesc[]           costDescs;
    /// <summary>
    /// The one child that stays active; SetSchema deactivates every other sibling under the same
    /// parent.
    /// </summary>
    public GameObject			panel;

    public UILabel              BonusLabel;
    public UISprite             recommendSpr;

    /// <summary>
    /// Set only in SetSchema; read by the amount label, the click dispatch and the SDK order-check
    /// handler.
    /// </summary>
    private ProductType         productType;
	private CashStoreItemSchema schema;

	/// <summary>
	/// When true, SetAmountLabel appends "x2" to the crystal amount label.
	/// </summary>
	private bool				isDoubleEvent = false;

	/// <summary>
	/// These three fields hold the arguments of the pending SDK order check so
	/// ReserveCancelOrderCheck can reissue it; the SDK completion handler nulls them, and a null
	/// _tempProgressWindow tells the coroutine that the check has already finished.
	/// </summary>
	string						_tempOrderNumber;
	GameRequestCallback			_tempBuyCallback;
	GameObject					_tempProgressWindow;

	public void SetAsHonorMerc()
	{

	}

	/// <summary>
	/// Besides the first setup, BuyCrystal's callback calls this again to redraw the widget after
	/// the event or double state changes, so every step here must tolerate repeated calls.
	/// </summary>
	public void SetSchema(CashStoreItemSchema s)
	{
		schema = s;
        // Enum.Parse throws if the string matches no ProductType member, so the schema must carry
        // one of the enum's names.
        productType = (ProductType)System.Enum.Parse(typeof(ProductType), s.productType, true);

		// Each entry's root is set on or off every time, so a redraw after a type change leaves no
		// stale product visible.
		foreach (ProductDesc e in productDescs) {
			if ( e.type == productType ) {
				e.root.SetActive(true);
				SetAmountLabel(e.labelAmount);
			}
			else {
				e.root.SetActive(false);
			}
		}
        // priceCash takes precedence over priceCrystal. If neither is positive, productCostType
        // stays empty and every cost root is hidden. Example: priceCash 0 and priceCrystal 300
        // select "crystal", and the label shows "300".
        string productCostType = String.Empty;
        float productCost = 0;
        if (schema.priceCash > 0)
        {
            productCostType = "cash";
            productCost = schema.priceCash;
        }
        else if (schema.priceCrystal > 0)
        {
            productCostType = "crystal";
            productCost = schema.priceCrystal;
        }
        foreach (CostDesc e in costDescs)
        {
            if (e.type == productCostType)
            {
                e.root.SetActive(true);
                e.labelPrice.text = productCost.ToString("N0");
            }
            else
            {
                e.root.SetActive(false);
            }
        }

        //	특정 패널만 열기
		for (int i=0;i<panel.transform.parent.childCount;i++) {
			Transform t = panel.transform.parent.GetChild(i);
			t.gameObject.SetActive(t.gameObject == panel);
		}

		// Routes the widget's click to BuyCashStoreItem by method name, so renaming that method
		// silently breaks the button.
		UIUtil.BindButtonMessage(gameObject, gameObject, "BuyCashStoreItem");

        if (BonusLabel != null)
        {
            if (schema.bonus > 0 || schema.isDouble > 0)
            {
                if (productType != ProductType.monthcard)
                {
                    // The total is amount times isDouble plus bonus. Example: amount 100, isDouble
                    // 2 and bonus 10 give 210. With isDouble 0 and bonus 5 the total is 5. Only
                    // gold and crystal write text here; the other types leave the label unchanged.
                    int totalAmounnt = schema.amount * schema.isDouble + schema.bonus;
                    switch (productType)
                    {
                        case ProductType.gold:
                            {
                                BonusLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.15"), totalAmounnt.ToString("N0"));
                                break;
                            }
                        case ProductType.crystal:
                            {
                                BonusLabel.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.16"), totalAmounnt.ToString("N0"));
                                break;
                            }
                    }
                }
                else
                {
                    BonusLabel.enabled = false;
                }
            }
            else
            {
                BonusLabel.enabled = false;
            }
        }
        if (recommendSpr != null)
        {
            // The recommendation sprite follows isDouble alone, independent of bonus.
            if (schema.isDouble > 0)
            {
                recommendSpr.gameObject.SetActive(true);
            }
            else
            {
                recommendSpr.gameObject.SetActive(false);
            }
        }
	}

	/// <summary>
	/// Chooses the label text by productType. For the three fast boost types, amount counts hours
	/// and is converted to milliseconds for TimeUtil, so 2 becomes 7,200,000. Blueprint text
	/// depends on rouletteType and is left unchanged when no type matches. Monthcard reuses the
	/// crystal format.
	/// </summary>
	void SetAmountLabel(UILabel label)
	{
		if ( label != null ) {
			if ( productType == ProductType.gold )
				label.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.9"), schema.amount.ToString("N0"));
			else if ( productType == ProductType.crystal ) {
				label.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.10"), schema.amount.ToString("N0"));
				if (isDoubleEvent) 
                    label.text += "x2";
			}
			else if ( productType == ProductType.fastplay )
				label.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.11"), schema.amount.ToString("N0"));
            else if (productType == ProductType.energy)
				label.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.12"), schema.amount.ToString("N0"));
			else if ( productType == ProductType.fastgold || productType == ProductType.fastmexp || productType == ProductType.fastmdrop)
				label.text = TimeUtil.GetRemainTimeString(schema.amount*60*60*1000, true);
            else if (productType == ProductType.blueprint)
            {
                if ( schema.rouletteType == (int) BluePrintType.PlayingTanks )
                {
                    label.text = Localizer.LT("code.cashstoreitemwidget.cs.43");
                }
                else if (schema.rouletteType == (int)BluePrintType.Booster)
                {
                    label.text = Localizer.LT("code.cashstoreitemwidget.cs.44");
                }
                else if (schema.rouletteType == (int)BluePrintType.Weapon)
                {
                    label.text = Localizer.LT("code.cashstoreitemwidget.cs.45");
                }
            } else if ( productType == ProductType.monthcard)
				label.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.10"), schema.amount.ToString("N0"));

        }
    }

    /// <summary>
    /// Click handler reached through the message bound in SetSchema; a productType with no branch
    /// does nothing.
    /// </summary>
    void BuyCashStoreItem()
	{
		if ( productType == ProductType.crystal )
			BuyCrystal();
		else if ( productType == ProductType.monthcard )
			BuyCrystalWithCheckingMonthCard();
		else if ( productType == ProductType.gold )
			BuyGold();
		else if ( productType == ProductType.energy )
			BuyEnergy();
		else if ( productType == ProductType.fastplay )
			BuyFastPlay();
		else if ( productType == ProductType.fastgold )
			BuyFastGold();
		else if ( productType == ProductType.fastmexp )
			BuyFastMExp();
		else if ( productType == ProductType.fastmdrop )
			BuyFastMDrop();
		else if ( productType == ProductType.honormerc )
			GoToHonorPub();
        else if (productType == ProductType.blueprint)
			BuyBlueprint();
    }

    /// <summary>
    /// The purchase continues into BuyCrystal only when the server answers OK; any other response
    /// ends it here.
    /// </summary>
    void BuyCrystalWithCheckingMonthCard()
	{
		GameClient.Instance.HasAlreadyPurchasedMonthCard(delegate(ResponseType responseType, JsonData data) {
			if(responseType == ResponseType.OK) {
				BuyCrystal();
				return true;
			}

			return false;
		});
	}

	/// <summary>
	/// Builds three callbacks in reverse order of execution. Event check or direct start, then
	/// eventInfoCallback (login), then GenerateOrderNumber, then generateOrderNumberCallback, then
	/// NtCheckOrder and the SDK, and finally buyCallback with the server's result.
	/// </summary>
	void BuyCrystal()
	{
		GameRequestCallback buyCallback = delegate(ResponseType responseType, JsonData data)
		{
            if (responseType == ResponseType.OK)
            {
                // VIP level and exp are optional in the response; each one present updates the
                // session and refreshes the VIP display and InfoBar.
                if (data.Contains("newVipLevel"))
                {
                    Session.Instance.teamInfo.vipLevel = (int)data["newVipLevel"];
                    CashStoreWindow.ActiveWindow.InvalidateVipLevel();
                    InfoBar.Refresh();
                }

                if (data.Contains("newVipExp"))
                {
                    Session.Instance.teamInfo.vipExp = (int)data["newVipExp"];
                    CashStoreWindow.ActiveWindow.InvalidateVipLevel();
                    InfoBar.Refresh();
                }

				int newCrystal = (int)data["newCrystal"];

				// Gift mails are optional. Any that arrive are appended to the session mail list,
				// which is re-sorted, and the badge is refreshed only while the Camp scene is
				// loaded.
				JsonData giftMails = data.OptArray("giftMails", null);
				if(giftMails != null && giftMails.Count > 0) {
					List<MailSchema> mails = Serialize.deserializeListFromJson<MailSchema>(giftMails);
					if(mails != null) {
						for(int i = 0 ; i < mails.Count ; ++i)
							Session.Instance.teamInfo.mailList.Add(mails[i]);

						// sort by created time
						Session.Instance.teamInfo.sortMailByTime();

						// invalidate mail badge
						if(SceneLoader.Instance.CurrentSceneType == SceneType.Camp)
							MainScene.Instance.InvalidateMailBadge();
					}
				}

				// gain must be computed before the session value is overwritten. Example: 500 held
				// and newCrystal 1,800 give a gain of 1,300, which the notice reports.
				int gain = newCrystal - Session.Instance.teamInfo.crystal;	
				Session.Instance.teamInfo.crystal = newCrystal;
				InfoBar.Refresh();
                VipLevelWidget.Refresh();


                int TotalAmount = gain;
                string message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.20"), TotalAmount);
				if( giftMails != null && giftMails.Count > 0 )
					message += Localizer.LT("code.cashstoreitemwidget.cs.21");

				NoticeWindow.Show(message, NoticeWindow.NoticeType.Crystal);

				{
					// Counts this purchase against the product's event. When the count reaches the
					// per-team limit, the event is dropped and SetSchema redraws the widget
					// without it.
					ServiceEventScheduleSchema eschema = CashStoreWindow.ActiveWindow.GetEventInfoForProductId(schema.productId);
					if ( eschema != null ) {
						eschema.data.iapEventParticipatedNum++;
						if(eschema.data.iapEventParticipatedNum >= eschema.data.iapEventLimitPerTeam) {
							CashStoreWindow.ActiveWindow.RemoveEventInfoForProductId(schema.productId);
							SetSchema(this.schema);
						}
					}
				}

				// When the response names a product, isDouble is cleared and the widget redrawn,
				// so the recommendation sprite hides and the bonus total no longer includes the
				// doubled amount.
				if(data.Contains("productId")){
					string productId = data.OptString("productId", null);
					schema.isDouble=0;
                    SetSchema(this.schema);
				}
               

                return true;
			}

			return false;
		};

		// Takes the server-issued order number and starts the SDK order check with buyCallback as
		// the final step.
		GameRequestCallback generateOrderNumberCallback = delegate(ResponseType responseType, JsonData data)
		{
			if(responseType == ResponseType.OK) {
				string orderNumber = (string)data["orderNumber"];

				NtCheckOrder(orderNumber, buyCallback);

				return true;
			}

			return false;
		};

		// Makes sure the SDK session exists before an order number is requested. onLoginDone is
		// assigned before ntLogin is called, so the handler is already in place when login reports
		// back; a code of 0 continues the purchase and any other code shows an error.
		CashStoreEventInfoWindowCallback eventInfoCallback = delegate {
			if (!BrivoRix.Unity3d.SdkU3d.hasLogin () ) {
				GameObject progOnGameLogin = ProgressWindow.ShowExclusive(Localizer.LT("code.cashstoreitemwidget.cs.55"));
				BrivoRix.Unity3d.SdkU3d.onLoginDone = delegate(int code, string data, string uid, string session) {
					ProgressWindow.HideExclusive(progOnGameLogin);
					if(code == 0) {
						GameClient.Instance.GenerateOrderNumber(schema.productId, generateOrderNumberCallback);
					} else {
						NoticeWindow.Show(Localizer.LT("code.cashstoreitemwidget.cs.56"), NoticeWindow.NoticeType.Error);
					}
				};
				BrivoRix.Unity3d.SdkU3d.ntLogin();
			} else {
				GameClient.Instance.GenerateOrderNumber(schema.productId, generateOrderNumberCallback);
			}
		};


		// With an active event, the server first checks the purchase limit. On OK the event info
		// is shown and the purchase continues after it closes. Otherwise the user is asked, and
		// the purchase continues only if they press OK.
		ServiceEventScheduleSchema eventInfo = CashStoreWindow.ActiveWindow.GetEventInfoForProductId(schema.productId);
		if (eventInfo != null) {
			GameClient.Instance.CheckIapEventLimit(schema.productId, eventInfo._id, delegate(ResponseType responseType, JsonData data) {
				if(responseType == ResponseType.OK) {
					CashStoreEventInfoWindow.Show(eventInfo, delegate () {
						eventInfoCallback();
					});
				} else {
					MessageWindow.Show(Localizer.LT("code.cashstoreitemwidget.cs.23"), delegate(MessageWindowResultType result) {
						if(result == MessageWindowResultType.OK) {
							eventInfoCallback ();
						}
					});
				}

				return true;
			});
		} else {
			eventInfoCallback ();
		}

	}

	/// <summary>
	/// Records the pending order in the _temp fields, starts the 3-second retry coroutine, installs
	/// the completion handler, uploads user info for two specific channels, and then asks the SDK
	/// to check the order. The handler must be set before ntCheckOrder so a fast reply is not
	/// missed.
	/// </summary>
	void NtCheckOrder(string orderNumber, GameRequestCallback buyCallback) {
		GameObject prog = ProgressWindow.ShowExclusive(Localizer.LT("code.cashstoreitemwidget.cs.53"));

		_tempOrderNumber = orderNumber;
		_tempBuyCallback = buyCallback;
		_tempProgressWindow = prog;

		StartCoroutine("ReserveCancelOrderCheck");


		// Clearing the _temp fields and stopping the coroutine first keeps the retry from firing
		// after the SDK has answered.
		BrivoRix.Unity3d.SdkU3d.onOrderCheck = delegate(int code, JsonData orderInfo) {
			_tempOrderNumber = null;
			_tempBuyCallback = null;
			_tempProgressWindow = null;

			StopCoroutine("ReserveCancelOrderCheck");

			ProgressWindow.HideExclusive(prog);

			// Codes 1 and 2 lead to the server buy request for crystal or month card, with
			// buyCallback handling the result. Any other product type sends nothing, and any other
			// code shows an error notice.
			if(code == 1 || code == 2) {
				if( productType == ProductType.crystal )
					GameClient.Instance.BuyCrystalWithUniCash(schema.productId, orderNumber, null, null, false, buyCallback);
				else if( productType == ProductType.monthcard )
					GameClient.Instance.BuyMonthCardWithUniCash(schema.productId, orderNumber, null, null, false, buyCallback);
			} else {
				NoticeWindow.Show(Localizer.LT("code.cashstoreitemwidget.cs.54"), NoticeWindow.NoticeType.Error);
			}
		};

		GameServerInfo info = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
		// When no server info is found, "0" is used for both the host name and the host id.
		string serverName =  info != null ?  info.serverName : "0" ;

		// set user info
		if(BrivoRix.Unity3d.SdkU3d.getChannel() == "uc_platform") {
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_UID", Session.Instance.UserId);
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTID", info != null ? info.serverID.ToString() : "0");
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTNAME", serverName);

			BrivoRix.Unity3d.SdkU3d.ntUpLoadUserInfo();
		} else if(BrivoRix.Unity3d.SdkU3d.getChannel() == "xiaomi_app") {
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_BALANCE", Session.Instance.teamInfo.crystal.ToString());
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_VIP", Session.Instance.teamInfo.vipLevel.ToString());
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_ORG", Session.Instance.teamInfo.joinGuildName);
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
			BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTNAME", serverName);
			
			BrivoRix.Unity3d.SdkU3d.ntUpLoadUserInfo();
		}

		// The SDK session string is attached to the order only when it is non-empty; otherwise
		// orderEtc is left unset.
		string session = BrivoRix.Unity3d.SdkU3d.getPropStr("SESSION");
		BrivoRix.Unity3d.NtOrderInfo ntOrderInfo = new BrivoRix.Unity3d.NtOrderInfo();
		ntOrderInfo.productId = schema.productId;
		ntOrderInfo.orderId = orderNumber;

		if(!string.IsNullOrEmpty(session)) {
			ntOrderInfo.orderEtc = session;
		}

		BrivoRix.Unity3d.SdkU3d.ntCheckOrder(ntOrderInfo);

	}

	/// <summary>
	/// Started by name so that StopCoroutine with the same string can cancel it. After 3 seconds, a
	/// still-set progress window means no SDK reply has arrived yet. The coroutine then hides that
	/// window and calls NtCheckOrder again with the same order, which re-arms this coroutine and
	/// the handler. The check therefore repeats every 3 seconds until the SDK answers.
	/// </summary>
	IEnumerator ReserveCancelOrderCheck() {
		yield return new WaitForSeconds(3f);

		if(_tempProgressWindow == null)
			yield break;

		ProgressWindow.HideExclusive(_tempProgressWindow);
		NtCheckOrder(_tempOrderNumber, _tempBuyCallback);
	}

	/// <summary>
	/// The confirmation shows the crystal price and amount plus bonus. On OK the callback replaces
	/// gold and crystal with the server's totals instead of adding the gain locally.
	/// </summary>
	void BuyGold()
	{
        int TotalAmounnt = schema.amount + schema.bonus;
        string message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.24"), schema.priceCrystal.ToString("N0"), TotalAmounnt.ToString("N0"));
		MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						int newGold = (int)data["newGold"];
						int newCrystal = (int)data["newCrystal"];
						Session.Instance.teamInfo.gold = newGold;
						Session.Instance.teamInfo.crystal = newCrystal;
						InfoBar.Refresh();
                        NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.25"), TotalAmounnt.ToString("N0")), NoticeWindow.NoticeType.Gold);

						return true;
					}

					return false;
				};
	
				GameClient.Instance.BuyGoldWithCrystal(schema.productId, callback);
			}
		}));
	}

	void BuyEnergy()
	{
        // The price text uses crystal when it is positive, otherwise honor points. If neither is
        // positive, the confirmation message stays empty.
        int TotalAmounnt = schema.amount + schema.bonus;
        string message = string.Empty;
        if(schema.priceCrystal > 0)
        {
            message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.26"), schema.priceCrystal.ToString("N0"), TotalAmounnt.ToString("N0"));
        }
        else if(schema.priceHonorPoint > 0)
        {
            message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.27"), schema.priceHonorPoint.ToString("N0"), TotalAmounnt.ToString("N0"));
        }

		MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						// The response must carry energy, crystal and honor point, because all
						// three are read on every OK whichever currency paid.
						int newEnergy = (int)data["newEnergy"];
                        int newCrystal = (int)data["newCrystal"];
                        int newHonorPoint = (int)data["newHonorPoint"];
						Session.Instance.teamInfo.curEnergy = newEnergy;
                        Session.Instance.teamInfo.crystal = newCrystal;
                        Session.Instance.teamInfo.honorPoint = newHonorPoint;
						InfoBar.Refresh();
                        NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.28"), TotalAmounnt.ToString("N0")), NoticeWindow.NoticeType.Info);

                        // The optional reward block is converted back to JSON text and
                        // deserialized into RewardInfo before being applied to the session.
                        RewardInfo rewardInfo = data.Contains("rewardInfo") ? Serialize.deserializeFromJson<RewardInfo>( data["rewardInfo"].ToJson() ) : null;
                        if(rewardInfo != null) {
                            Session.Instance.applyBattleReward(rewardInfo);
                        }
						return true;
					}

					return false;

				};

				GameClient.Instance.BuyEnergyWithCrystal(schema.productId, callback);
			}
		}));
	}

	/// <summary>
	/// Follows the energy pattern, but the server returns a new fast-play expiry time (a long) that
	/// replaces the session value.
	/// </summary>
	void BuyFastPlay()
	{
        int TotalAmounnt = schema.amount + schema.bonus;
        string message = string.Empty;
        if (schema.priceCrystal > 0)
        {
            message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.29"), schema.priceCrystal.ToString("N0"), TotalAmounnt.ToString("N0"));
        }
        else if (schema.priceHonorPoint > 0)
        {
            message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.30"), schema.priceHonorPoint.ToString("N0"), TotalAmounnt.ToString("N0"));
        }

        MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						long newFastPlayExpireTime = (long)data["newFastPlayExpireTime"];
						int newCrystal = (int)data["newCrystal"];
                        int newHonorPoint = (int)data["newHonorPoint"];
						Session.Instance.teamInfo.fastPlayExpireTime = newFastPlayExpireTime;
						Session.Instance.teamInfo.crystal = newCrystal;
                        Session.Instance.teamInfo.honorPoint = newHonorPoint;
						InfoBar.Refresh();
                        NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.31"), TotalAmounnt.ToString("N0")), NoticeWindow.NoticeType.Info);

						return true;
					}

					return false;
				};

				GameClient.Instance.BuyFastPlayWithCrystal(schema.productId, callback);
			}
		}));
	}

	void BuyFastGold()
	{
		// amount counts hours, so the long multiplication turns 3 hours into 10,800,000 ms for the
		// duration text.
		int amount = schema.amount + schema.bonus;

		string message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.32"), schema.priceCrystal.ToString("N0"), Util.GetMultiplierString(schema.rate), TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true));
		// The appended block is a red-tagged warning line followed by the comma-separated names of
		// the flags in schema.type.
		message += "\n\n[FF0000]" + Localizer.LT("code.cashstoreitemwidget.cs.39") + "[-]\n";
		message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);

		MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						long newFastGoldExpireTime = (long)data["newFastGoldExpireTime"];
						int newFastGoldRate = (int)data["newFastGoldRate"];
						int newFastGoldType = (int)data["newFastGoldType"];
						int newCrystal = (int)data["newCrystal"];

						// Expiry, rate, type and crystal all come from the server and overwrite
						// the session, so a purchase over an active boost shows whatever the
						// server decided.
						Session.Instance.teamInfo.fastGoldExpireTime = newFastGoldExpireTime;
						Session.Instance.teamInfo.fastGoldRate = newFastGoldRate;
						Session.Instance.teamInfo.fastGoldType = newFastGoldType;
						Session.Instance.teamInfo.crystal = newCrystal;

						InfoBar.Refresh();

                        NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.33"), Util.GetMultiplierString(schema.rate), 
							TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true)), NoticeWindow.NoticeType.Info);

						return true;
					}

					return false;
				};

				GameClient.Instance.BuyFastGoldWithCrystal(schema.productId, callback);
			}
		}));
	}

	void BuyFastMExp()
	{
		// Same flow as BuyFastGold, using the mercenary-exp keys and request.
		int amount = schema.amount + schema.bonus;

		string message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.34"), schema.priceCrystal.ToString("N0"), Util.GetMultiplierString(schema.rate), 
		                               TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true));
		message += "\n\n[FF0000]" + Localizer.LT("code.cashstoreitemwidget.cs.39") + "[-]\n";
		message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);

		MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						long newFastMExpExpireTime = (long)data["newFastMExpExpireTime"];
						int newFastMExpRate = (int)data["newFastMExpRate"];
						int newFastMExpType = (int)data["newFastMExpType"];
						int newCrystal = (int)data["newCrystal"];

						Session.Instance.teamInfo.fastMExpExpireTime = newFastMExpExpireTime;
						Session.Instance.teamInfo.fastMExpRate = newFastMExpRate;
						Session.Instance.teamInfo.fastMExpType = newFastMExpType;
						Session.Instance.teamInfo.crystal = newCrystal;

						InfoBar.Refresh();
				
						NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.35"), Util.GetMultiplierString(schema.rate), 
						                                  TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true)), NoticeWindow.NoticeType.Info);

						return true;
					}

					return false;
				};

				GameClient.Instance.BuyFastMExpWithCrystal(schema.productId, callback);
			}
		}));
	}

	void BuyFastMDrop()
	{
		// Same flow as BuyFastGold, using the mercenary-drop keys and request.
		int amount = schema.amount + schema.bonus;

		string message = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.36"), schema.priceCrystal.ToString("N0"), Util.GetMultiplierString(schema.rate), 
		                               TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true));
		message += "\n\n[FF0000]" + Localizer.LT("code.cashstoreitemwidget.cs.39") + "[-]\n";
		message += FastItemTypeFlag.CommaSeperatedString(schema.type, true);

		MessageWindow.Show(message, new MessageWindowCallback((MessageWindowResultType result) => {
			if ( result == MessageWindowResultType.OK ) {
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
				{
					if(responseType == ResponseType.OK) {
						long newFastMDropExpireTime = (long)data["newFastMDropExpireTime"];
						int newFastMDropRate = (int)data["newFastMDropRate"];
						int newFastMDropType = (int)data["newFastMDropType"];
						int newCrystal = (int)data["newCrystal"];

						Session.Instance.teamInfo.fastMDropExpireTime = newFastMDropExpireTime;
						Session.Instance.teamInfo.fastMDropRate = newFastMDropRate;
						Session.Instance.teamInfo.fastMDropType = newFastMDropType;
						Session.Instance.teamInfo.crystal = newCrystal;

						InfoBar.Refresh();
                        NoticeWindow.Show(string.Format(Localizer.LT("code.cashstoreitemwidget.cs.37"), Util.GetMultiplierString(schema.rate), 
						                                  TimeUtil.GetRemainTimeString(amount * 60L * 60L * 1000L, true)), NoticeWindow.NoticeType.Info);

						return true;
					}

					return false;
				};

				GameClient.Instance.BuyFastMDropWithCrystal(schema.productId, callback);
			}
			
		}));

	}

    void BuyBlueprint()
    {
        // The blueprint kind text comes from rouletteType as in SetAmountLabel and stays empty
        // when no type matches; the price shown is priceGold.
        string rouleToRegulatorType = String.Empty;
        if( schema.rouletteType == (int) BluePrintType.PlayingTanks )
        {
            rouleToRegulatorType = Localizer.LT("code.cashstoreitemwidget.cs.43");
        }
        else if(schema.rouletteType == (int) BluePrintType.Booster)
        {
            rouleToRegulatorType = Localizer.LT("code.cashstoreitemwidget.cs.44");
        }
        else if(schema.rouletteType == (int) BluePrintType.Weapon)
        {
            rouleToRegulatorType = Localizer.LT("code.cashstoreitemwidget.cs.45");
        }

        string rouleExplainMessage = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.50"), schema.priceGold.ToString("N0"), rouleToRegulatorType);

        MessageWindow.Show(rouleExplainMessage, new MessageWindowCallback((MessageWindowResultType result) => {
            if (result == MessageWindowResultType.OK)
            {
                GameRequestCallback callback = delegate (ResponseType responseType, JsonData data)
                {
                    if (responseType == ResponseType.OK)
                    {
                        int newGold = (int)data["newGold"];
                        // The added item is deserialized from the response and passed through
                        // applyItemRewards. The reward window then shows the first entry of the
                        // returned list, so that list is expected to be non-empty.
                        ItemSchema specBluePrint = Serialize.deserializeFromJson<ItemSchema>(data["addedItem"].ToJson());

                        Session.Instance.teamInfo.gold = newGold;
                        InfoBar.Refresh();


                        List<ItemSchema> items = new List<ItemSchema>();
                        items.Add(specBluePrint);
                        List<ItemSchema> itemSchemaList = Session.Instance.applyItemRewards(items);

                        RewardWindow.Show_Item((int)itemSchemaList[0].itemType, itemSchemaList[0].numItems, itemSchemaList[0].randSeed, delegate ()
                        {

                        });


                        return true;
                    }

                    return false;
                };

                GameClient.Instance.BuyBlueprintWithGold(schema.productId, callback);
            }
        }));
    }

    /// <summary>
    /// On OK the store window is hidden, the Gotcha scene parameters are fetched, and the Gotcha
    /// scene is loaded.
    /// </summary>
    void GoToHonorPub()
	{
        MessageWindow.Show(Localizer.LT("code.cashstoreitemwidget.cs.38"), new MessageWindowCallback((MessageWindowResultType result) =>
        {
            if (result == MessageWindowResultType.OK)
            {
				CashStoreWindow.Hide();
				GotchaSceneParams param =  SceneParam.Instance<GotchaSceneParams>();
				SceneLoader.Instance.Load(SceneType.Gotcha, null);
            }
        }));
			
	}

    /// <summary>
    /// Month cards show their duration and bonus in a large notice. Other products show event info
    /// only when an event is registered for the product id.
    /// </summary>
    void ShowEventInfo()
    {
        if (productType == ProductType.monthcard)
        {
            string monthcardExplainMessage = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.59"), schema.duration, schema.bonus);
            NoticeWindow.ShowLarge(monthcardExplainMessage, NoticeWindow.NoticeType.Info);
        }
        else
        {
            ServiceEventScheduleSchema eschema = CashStoreWindow.ActiveWindow.GetEventInfoForProductId(schema.productId);
            if (eschema != null)
            {
                CashStoreEventInfoWindow.Show(eschema, delegate () {
                });
            }
        }
    }
}
