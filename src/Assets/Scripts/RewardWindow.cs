///////////////////////////////////////////////////////////////
// 																						   //
// 보상창																					   //
// 																						   //
///////////////////////////////////////////////////////////////

using UnityEngine;


/// <summary>
/// A pooled popup that shows one reward at a time. Every static Show method gets the window through
/// Create, which hides all widgets, and then turns on just the widget for that reward. The window
/// stays until Close returns it to the pool and runs the callback given to the Show call;
/// StartShowReward uses that callback to step through several rewards in turn.
/// </summary>
public class RewardWindow : MonoBehaviour
{
    /// <summary>
    /// Supplied to a Show method and invoked by Close as its final step, after the window is back
    /// in the pool.
    /// </summary>
    public delegate void RewardWindowCloseCallback();

    /// <summary>
    /// A batch of rewards for StartShowReward. Each count above zero produces one window, zero or
    /// negative counts are skipped, and every entry in items and monsters gets its own window. The
    /// Rate and Type fields are passed along only with their matching fast reward.
    /// </summary>
    public struct RewardsInfo
    {
        public int gold;
        public int crystal;
        public int honorPoint;
        public int clearCard;
        public int coloCoin;
        public int survCoin;
        public int guildCoin;
        public int energy;
        public int fastPlay;
        public int fastGold;
        public int fastGoldRate;
        public int fastGoldType;
        public int fastMExp;
        public int fastMExpRate;
        public int fastMExpType;
        public int fastMDrop;
        public int fastMDropRate;
        public int fastMDropType;
        public System.Collections.Generic.List<Core.ItemSchema> items;
        public System.Collections.Generic.List<Core.MonsterInfo> monsters;
    }

    /// <summary>
    /// Set by Create to the most recently opened window and cleared by Close, so Instance is null
    /// while no reward window is open. If a second window opens before the first closes, closing
    /// either one clears it.
    /// </summary>
    private static RewardWindow instance;

    public RewardWidget_Amount energyReward;
    public GameObject energyRewardToMail;
    public RewardWidget_Amount fastPlayReward;
    public RewardWidget_Amount fastGoldReward;
    public RewardWidget_Amount fastMExpReward;
    public RewardWidget_Amount fastMDropReward;
    public RewardWidget_Amount goldReward;
    public RewardWidget_Amount crystalReward;
    public RewardWidget_Amount honorPointReward;
    public GameObject honorPointRewardToMail;
    public RewardWidget_Item itemReward;
    public RewardWidget_Monster monsterReward;
    public RewardWidget_Amount clearCardReward;
    public RewardWidget_Amount coloCoinReward;
    public RewardWidget_Amount survCoinReward;
    public RewardWidget_Amount guildCoinReward;
    public RewardWidget_Amount teamExpReward;
    public GameObject itemToMail;
    public GameObject itemRareToMail;
    public GameObject monsterToMail;
    public GameObject monsterRareToMail;
    public GameObject errorMsg_InvenFull;

    /// <summary>
    /// Turned on and played by ShowParticle once the window's tween ends; turned off, stopped and
    /// cleared by Close.
    /// </summary>
    public GameObject[] Particles;

    /// <summary>
    /// Create overwrites this on every reuse, even with null, so a pooled window never calls an
    /// earlier caller's callback.
    /// </summary>
    private RewardWindowCloseCallback _callback;



    public static RewardWindow Instance
    {
        get { return instance; }
    }

    #region 메서드

    #region public


    /// <summary>
    /// Shows only the inventory-full message with no reward widget enabled; the callback still runs
    /// on Close.
    /// </summary>
    public static void ShowError(RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.errorMsg_InvenFull.SetActive(true);

    }

    public static void Show_Gold(int amt, RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        rw.goldReward.Set(amt);
        rw.goldReward.gameObject.SetActive(true);
        // Create has already started the Reward sound. The gold sound's last argument is half that
        // clip's length, so a 2 s Reward clip gives 1 s.
        UISoundPack.Instance.PlaySound(UISoundType.CommonGold, false, 0, UISoundPack.Instance.GetLength(UISoundType.Reward) * 0.5f);
    }

