/*
 * Hosts the gotcha slots and coordinates them. It wires each slot's OnSelect and OnOpen callbacks
 * and fetches the ten-draw roulette info that the ten-draw slot uses for its price. On scene exit
 * it decides whether slots are reset or only have their models hidden. A GotchaSceneParams flag
 * carries state across loads: the first load sets everything up and marks it inited, while later
 * loads skip setup and only show the kept models again. An achievement-granted draw puts the scene
 * into a blocking mode tracked by _achivementGotchaId, which slots read to change how they draw.
 */
using LitJson;
using UnityEngine;

public class GotchaScene : UnifiedSceneBase
{
    private static GotchaScene _instance;

    private enum SlotType
    {
        Left,
        Center,
        Right,
        Max
    }

    /// <summary>
    /// One entry per SlotType before Max, so three slots. The loops below use every entry without a
    /// null check.
    /// </summary>
    public GotchaSlotWidgetBase[] SlotList = new GotchaSlotWidgetBase[(int)SlotType.Max];

    // 업적 - 가상 아이템 보상으로 획득한 몬스터를 뽑을 때 혹시 모를 연타 방지
    public GameObject AchivementGotchaBlocker;

    /// <summary>
    /// 업적 뽑기 식별자
    /// - 유효하다면, Achivement Id
    /// - 아니면 -1
    /// </summary>
    private int _achivementGotchaId = -1;

    private bool _backToPrev;

    /// <summary>
    /// 마지막 뽑기정보 (갱신됨)
    /// </summary>
    private Core.MonsterRouletteInfo _lastRouletteInfo;

    #region Properties

    /// <summary>
    /// Cached after the first successful FindObjectOfType. While no scene exists, the search
    /// repeats on each access and returns null.
    /// </summary>
    public static GotchaScene Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }

            _instance = (GotchaScene)FindObjectOfType(typeof(GotchaScene));
            return _instance;
        }
    }

    public int AchivementGotchaId
    {
        get { return _achivementGotchaId; }
    }

    public Core.MonsterRouletteInfo LastRouletteInfo
    {
        get
        {
            return _lastRouletteInfo;
        }
    }

    #endregion

    #region Implements UnifiedSceneBase

    public override SceneType SceneType
    {
        get { return SceneType.Gotcha; }
    }

    /// <summary>
    /// Setup happens only on the first load. When params are already inited, the slots keep their
    /// previous state.
    /// </summary>
    protected override void OnPreLoad()
    {
        GotchaSceneParams param = SceneParam.Instance<GotchaSceneParams>();
        if (param.inited)
        {
            return;
        }

        // 10연챠 정보 불러오기
        RequestGotcha10Info();

        foreach (var slot in SlotList)
        {
            slot.OnSelect = OnSelect;
            slot.OnOpen = OnOpen;
            slot.Invalidate();
        }

        _backToPrev = false;
    }

    /// <summary>
    /// The inited flag is set here, after setup, so the next load takes the show-models branch
    /// instead.
    /// </summary>
    protected override void OnPostLoad()
    {
        GotchaSceneParams param = SceneParam.Instance<GotchaSceneParams>();
        if (param.inited)
        {
            foreach (var slot in SlotList)
            {
                slot.ShowModel();
            }
        }
        else
        {
            param.inited = true;
        }
    }

    /// <summary>
    /// Leaving back, or after an achievement draw, clears slot results. Any other exit only hides
    /// models so OnPostLoad can show them again later.
    /// </summary>
    protected override void OnClose()
    {
        if (_backToPrev == true)
        {
            foreach (var slot in SlotList)
            {
                slot.Invalidate();
            }
        }
        else
        {
            if (_achivementGotchaId != -1)
            {
                foreach (var slot in SlotList)
                {
                    slot.Invalidate();
                }

                AchivementGotchaBlocker.SetActive(false);
                _achivementGotchaId = -1;
            }
            else
            {
                foreach (var slot in SlotList)
                {
                    slot.HideModel();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Removes any guide under every slot and resets all slots except the one that started drawing,
    /// so only that slot keeps a result.
    /// </summary>
    private void OnSelect(GotchaSlotWidgetBase widget)
    {
        for (int i = 0; i < SlotList.Length; ++i)
        {
            var slot = SlotList[i];

            UIGuide guide = slot.GetComponentInChildren<UIGuide>();
            if (guide != null)
            {
                guide.Destroy();
            }

            // 현재 선택된 게 아니라면 모두 초기화
            if (slot != widget)
            {
                slot.Invalidate();
            }
        }   // for
    }

    private void OnOpen()
    {
        AchivementGotchaBlocker.SetActive(false);
        GameEventManager.Instance.OnGotcha();
    }

    /// <summary>
    /// Grades 0 to 4 map to the 1- to 5-star sounds, and any other grade plays nothing. Music is
    /// lowered to a 0.1 rate for the length of the sound.
    /// </summary>
    public static void PlayGotchaSound(int grade)
    {
        var soundType = UISoundType.None;
        switch (grade)
        {
            case 0: soundType = UISoundType.Recruit1Star; break;
            case 1: soundType = UISoundType.Recruit2Star; break;
            case 2: soundType = UISoundType.Recruit3Star; break;
            case 3: soundType = UISoundType.Recruit4Star; break;
            case 4: soundType = UISoundType.Recruit5Star; break;
        }

        if (soundType == UISoundType.None)
        {
            return;
        }

        UISoundPack.Instance.PlaySound(soundType);
        float length = UISoundPack.Instance.GetLength(soundType);
        SoundPlayer.Instance.SetMusicVolumeRate(0.1f, length);
    }

    /// <summary>
    /// Enters achievement mode: slots see an id other than -1, and the blocker stays up until a
    /// slot finishes opening.
    /// </summary>
    public void OnAchivementGotcha(int achievementId)
    {
        _achivementGotchaId = achievementId;
        AchivementGotchaBlocker.SetActive(true);
    }

    /// <summary>
    /// Slots use this in achievement mode so that no slot can start while another is mid-draw.
    /// </summary>
    public bool AnyProcessingSlot()
    {
        foreach (var gachaSlot in SlotList)
        {
            if (gachaSlot.IsProcessing)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Destroying the params means the next load sees them uninited and runs the full setup again.
    /// </summary>
    public void BackToPrev()
    {
        _backToPrev = true;

        GotchaSceneParams param = SceneParam.Instance<GotchaSceneParams>();
        SceneParam.Destroy(param);

        SceneLoader.Instance.BackToPrev();
    }

    /// <summary>
    /// Asynchronous. On success the slots are invalidated again so their prices read the new info.
    /// On failure the info is cleared and the ten-draw price falls back to 0.
    /// </summary>
    private void RequestGotcha10Info()
    {
        GameClient.Instance.GetGotcha10Info((responseType, data) =>
        {
            if (responseType == ResponseType.OK)
            {
                // 마지막 정보
                _lastRouletteInfo = Serialize.deserializeFromJson<Core.MonsterRouletteInfo>(data["lastRouletteInfo"].ToJson(false, true));

                // 값이 갱신되었으니 다시 불러주고
                foreach (var slot in SlotList)
                {
                    slot.Invalidate();
                }

                return true;
            }
            else
            {
                _lastRouletteInfo = null;

                return false;
            }
        }
        );
    }
}
