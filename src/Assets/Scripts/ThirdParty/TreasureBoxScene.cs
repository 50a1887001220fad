/*
 * Runs the treasure-box draw screen. After load it asks the server for draw info, keeps the
 * counters and prices in private fields, and redraws the labels through Invalidate. A single draw
 * is free while free draws remain and the server cooldown has passed; otherwise it costs gold, as
 * the ten-draw always does, and both check the cached gold before sending. On a successful reply
 * the box shakes for 1.5 seconds with input blocked, then the reply is applied to the session and
 * the rewards window opens, whose one-more-time answer repeats the same kind of draw. A
 * once-per-second coroutine keeps the free price and cooldown labels current and refetches
 * everything once the server reset tick is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TreasureBoxScene : UnifiedSceneBase
{
/* singleton */
    private static TreasureBoxScene _instance;

    /// <summary>
    /// Finds the scene object on first access and caches it; it stays null while no such object
    /// exists in the loaded scenes.
    /// </summary>
    public static TreasureBoxScene Instance
    {
        get
        {
            if (_instance == null)
                _instance = (TreasureBoxScene)GameObject.FindObjectOfType(typeof(TreasureBoxScene));
            return _instance;
        }
    }
    public override SceneType SceneType { get { return SceneType.TreasureBox; } }

    public UILabel labelFreeGotchaCount;
    public UILabel labelRechargeTime;
    public UILabel labelGotchaPrice;
    public UILabel labelGotcha10Price;
    public GameObject box;
    public GameObject box10;
    
    private int _goldGotchaPrice;
    private int _goldGotcha10Price;
    /// <summary>
    /// -1 marks values not yet received from the server; CanUseFreeGotcha treats a remaining count
    /// of -1 as no free draw.
    /// </summary>
    private int _freeGoldGotchaNumPerDay = -1;
    private int _remainedGoldGotcha = -1;
    /// <summary>
    /// Both times are server ticks, compared against TimeUtil.GetCurrentServerTick.
    /// </summary>
    private long _nextGoldGotchaTime = -1;
    private long _nextGoldGotchaResetTime = -1;

    protected override void OnPreLoad()
    {
        // Placeholders stay until the first server reply fills the labels through Invalidate.
        labelFreeGotchaCount.text = "-";
        labelRechargeTime.text = "-";
        labelGotchaPrice.text = "-";
        labelGotcha10Price.text = "-";
    }

    protected override void OnPostLoad()
    {
        RefreshGoldGotchaInfo();
    }

    protected override void OnClose()
    {
    }

    private void RefreshGoldGotchaInfo()
    {
        // On any non-OK response the callback returns false without touching the cached fields or
        // the labels.
        GameClient.Instance.GetGoldGotchaInfo(new GameRequestCallback((ResponseType responseType, JsonData data) =>
            {
                if (responseType != ResponseType.OK)
                    return false;

                long curTick = (long)data["curTick"];
                // The clock is synced before the ticks are stored, so later comparisons with
                // GetCurrentServerTick use the server's timeline.
                TimeManager.Instance.SyncTick(curTick);
                _remainedGoldGotcha = (int)data["remainedGoldGotcha"];
                _nextGoldGotchaTime = (long)data["nextGoldGotchaTime"];
                _nextGoldGotchaResetTime = (long)data["nextGoldGotchaResetTime"];
                _freeGoldGotchaNumPerDay = (int)data["freeGoldGotchaNumPerDay"];
                _goldGotchaPrice = (int)data["goldGotchaPrice"];
                _goldGotcha10Price = (int)data["goldGotcha10Price"];

                // Invalidate also restarts RefreshTimer, which is what starts the countdown loop
                // after each fetch.
                Invalidate();

                return true;
            }));
    }

    private void GoldGotcha()
    {
        // The free decision is made here on the client and sent with the request; when it is
        // false, cached gold below the single-draw price raises NotEnoughGold and sends nothing.
        bool useFree = CanUseFreeGotcha();
        if (useFree == false)
        {
            if (Session.Instance.teamInfo.gold < _goldGotchaPrice)
            {
                GameClient.Instance.ForceHandleSpecifiedError("NotEnoughGold", string.Empty);
                return;
            }
        }

        GameClient.Instance.GoldGotcha(useFree, new GameRequestCallback((ResponseType responseType, JsonData data) =>
        {
            if (responseType == ResponseType.OK)
            {
                // The reply is applied only after the shake ends, so counters, gold, monsters and
                // the reward window all change together.
                StartCoroutine(ShakeBox(box, 1.5f,
                    () => { 
                        ApplyGotchaResponse(data);
                        ShowRewards(data, false);
                    }));
                return true;
            }

            return false;
        }));
    }
    
    /// <summary>
    /// The ten-draw has no free path and always checks gold against the ten-draw price.
    /// </summary>
    private void GoldGotcha10()
    {
        if (Session.Instance.teamInfo.gold < _goldGotcha10Price)
        {
            GameClient.Instance.ForceHandleSpecifiedError("NotEnoughGold", string.Empty);
            return;
        }

        GameClient.Instance.GoldGotcha10(new GameRequestCallback((ResponseType responseType, JsonData data) =>
        {
            if (responseType == ResponseType.OK)
            {
                StartCoroutine(ShakeBox(box10, 1.5f,
                    () => { 
                        ApplyGotchaResponse(data);
                        ShowRewards(data, true);
                    }));
                return true;
            }

            return false;
        }));
    }

    private void ApplyGotchaResponse(JsonData data)
    {
        // Each section is applied only if its key is present, so a reply may carry any subset.
        // Only the remaining count and next free time are updated here; the reset tick, daily
        // allowance and prices keep the values from the last RefreshGoldGotchaInfo.
        if (data.Contains("remainedGoldGotcha"))
        {
            _remainedGoldGotcha = (int)data["remainedGoldGotcha"];
            _nextGoldGotchaTime = (long)data["nextGoldGotchaTime"];
            Invalidate();
        }

        if (data.Contains("newGold"))
        {
            // Gold is replaced with the server's total rather than adjusted locally, then the top
            // bar is redrawn.
            Session.Instance.teamInfo.gold = (int)data["newGold"];
            InfoBar.Refresh();
        }

        if (data.Contains("addedItems"))
        {
            List<Core.ItemSchema> acquiredItems = Serialize.deserializeListFromJson<Core.ItemSchema>(data["addedItems"]);
            List<Core.ItemSchema> adjustedItems = Session.Instance.applyItemRewards(acquiredItems);
        }
        
        if (data.Contains("addedMonsters"))
        {
            List<Core.MonsterInfo> acquiredMonsters = new List<Core.MonsterInfo>();
            JsonData monsters = data["addedMonsters"];
            for (int i = 0; i < monsters.Count; i++)
            {
                Core.MonsterInfo monster = Serialize.deserializeFromJson<Core.MonsterInfo>(monsters[i].ToJson(false, true));
                // Each monster is flagged new, added to the team and refreshed by its id, in reply
                // order.
                monster.isNew = true;
                Session.Instance.teamInfo.addMonster(monster, true);
				Session.Instance.teamInfo.refreshMonster( monster._id );
                acquiredMonsters.Add(monster);
            }
        }
    }
    
    /// <summary>
    /// One reward row from the reply's rewards array, filled by field name during deserialization.
    /// </summary>
    [Serializable]
    public class RewardInfo
    {
        public string type;
        public int value;
        public int count;
    }
    
    private void ShowRewards(JsonData data, bool isGoldGotcha10)
    {
        if (data.Contains("rewards"))
        {
            List<RewardInfo> rewardList = Serialize.deserializeListFromJson<RewardInfo>(data["rewards"]);
            // The window gets the price of the same draw kind; choosing one more time reruns
            // GoldGotcha or GoldGotcha10, which redo their own free and gold checks.
            int price = isGoldGotcha10 ? _goldGotcha10Price : _goldGotchaPrice;
            TreasureBoxRewardWindow.Show(rewardList, price, (oneMoreTime) =>
                { 
                    if (oneMoreTime)
                    {
                        if (isGoldGotcha10)
                            GoldGotcha10();
                        else
                            GoldGotcha();
                    }
                });
        }
    }

    private void Invalidate()
    {
        // Shows free draws left over the daily allowance, e.g. 2/5 with two of five left.
        labelFreeGotchaCount.text = string.Format("{0}/{1}", _remainedGoldGotcha, _freeGoldGotchaNumPerDay);

        InvalidateGotchaPrice();
        InvalidateRechargeTimer();

        // Prices are shown negated, e.g. a price of 300 reads -300.
        labelGotcha10Price.text = (-_goldGotcha10Price).ToString();

        // The timer is stopped and started by name so that only one loop runs; stopping by name
        // only finds coroutines started by name.
        StopCoroutine("RefreshTimer");
        StartCoroutine("RefreshTimer");
    }

    private void InvalidateGotchaPrice()
    {
        if (CanUseFreeGotcha())
        {
            labelGotchaPrice.text = Localizer.LT("code.treasureboxscene.cs.1");
        }
        else
        {
            labelGotchaPrice.text = (-_goldGotchaPrice).ToString();
        }
    }

    private void InvalidateRechargeTimer()
    {
        // A countdown appears only while a free draw remains but is still cooling down; when a
        // draw is ready, or none remain, a fixed localized text is shown instead.
        if (CanUseFreeGotcha() || _remainedGoldGotcha <= 0)
        {
            labelRechargeTime.text = Localizer.LT("code.treasureboxscene.cs.2");
        }
        else
        {
            long remainTime = _nextGoldGotchaTime - TimeUtil.GetCurrentServerTick();
            labelRechargeTime.text = TimeUtil.TickToMinAndSec(remainTime);
        }
    }

    /// <summary>
    /// A free draw needs at least one remaining and the server clock at or past
    /// _nextGoldGotchaTime; with the -1 defaults the answer is false.
    /// </summary>
    private bool CanUseFreeGotcha()
    {
        if (_remainedGoldGotcha <= 0)
            return false;

        if (TimeUtil.GetCurrentServerTick() < _nextGoldGotchaTime)
            return false;
        
        return true;
    }

    /// <summary>
    /// Polls once per second. When the reset tick is reached it refetches and ends, and the
    /// refetch's Invalidate starts a new loop.
    /// </summary>
    IEnumerator RefreshTimer()
    {
        while (true)
        {
            if (TimeUtil.GetCurrentServerTick() >= _nextGoldGotchaResetTime)
            {
                RefreshGoldGotchaInfo();
                
                yield break;
            }
            else
            {
                InvalidateRechargeTimer();
                InvalidateGotchaPrice();
            }

            yield return new WaitForSeconds(1.0f);
        }
    }
 
    public void BackToPrev()
    {
        // The scene is marked for destruction on close before returning to the previous scene.
        DestroySceneWhenClosed = true;
        SceneLoader.Instance.BackToPrev(SceneType.Unknown);
    }

    private delegate void ShakeBoxCallback();

    /// <summary>
    /// Blocks UI input and plays the start sound, then ping-pongs the box scale between its current
    /// size and 90% of it every 0.05 s for the given duration. After that it removes the tween,
    /// plays Appear, restores the scale, unblocks input and invokes the callback.
    /// </summary>
    IEnumerator ShakeBox(GameObject box, float duration, ShakeBoxCallback callback)
    {
        UIBlocker.Block();

        UISoundPack.Instance.PlaySound(UISoundType.RecruitStart);
        
        // Saved before the tween so the exact size can be restored after the tween is destroyed,
        // wherever its cycle stopped.
        Vector3 orgScale = box.transform.localScale;

        TweenScale shake = TweenScale.Begin(box, 0.05f, box.transform.localScale * 0.9f);
        shake.enabled = true;
        shake.style = UITweener.Style.PingPong;
        shake.method = UITweener.Method.EaseInOut;
        shake.duration = 0.05f;
        shake.from = box.transform.localScale;

        yield return new WaitForSeconds(duration);

        GameObject.Destroy(shake);

        Animator animator = box.GetComponent<Animator>();
        animator.Play("Appear");

        box.transform.localScale = orgScale;

        UIBlocker.Unblock();

        callback();
    }
}