    public static void Show_Crystal(int amt, RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        rw.crystalReward.Set(amt);
        rw.crystalReward.gameObject.SetActive(true);
        UISoundPack.Instance.PlaySound(UISoundType.CommonCrystal, false, 0, UISoundPack.Instance.GetLength(UISoundType.Reward) * 0.5f);
    }

    public static void Show_Energy(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.energyReward.Set(amt);
        rw.energyReward.gameObject.SetActive(true);
    }

    public static void Show_EnergyToMail(RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        rw.energyRewardToMail.SetActive(true);
    }

    public static void Show_FastPlay(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        // Fast-play amounts go through SetDays, and the fast gold, exp and drop amounts go through
        // SetHours, instead of the plain Set used for currencies.
        rw.fastPlayReward.SetDays(amt);
        rw.fastPlayReward.gameObject.SetActive(true);
    }
    public static void Show_FastGold(int amt, int rate, int type, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.fastGoldReward.SetHours(amt);
        rw.fastGoldReward.gameObject.SetActive(true);
        // The label takes a localized format string, and each fast reward has its own key. The
        // format is filled with the multiplier text that Util builds from rate.
        rw.fastGoldReward.labelDesc.text = string.Format(Localizer.LT("code.rewardwindow.cs.1"), Util.GetMultiplierString(rate));
    }
    public static void Show_FastMExp(int amt, int rate, int type, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.fastMExpReward.SetHours(amt);
        rw.fastMExpReward.gameObject.SetActive(true);
        rw.fastMExpReward.labelDesc.text = string.Format(Localizer.LT("code.rewardwindow.cs.2"), Util.GetMultiplierString(rate));
    }
    public static void Show_FastMDrop(int amt, int rate, int type, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.fastMDropReward.SetHours(amt);
        rw.fastMDropReward.gameObject.SetActive(true);
        rw.fastMDropReward.labelDesc.text = string.Format(Localizer.LT("code.rewardwindow.cs.3"), Util.GetMultiplierString(rate));
    }

    public static void Show_HonorPoint(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.honorPointReward.Set(amt);
        rw.honorPointReward.gameObject.SetActive(true);
    }

    public static void Show_HonorPointToMail(RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        rw.honorPointRewardToMail.SetActive(true);
    }

    public static void Show_ClearCard(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.clearCardReward.Set(amt);
        rw.clearCardReward.gameObject.SetActive(true);
    }

    public static void Show_TeamExp(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.teamExpReward.Set(amt);
        rw.teamExpReward.gameObject.SetActive(true);
    }

    public static void Show_ColoCoin(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.coloCoinReward.Set(amt);
        rw.coloCoinReward.gameObject.SetActive(true);
    }

    public static void Show_SurvCoin(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.survCoinReward.Set(amt);
        rw.survCoinReward.gameObject.SetActive(true);
    }

    public static void Show_GuildCoin(int amt, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.guildCoinReward.Set(amt);
        rw.guildCoinReward.gameObject.SetActive(true);
    }

    public static void Show_ItemToMail(int itemType = -1, RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        // Treasure-type items get the rare mail notice and all others get the plain one; the
        // default itemType of -1 goes through the same check.
        if (Core.ItemTypeUtil.isTreasure(itemType))
        {
            rw.itemRareToMail.SetActive(true);
        }
        else
        {
            rw.itemToMail.SetActive(true);

        }
         
    }

    public static void Show_MonsterToMail(int grade, RewardWindowCloseCallback callback = null)
    {
        RewardWindow rw = Create(callback);
        // Grades of 1 or lower, including 0 and negatives, show the plain monster mail notice;
        // grade 2 and above show the rare one.
        if (grade <= 1)
        {
            rw.monsterToMail.SetActive(true);
        }
        else
        {
            rw.monsterRareToMail.SetActive(true);

        }
    }

    public static void Show_Item(int itemType, int itemNum, int randSeed, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.itemReward.Set(itemType, itemNum, randSeed);
        rw.itemReward.gameObject.SetActive(true);
    }

