/*
 * Shows the team's currencies, energy, honor and remodel points on UILabels and lets the player
 * buy energy or gold with crystals. Every live bar registers itself in a shared static list, and
 * Refresh redraws each active bar from Session.Instance.teamInfo. Each bar caches the last value
 * it drew, so labels are rewritten and registered InfoBarValueHandler instances are notified only
 * when a value differs. A coroutine flips the energy label between the energy count and the refill
 * countdown. The buy flows ask for confirmation, call the server, copy the returned totals into
 * teamInfo and then call Refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Core.Reward;
using LitJson;

public class InfoBar : MonoBehaviour
{
    /// <summary>
    /// Any is not tied to one field; it tells handlers to recompute whatever value they track.
    /// </summary>
    public enum ValueType
    {
        Gold,
        Energy,
        Crystal,
        HonorPoint,
        RemodelPoint,
        ColosseumCoin,
        SurvivalCoin,
        GuildCoin,
        Any
    }

    /// <summary>
    /// Seconds between flips of the energy label; zero or less means the coroutine is never
    /// started, so the label never shows the countdown.
    /// </summary>
    public float timerSwitchDelay = 3.0f;
    public UILabel labelEnergy;
    public UILabel labelGold;
    public UILabel labelCrystal;
    public UILabel labelHonorPoint;
    public UILabel labelColosseumCoin;
    public UILabel labelSurvivalCoin;
    public UILabel labelGuildCoin;
    public UILabel labelRemodelPointOfTrainingScene;
    public UILabel labelRemodelTimeOfTrainingScene;
    public bool shortenHonorPoint = false;
    public GameObject holderUseEnergyWidget;
    public GameObject prefabUseEnergyWidget;
    public GameObject backButton;
    public GameObject optionButton;

    #region Back up value

    /// <summary>
    /// Last values written to the labels; -1 never matches a real value, so the first Invalidate
    /// draws and notifies for each field.
    /// </summary>
    private int _energy = -1;
    private int _gold = -1;
    private int _crystal = -1;
    private int _honorPoint = -1;
    private int _coloCoin = -1;
    private int _survCoin = -1;
    private int _guildCoin = -1;
    private int _remodelPoint = -1;

    #endregion

    #region Pop InfoBar to Front

    /// <summary>
    /// True while the energy label should show the refill countdown instead of the count; flipped
    /// by RunTimerSwitcher.
    /// </summary>
    private bool _showTimer = false;
    /// <summary>
    /// How far PopInfoBarToFront moved the bar on z, kept so RestoreInfoBarToBack can move it back
    /// by the same amount.
    /// </summary>
    private float zOffset = 0f;

    #endregion

    /// <summary>
    /// Shared by all bars: Start adds each bar and OnDestroy removes it.
    /// </summary>
    static List<InfoBar> _infobars = new List<InfoBar>();
    static List<InfoBarValueHandler> _valueHandlers =
        new List<InfoBarValueHandler>();

    /// <summary>
    /// Returns the first registered bar that is active in the hierarchy, or null when none is.
    /// </summary>
    public static InfoBar VisibleInfoBar {
        get {
            foreach (var infoBar in _infobars) {
                if (infoBar.gameObject.activeInHierarchy) {
                    return infoBar;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Unlike VisibleInfoBar this checks activeSelf, so a bar under an inactive parent still counts
    /// and is redrawn.
    /// </summary>
    public static void Refresh()
    {
        int count = 0;
        foreach (var ib in _infobars) {
            if (ib.gameObject.activeSelf) {
                ib.Invalidate ();
                ++count;
            }
        }
        // With no active bar nothing would notify the handlers, so they get an Any event and each
        // one recomputes its own value.
        if (count == 0) {
            OnValueChanged (ValueType.Any);
        }
    }

    public static void Hide()
    {
        foreach (var ib in _infobars) {
            if (ib.gameObject.activeSelf) {
                ib.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Ignores duplicates, so one handler is never notified twice for the same change.
    /// </summary>
    public static void AddValueHandler(InfoBarValueHandler handler)
    {
        if (_valueHandlers.Contains(handler)) {
            return;
        }
        _valueHandlers.Add(handler);
    }

    public static void RemoveValueHandler(InfoBarValueHandler handler)
    {
        _valueHandlers.Remove(handler);
    }

    // Use this for initialization
    void Start()
    {
        _showTimer = false;

        // Brings energy and remodel points up to date before the first draw.
        Session.Instance.UpdateEnergy();
        Session.Instance.UpdateRemodelPoint();

        Invalidate ();
        // The bar joins the list only after its first draw, so Refresh cannot reach it before
        // Start has run.
        _infobars.Add(this);
    }

    void OnDestroy()
    {
        _infobars.Remove(this);
    }

    void OnEnable()
    {
        // Unity stops a behaviour's coroutines when its object is disabled, so starting the loop
        // here restarts it on each enable.
        if (timerSwitchDelay > 0) {
            StartCoroutine(RunTimerSwitcher());
        }
    }

    void BuyEnergy()
    {
        StoreBuyEnergy();
    }

    /// <summary>
    /// Static so other screens can start the energy purchase without a bar instance.
    /// </summary>
    public static void StoreBuyEnergy()
    {
        int buyEnergyTimes = Session.Instance.teamInfo.buyEnergyTimes;
        
        //the origin times
        int maxBuyEnergyTimes = ShopDataManger.GetInstance().BuyEnergyMaxTimes;
        
        //Add vip privilege
        VipDetialsInfo vipDetialsInfo = VipDetialsData.Instance.FindVipDetialsInfo(Session.Instance.teamInfo.vipLevel);
        // VIP level adds extra purchases; for example a base of 5 and a VIP bonus of 3 allow 8 a
        // day.
        if(vipDetialsInfo != null)
        {
            maxBuyEnergyTimes += vipDetialsInfo.energyBuyTimes;
        }
        
        DateTime lastBuyTime = TimeUtil.ConvertToDateTime(
            TimeUtil.ConvertServerTickToLocalTick(Session.Instance.teamInfo.lastBuyEnergyTime));
        DateTime now = System.DateTime.Now;
        // The stored count belongs to the day of the last purchase; when the day of month differs
        // from today the count is treated as zero.
        if (lastBuyTime.Day != now.Day) {
            buyEnergyTimes = 0;
        }
        
        // At the daily limit an error notice is shown and no confirmation or request follows.
        if (buyEnergyTimes >= maxBuyEnergyTimes) {
            NoticeWindow.Show(Localizer.LT("code.infobar.cs13"), NoticeWindow.NoticeType.Error);
            return;
        }
        
        int curBuyEnergyCrystalCostCount = ShopDataManger.GetInstance().EnergyCostCrystalList.Count;
        int crystalCost;
        // The cost list is indexed by purchases made today and clamps to its last entry; with
        // costs [10, 20, 50], purchase counts 0, 2 and 5 cost 10, 50 and 50.
        if (buyEnergyTimes >= curBuyEnergyCrystalCostCount) {
            crystalCost = ShopDataManger.GetInstance().EnergyCostCrystalList[curBuyEnergyCrystalCostCount - 1];
        } else {
            crystalCost = ShopDataManger.GetInstance()
                .EnergyCostCrystalList[buyEnergyTimes];
        }
        
        string message = string.Format(Localizer.LT("code.infobar.cs12"), crystalCost,
                                    ShopDataManger.GetInstance().EnergyAdded);
        
        // The request is sent only if the player presses Ok; any other result closes the dialog
        // and nothing changes.
        MessageWindowEx.Show(message, delegate (MessageWindowResultType result) {
            if (result == MessageWindowResultType.Ok) {
                GameRequestCallback request = delegate(ResponseType responseType, JsonData data) {
                    // The server reply holds the new totals, which overwrite the local team info
                    // instead of being computed on the client.
                    if (responseType == ResponseType.OK) {
                        int newCrystal = (int)data["newCrystal"];
                        int newEnergy = (int)data["newEnergy"];
                        long newLastUseEnergyTime = (long)data["newLastUseEnergyTime"];
                        long curLastBuyEnergyTime = (long)data["lastBuyEnergyTime"];
                        int curBuyEnergyTimes = (int)data["buyEnergyTimes"];
                        
                        Session.Instance.teamInfo.crystal = newCrystal;
                        Session.Instance.teamInfo.curEnergy = newEnergy;
                        Session.Instance.teamInfo.lastUseEnergyTime = newLastUseEnergyTime;
                        Session.Instance.teamInfo.lastBuyEnergyTime = curLastBuyEnergyTime;
                        Session.Instance.teamInfo.buyEnergyTimes = curBuyEnergyTimes;
                        
                        // Refresh runs before the optional reward is applied.
                        InfoBar.Refresh ();

                        RewardInfo rewardInfo = data.Contains("rewardInfo") 
                            ? Serialize.deserializeFromJson<RewardInfo>(data["rewardInfo"].ToJson(false, true)) : null;
    
                        if (rewardInfo != null) {
                            Session.Instance.applyBattleReward(rewardInfo);
                        }

                        NoticeWindow.Show(string.Format(
                                      Localizer.LT("code.cashstoreitemwidget.cs.28"),
                                      ShopDataManger.GetInstance().EnergyAdded.ToString()),
                            NoticeWindow.NoticeType.Info);                        
                        return true;
                    }
                    return false;
                };
                GameClient.Instance.RechargeEnergy(request);
            }
        }, "Icon_Energy");
    }

    /// <summary>
    /// Same flow as BuyEnergy, using the gold limits, cost list and server call.
    /// </summary>
    void BuyGold()
    {
        StoreBuyGold();
    }

    public static void StoreBuyGold()
    {
        //the history bought times.
        int buyGoldTimes = Session.Instance.teamInfo.buyGoldTimes;
        //The origin max buy gold times.
        int maxBuyGoldTimes = ShopDataManger.GetInstance().BuyGoldMaxTimes;
        
        VipDetialsInfo vipDetialsInfo = VipDetialsData.Instance.FindVipDetialsInfo(Session.Instance.teamInfo.vipLevel);
        if(vipDetialsInfo != null)
        {
            maxBuyGoldTimes += vipDetialsInfo.goldBuyTimes;
        }
        
        DateTime lastBuyTime = TimeUtil.ConvertToDateTime(
            TimeUtil.ConvertServerTickToLocalTick(Session.Instance.teamInfo.lastBuyGoldTime));
        DateTime now = System.DateTime.Now;
        // Same day-of-month reset as the energy purchase, using the last gold purchase time.
        if (lastBuyTime.Day != now.Day) {
            buyGoldTimes = 0;
        }
        
        if (buyGoldTimes >= maxBuyGoldTimes) {
            NoticeWindow.Show(Localizer.LT("code.infobar.cs13"), NoticeWindow.NoticeType.Error);
            return;
        }
        
        int curBuyGoldCrystalCostCount = ShopDataManger.GetInstance().GoldCostCrystalList.Count;
        int crystalCost;
        // Clamps to the last cost entry once the count passes the list, as in StoreBuyEnergy.
        if (buyGoldTimes >= curBuyGoldCrystalCostCount) {
            crystalCost = ShopDataManger.GetInstance().GoldCostCrystalList[curBuyGoldCrystalCostCount - 1];
        } else {
            crystalCost = ShopDataManger.GetInstance().GoldCostCrystalList[buyGoldTimes];
        }
        
        string message = string.Format(Localizer.LT("code.infobar.cs11"), crystalCost,
                                    ShopDataManger.GetInstance().GoldAdded);
        MessageWindowEx.Show(message, delegate (MessageWindowResultType result) {
            if (result == MessageWindowResultType.Ok) {
                GameRequestCallback request = delegate(ResponseType responseType, JsonData data) {
                    if (responseType == ResponseType.OK) {
                        int newCrystal = (int)data["newCrystal"];            
                        int newGold = (int)data["newGold"];                                        
                        long newLastBuyGoldTime = (long)data["lastBuyGoldTime"];
                        int newBuyGoldTimes = (int)data["buyGoldTimes"];
                        
                        Session.Instance.teamInfo.crystal = newCrystal;
                        Session.Instance.teamInfo.gold = newGold;
                        Session.Instance.teamInfo.lastBuyGoldTime = newLastBuyGoldTime;
                        Session.Instance.teamInfo.buyGoldTimes = newBuyGoldTimes;
                        
                        InfoBar.Refresh ();

                        RewardInfo rewardInfo = data.Contains("rewardInfo") 
                            ? Serialize.deserializeFromJson<RewardInfo>(data["rewardInfo"].ToJson(false, true)) : null;
    
                        if (rewardInfo != null) {
                            Session.Instance.applyBattleReward(rewardInfo);
                        }

                        NoticeWindow.Show(string.Format(
                                      Localizer.LT("code.cashstoreitemwidget.cs.25"),
                                      ShopDataManger.GetInstance().GoldAdded.ToString()),
                            NoticeWindow.NoticeType.Info);
                        return true;
                    }
                    return false;
                };
                GameClient.Instance.RechargeGold(request);
            }
        }, "Common_Coin");
    }

    /// <summary>
    /// Redraws the labels this bar has, compares each value with its cache and notifies the
    /// handlers for each value that differs; does nothing until teamInfo exists.
    /// </summary>
    private void Invalidate()
    {
        if (Session.Instance.teamInfo == null) {
            return;
        }
    
        if (labelEnergy != null) {
            
            // This check runs before the cache update below, so after a change it fires and the
            // else branch draws the new count.
            if (_energy != Session.Instance.teamInfo.curEnergy) {
                OnValueChanged (ValueType.Energy);
            }
        
            // The countdown shows only in timer mode, when energy is unchanged since the last draw
            // and not full; otherwise the count is drawn.
            if (_showTimer && _energy == Session.Instance.teamInfo.curEnergy
                && Session.Instance.teamInfo.isFullEnergy() == false) {
                long remainedTime = Session.Instance.GetRemainedEnergyTime();
                // The colour tag draws the countdown in light grey.
                labelEnergy.text = string.Format("[d5d5d5]{0}[-]", TimeUtil.TickToMinAndSec(remainedTime));    
            }
            else {
                // The shown maximum adds the current VIP energy bonus, for example 120 + 20 drawn
                // as 95/140.
                int vipAdded = 0;
                VipDetialsInfo cur = VipDetialsData.Instance.FindCurVipDetialsInfo();
                
                if ( cur != null)
                {
                    vipAdded = cur.energyAdded;
                }
                labelEnergy.text = string.Format("{0}/{1}",
                                                 Session.Instance.teamInfo.curEnergy.ToString("N0"),
                                                 (Session.Instance.teamInfo.getMaxEnergy() + vipAdded).ToString("N0") );
                _energy = Session.Instance.teamInfo.curEnergy;
            }
        }
        
        // The remodel time label is written in both branches together with the point label.
        if (labelRemodelPointOfTrainingScene != null) {    
            
            if (_remodelPoint != Session.Instance.teamInfo.curRemodelPoint) {
                OnValueChanged (ValueType.RemodelPoint);
            }
            int max = Session.Instance.teamInfo.getMaxRemodelPoint();
            // When full, the point label shows max/max and the timer reads 00:00 instead of a
            // countdown.
            if (Session.Instance.teamInfo.isFullRemodelPoint() == false) {
                labelRemodelPointOfTrainingScene.text = string.Format("{0}/{1}",
                                                 Session.Instance.teamInfo.curRemodelPoint, max);
               
                long remainedTime = Session.Instance.GetRemainedRemodelPointTime();
                labelRemodelTimeOfTrainingScene.text = string.Format("{0}", TimeUtil.TickToMinAndSec(remainedTime));
              
            } else {
                labelRemodelPointOfTrainingScene.text = string.Format("{0}/{1}", max, max );
                labelRemodelTimeOfTrainingScene.text = string.Format("{0}", "00:00");
            }
        }    
        
        // Currency caches update even when their label is not set, so handlers are notified once
        // per change on any bar.
        if (_gold != Session.Instance.teamInfo.gold) {
            if (labelGold != null) {
                labelGold.text = Session.Instance.teamInfo.gold.ToString("N0");
            }
            _gold = Session.Instance.teamInfo.gold;
            OnValueChanged (ValueType.Gold);
        }
        
        if (_crystal != Session.Instance.teamInfo.crystal) {
            if (labelCrystal != null) {
                labelCrystal.text = Session.Instance.teamInfo.crystal.ToString("N0");
            }
            _crystal = Session.Instance.teamInfo.crystal;
            OnValueChanged (ValueType.Crystal);
        }
        
        if (_coloCoin != Session.Instance.teamInfo.coloCoin) {
            if (labelColosseumCoin != null) {
                labelColosseumCoin.text = Session.Instance.teamInfo.coloCoin.ToString("N0");
            }
            _coloCoin = Session.Instance.teamInfo.coloCoin;
            OnValueChanged (ValueType.ColosseumCoin);
        }

        if (_survCoin != Session.Instance.teamInfo.survCoin) {
            if (labelSurvivalCoin != null) {
                labelSurvivalCoin.text = Session.Instance.teamInfo.survCoin.ToString("N0");
            }
            _survCoin = Session.Instance.teamInfo.survCoin;
            OnValueChanged (ValueType.SurvivalCoin);
        }

        if (_guildCoin != Session.Instance.teamInfo.guildCoin) {
            if (labelGuildCoin != null) {
                labelGuildCoin.text = Session.Instance.teamInfo.guildCoin.ToString("N0");
            }
            _guildCoin = Session.Instance.teamInfo.guildCoin;
            OnValueChanged (ValueType.GuildCoin);
        }
        
        if (_honorPoint != Session.Instance.teamInfo.honorPoint) {
            if (labelHonorPoint != null) {
                // The shortened form drops the maximum and uses grouped digits.
                if (shortenHonorPoint) {
                    labelHonorPoint.text =
                        Session.Instance.teamInfo.honorPoint.ToString("N0");                        
                }
                else {
                    labelHonorPoint.text = string.Format ("{0}/{1}",
                                                      Session.Instance.teamInfo.honorPoint.ToString(),
                                                      Session.Instance.teamInfo.getMaxHonorPoint());
                }
            }
            _honorPoint = Session.Instance.teamInfo.honorPoint;
            OnValueChanged (ValueType.HonorPoint);
        }
    }
    
    /// <summary>
    /// Indexes the list instead of using foreach, so a handler that adds or removes handlers during
    /// the call does not throw.
    /// </summary>
    static void OnValueChanged(ValueType valueType)
    {
        for (int i = 0; i < _valueHandlers.Count; ++i) {
            _valueHandlers[i].OnValueChanged(valueType);
        }
    }
    
    #region Pop InfoBar to Front

    /// <summary>
    /// Runs until the object is disabled or destroyed; it only flips the flag, and the label
    /// changes on the next Invalidate.
    /// </summary>
    IEnumerator RunTimerSwitcher()
    {
        while (true) {
            yield return new WaitForSeconds (timerSwitchDelay);
            _showTimer = !_showTimer;
        }
    }
    
    /// <summary>
    /// Moves the bar and its option and back buttons by the same offset so the bar reaches depth z;
    /// for example z at -5 and target -20 give an offset of -15.
    /// </summary>
    public void PopInfoBarToFront(float z)
    {
        // The offset is recomputed from the current position, so a second call replaces the first
        // and a restore undoes only the last shift.
        zOffset = z - this.transform.localPosition.z;
        
        Vector3 curPos = this.transform.localPosition;
        curPos.z += zOffset;
        this.transform.localPosition = curPos;
        
        if (optionButton != null) {
            Vector3 curOptionButtonPos = optionButton.transform.localPosition;
            curOptionButtonPos.z += zOffset;
            optionButton.transform.localPosition = curOptionButtonPos;
        }
        
        if (backButton != null) {
            Vector3 curBackButtonPos = backButton.transform.localPosition;
            curBackButtonPos.z += zOffset;
            backButton.transform.localPosition = curBackButtonPos;
        }
    }
    
    /// <summary>
    /// Reverses the last PopInfoBarToFront shift on the bar and both buttons, then clears the
    /// offset so calling it again moves nothing.
    /// </summary>
    public void RestoreInfoBarToBack()
    {
        Vector3 curPos = this.transform.localPosition;
        curPos.z -= zOffset;
        this.transform.localPosition = curPos;
        
        if (optionButton != null) {
            Vector3 curOptionButtonPos = optionButton.transform.localPosition;
            curOptionButtonPos.z -= zOffset;
            optionButton.transform.localPosition = curOptionButtonPos;
        }
        
        if (backButton != null) {
            Vector3 curBackButtonPos = backButton.transform.localPosition;
            curBackButtonPos.z -= zOffset;
            backButton.transform.localPosition = curBackButtonPos;
        }
        
        zOffset = 0f;
    }
    
    #endregion
}