    public static void Show_Monster(Core.MonsterInfo monster, RewardWindowCloseCallback callback)
    {
        RewardWindow rw = Create(callback);
        rw.monsterReward.Set(monster);
        rw.monsterReward.gameObject.SetActive(true);
    }

    #endregion

    #region private

    /// <summary>
    /// Every Show method goes through here. The pooled object is fetched, attached to the camera
    /// and repositioned if it has a PopUpHelper. Then the Reward sound starts, all widgets are
    /// hidden, particle display is scheduled, and the callback and static instance are stored. The
    /// caller then enables one widget.
    /// </summary>
    private static RewardWindow Create(RewardWindowCloseCallback callback)
    {
        GameObject go = GlobalPrefabPool.Instance.Get("RewardWindow");
        UIUtil.AttachToCamera(go);

        PopUpHelper ph = go.GetComponent<PopUpHelper>();
        if (ph != null)
        {
            ph.Reposition(null);
        }

        UISoundPack.Instance.PlaySound(UISoundType.Reward, false, 0, 0);

        RewardWindow rw = go.GetComponent<RewardWindow>();
        // The pooled object keeps whatever widgets its last showing enabled; without this reset, a
        // window reused for crystal after gold would show both amounts.
        rw.Reset();
        // Runs on the window itself, so the particles wait on this window's own tween without
        // blocking the caller.
        rw.StartCoroutine(rw.ShowParticle());
        rw._callback = callback;
        instance = rw;
        return rw;
    }

    /// <summary>
    /// Hides every reward widget, mail notice and the error message. Particles are left alone here
    /// because Close already switched them off.
    /// </summary>
    private void Reset()
    {
        energyReward.gameObject.SetActive(false);
        energyRewardToMail.SetActive(false);

        fastPlayReward.gameObject.SetActive(false);
        fastGoldReward.gameObject.SetActive(false);
        fastMExpReward.gameObject.SetActive(false);
        fastMDropReward.gameObject.SetActive(false);

        goldReward.gameObject.SetActive(false);
        crystalReward.gameObject.SetActive(false);

        honorPointReward.gameObject.SetActive(false);
        honorPointRewardToMail.SetActive(false);

        monsterReward.gameObject.SetActive(false);
        itemReward.gameObject.SetActive(false);
        errorMsg_InvenFull.gameObject.SetActive(false);

        itemToMail.SetActive(false);
        itemRareToMail.SetActive(false);
        monsterToMail.SetActive(false);
        monsterRareToMail.SetActive(false);

        clearCardReward.gameObject.SetActive(false);

        coloCoinReward.gameObject.SetActive(false);
        survCoinReward.gameObject.SetActive(false);
        guildCoinReward.gameObject.SetActive(false);
        teamExpReward.gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits one frame, then polls each frame while the window's TweenScale is enabled, so
    /// particles start only after the tween has finished. With no TweenScale, they start after that
    /// single frame.
    /// </summary>
    private System.Collections.IEnumerator ShowParticle()
    {
        yield return null;

        // check tween object
        TweenScale tween = base.GetComponent<TweenScale>();
        if (tween != null)
        {
            for (; tween.enabled; )
            {
                yield return null;
            }
        }

        foreach (var item in Particles)
        {
            item.SetActive(true);

            ParticleSystem ps = item.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play();
            }
        }
    }

    /// <summary>
    /// Tears down in a fixed order. Particles are hidden, stopped and cleared so a reused window
    /// starts without leftover effects. Then the monster widget's Destroy runs, instance is
    /// cleared, and the object goes back to the pool before the callback runs.
    /// </summary>
    public void Close()
    {
        foreach (var item in Particles)
        {
            item.SetActive(false);

            ParticleSystem ps = item.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Stop();
                ps.Clear();
            }
        }

        monsterReward.Destroy();

        instance = null;

        GlobalPrefabPool.Instance.Pool(this.gameObject);

        // Because the callback runs last, a callback that opens another reward window finds
        // instance already null and this object already pooled. The new Create's instance is
        // therefore not cleared afterwards.
        if (_callback != null)
        {
            _callback();
        }
    }

    #endregion

    #endregion

    #region 보상창 연속 보기 기능

    /// <summary>
    /// The sequence runs as a coroutine on caller, so deactivating or destroying caller's
    /// GameObject stops the remaining windows from appearing.
    /// </summary>
    public static void ShowRewards(MonoBehaviour caller, RewardsInfo info)
    {
        caller.StartCoroutine(StartShowReward(info));

    }

    /// <summary>
    /// Shows rewards in a fixed order: gold, crystal, honor points, clear cards, the three coins,
    /// energy, fast play, fast gold, fast exp, fast drop, then each item and each monster. Each
    /// window opens only after the previous one is closed. For example, gold 100 with two items
    /// gives three windows in turn: gold, item 0, item 1.
    /// </summary>
    public static System.Collections.IEnumerator StartShowReward(RewardsInfo info)
    {
        // One local shared by every lambda below. It is set true before each Show, and that
        // window's Close clears it through the callback.
        bool wait = false;

        if ( info.gold > 0 )
        {
            wait = true;
            Show_Gold(info.gold, () => { wait = false; });

            // Polls once per frame. If the window is never closed, the sequence stays here and
            // later rewards never show.
            while ( wait )
                yield return null;
        }
        if ( info.crystal > 0 )
        {
            wait = true;
            Show_Crystal(info.crystal, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.honorPoint > 0 )
        {
            wait = true;
            Show_HonorPoint(info.honorPoint, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.clearCard > 0 )
        {
            wait = true;
            Show_ClearCard(info.clearCard, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.coloCoin > 0 )
        {
            wait = true;
            Show_ColoCoin(info.coloCoin, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.survCoin > 0 )
        {
            wait = true;
            Show_SurvCoin(info.survCoin, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.guildCoin > 0 )
        {
            wait = true;
            Show_GuildCoin(info.guildCoin, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.energy > 0 )
        {
            wait = true;
            Show_Energy(info.energy, () => { wait = false; });

            while ( wait )
                yield return null;
        }
        if ( info.fastPlay > 0 )
        {
            wait = true;
            Show_FastPlay(info.fastPlay, () => { wait = false; });

            while ( wait )
                yield return null;
        }
       if ( info.fastGold > 0 )
       {
           wait = true;
           // Rate and type travel with the hour amount, so a fast gold reward with zero hours
           // shows nothing even if its rate is set.
           Show_FastGold(info.fastGold, info.fastGoldRate, info.fastGoldType, ( ) => { wait = false; } );

            while ( wait )
                yield return null;
       }
       if ( info.fastMExp > 0 )
       {
           wait = true;
           Show_FastMExp(info.fastMExp, info.fastMExpRate, info.fastMExpType, ( ) => { wait = false; } );

           while ( wait )
               yield return null;
       }
       if ( info.fastMDrop > 0 )
       {
           wait = true;
           Show_FastMDrop(info.fastMDrop, info.fastMDropRate, info.fastMDropType, ( ) => { wait = false; } );

           while ( wait )
               yield return null;
       }
        // A null or empty list is skipped, and each entry gets its own window built from its
        // itemType, numItems and randSeed.
        if ( info.items != null && info.items.Count > 0 )
        {
            for ( int i = 0; i < info.items.Count; i++ )
            {
                Core.ItemSchema item = info.items[i];

                wait = true;
                Show_Item(item.itemType, item.numItems, item.randSeed, ( ) => { wait = false; } );

                while ( wait )
                    yield return null;
            }
        }
        // Monsters come last, one window per MonsterInfo, each waiting on the same flag.
        if ( info.monsters != null && info.monsters.Count > 0 )
        {
            for ( int i = 0; i < info.monsters.Count; i++ )
            {
                Core.MonsterInfo monster = info.monsters[i];

                wait = true;
                Show_Monster(monster, ( ) => { wait = false; } );

                while ( wait )
                    yield return null;
            }
        }
    }

    #endregion
}
