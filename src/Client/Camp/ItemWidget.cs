/*
 * Shows one item in a slot: icon, name, grade frame and number, stack count, and the empty,
 * locked, disabled and greyed states, plus flash and level-up effects. SetItem stores the item
 * data in _itemInfo and then switches the optional child objects on or off. Each child is
 * null-checked, so a prefab may leave any of them out. InvalidateAmount reads _itemInfo, so it
 * only has an effect after SetItem has filled it. The effect methods run as coroutines on this
 * component, so the object must be active when they start.
 */
using UnityEngine;
using System.Collections;
using Core;



public class ItemWidget : MonoBehaviour
{
    public GameObject bg;
    public GameObject isEmpty;
    public GameObject itemRoot;
    public GameObject isLock;
    public ItemIconWidget itemIcon;
    public UILabel labelAmount;
    public UILabel labelName;
    public UILabel labelGrade;
    public GameObject gradeRoot;
    public GameObject exclationMark;
    public GameObject disable;
    public TweenReset flashTween;
    public ParticleReset flashParticle;
    public GameObject lvUpEffect;
    public UILabel lvUpEffectLabel;
    public GameObject buyableAmountRoot;
    public UILabel labelBuyableAmount;
    public UISprite gradeIcon;

    /// <summary>
    /// Backing data for the read-only properties below. When it is null they return fallback
    /// values: type -1, level 1, count 0 and seed -1. Clear leaves it unchanged, so after a clear
    /// the properties still report the last item.
    /// </summary>
    ItemSchema _itemInfo;

    public int ItemWidgetIndex
    { get; set; }

    public ItemSchema ItemInfo
    { get { return _itemInfo; } }

    public string ItemUid
    {
        get
        {
            return _itemInfo != null ? _itemInfo.itemUid : string.Empty;
        }
    }

    public int ItemType
    {
        get
        {
            if(_itemInfo != null) return _itemInfo.itemType;
            else return -1;
        }
    }

    public int ItemLevel
    {
        get
        {
            if(_itemInfo != null) return _itemInfo.itemLevel;
            else return 1;
        }
    }

    public int NumItems
    {
        get { return _itemInfo != null ? _itemInfo.numItems : 0; }
    }

    public int RandSeed
    {
        get 
        {
            if(_itemInfo != null) return _itemInfo.randSeed;
            else return -1;
        }
    }

    /// <summary>
    /// The schema is stored first so the overload below skips building its own copy and
    /// InvalidateAmount counts from this object.
    /// </summary>
    public void SetItem(ItemSchema itemInfo, bool colored = true)
    {
        _itemInfo = itemInfo;
        SetItem(itemInfo.randSeed, itemInfo.itemType, itemInfo.itemLevel, itemInfo.numItems, colored);
    }

    /// <summary>
    /// A fresh schema is built only when none is stored yet. Its uid is left empty because only
    /// type, level, amount and seed are passed in.
    /// </summary>
    public void SetItem(int randSeed, int itemType, int itemLevel, int amt, bool colored = true)
    {
        // -1로 아이템타입이 넘어오면 초기화하는걸로
        if (itemType == -1)
        {
            Clear();
            return;
        }

        if (_itemInfo == null)
        {
            _itemInfo = new ItemSchema();
            _itemInfo.itemUid = string.Empty;
            _itemInfo.itemType = itemType;
            _itemInfo.itemLevel = itemLevel;
            _itemInfo.numItems = amt;
            _itemInfo.randSeed = randSeed;
        }

        // The item view replaces the empty and lock placeholders. The grade root is shown here and
        // hidden again further down for non-equipment.
        if (isEmpty != null)
            isEmpty.SetActive(false);
        if (isLock != null)
            isLock.SetActive(false);
        if (itemRoot != null)
            itemRoot.SetActive(true);
        if(gradeRoot != null)
            gradeRoot.SetActive(true);

        if (itemIcon != null)
            itemIcon.Set(itemType);


        if (labelName != null)
            labelName.text = ItemDescTool.BuildName(itemType, itemLevel, colored);

        InvalidateAmount();

        // Grade comes from the balance table entry for this type and level, and falls back to 0
        // when the table has none.
        int grade = 0;
        ItemInfo itemtableInfo = BalanceManager.getItemTable().createItemInfo(-1, itemType, itemLevel);
        if (itemtableInfo != null)
        {
            grade = itemtableInfo.grade;
        }

        // Grades 0 and 1 share the first slot sprite, and any grade of 5 or more uses one sprite.
        // A negative grade leaves the previous sprite in place.
        if (gradeIcon != null)
        {
            if (grade == 0)
            {
                gradeIcon.spriteName = "Common_IconSlot_1";
            }
            else if (grade == 1)
            {
                gradeIcon.spriteName = "Common_IconSlot_1";
            }
            else if (grade == 2)
            {
                gradeIcon.spriteName = "Common_IconSlot_2";
            }
            else if (grade == 3)
            {
                gradeIcon.spriteName = "Common_IconSlot_4";
            }
            else if (grade == 4)
            {
                gradeIcon.spriteName = "Common_IconSlot_3";
            }
            else if (grade >= 5)
            {
                gradeIcon.spriteName = "Common_IconSlot_6";
            }
        }
        if (labelGrade != null) {
            labelGrade.text = grade.ToString();
        }


        // The grade frame and number are kept only for equipment.
        if (!ItemTypeUtil.isEquipment(itemType))
        {
            if (gradeRoot != null)
                gradeRoot.SetActive(false);
        }

        // Both extras start off here; PlayLevelUpEffect and SetBuyableAmount turn them on
        // afterwards.
        if (lvUpEffect != null)
            lvUpEffect.SetActive(false);

        if (buyableAmountRoot != null)
            buyableAmountRoot.SetActive(false);
    }

    public void Clear()
    {
        if (isEmpty != null)
            isEmpty.SetActive(true);
        if (isLock != null)
            isLock.SetActive(false);
        if (itemRoot != null)
            itemRoot.SetActive(false);
        if(exclationMark != null)
            exclationMark.SetActive(false);
        if (gradeRoot != null)
            gradeRoot.SetActive(false);
        if (lvUpEffect != null)
            lvUpEffect.SetActive(false);
        if (buyableAmountRoot != null)
            buyableAmountRoot.SetActive(false);
    }

    /// <summary>
    /// The count label shows only for non-equipment with randSeed -1 and a count other than -1. For
    /// example, a stack of 5 reads "5", while any equipment hides the label. Nothing happens
    /// without stored data or a label.
    /// </summary>
    public void InvalidateAmount()
    {
        if (_itemInfo != null && labelAmount != null)
        {
            if (!ItemTypeUtil.isEquipment(_itemInfo.itemType) && _itemInfo.randSeed == -1 && _itemInfo.numItems != -1)
            {
                labelAmount.gameObject.SetActive(true);
                labelAmount.text = _itemInfo.numItems.ToString();
            }
            else
                labelAmount.gameObject.SetActive(false);
        }
    }

    public void PlayFlashEffect(float delay = 0f)
    {
        StartCoroutine(PlayFlashEffect_Internal(delay));
    }

    /// <summary>
    /// Waits delay seconds, then restarts the particle and the tween from their start.
    /// </summary>
    IEnumerator PlayFlashEffect_Internal(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (flashParticle != null)
            flashParticle.Reset();
        if (flashTween != null)
            flashTween.Reset();
    }

    /// <summary>
    /// Hiding the effect first means a repeat call turns it off at once and back on only after the
    /// delay, with the new text.
    /// </summary>
    public void PlayLevelUpEffect(int degreeDelta, int gradeDelta, float delay = 0f)
    {
        if (lvUpEffect == null)
            return;

        lvUpEffect.SetActive(false);
        StartCoroutine(PlayLevelUpEffect_Internal(degreeDelta, gradeDelta, delay));
    }

    IEnumerator PlayLevelUpEffect_Internal(int degreeDelta, int gradeDelta, float delay)
    {
        yield return new WaitForSeconds(delay);
        string text = string.Empty;
        // A grade gain wins over a level gain. gradeDelta 1 with degreeDelta 3 shows only the
        // localized grade text, and gradeDelta 0 with degreeDelta 2 shows "LV +2". In every other
        // case the effect stays hidden.
        if (gradeDelta > 0)
        {
            text = string.Format(Localizer.LT("code.itemwidget.cs.1"), gradeDelta);
        }
        else if (gradeDelta == 0 && degreeDelta > 0)
        {
            text = string.Format("LV +{0}", degreeDelta);
        }
        else
        {
            yield break;
        }

        // The text is wrapped in NGUI colour markup: "[hex]" starts the colour and "[-]" ends it.
        lvUpEffectLabel.text = string.Format("[{0}]{1}[-]", ColorPack.GoodResultColorHex, text);
        lvUpEffect.SetActive(true);
    }

    public void SetAsDisable()
    {
        if (disable != null)
            disable.SetActive(true);
    }

    /// <summary>
    /// Tints the background, every widget under the icon, and both labels grey. SetAsEnable only
    /// hides the disable overlay and does not undo this tint.
    /// </summary>
    public void SetAsGrayed()
    {
        if (null != bg)
            bg.GetComponent<UIWidget>().color = Color.grey;

        if (null != itemIcon)
        {
            UIWidget[] iconwidgets = itemIcon.GetComponentsInChildren<UIWidget>();
            foreach(UIWidget w in iconwidgets)
                w.color = Color.grey;
        }

        if (null != labelName)
            labelName.GetComponent<UIWidget>().color = Color.grey;

        if (null != labelAmount)
            labelAmount.GetComponent<UIWidget>().color = Color.grey;
    }

    public void SetAsEnable()
    {
        if (disable != null)
            disable.SetActive(false);
    }

    /// <summary>
    /// Unlike Clear, this leaves the grade root, the exclamation mark and the effects as they were.
    /// </summary>
    public void SetAsLock()
    {
        if (isEmpty != null)
            isEmpty.SetActive(false);
        if (itemRoot != null)
            itemRoot.SetActive(false);
        if (isLock != null)
            isLock.SetActive(true);
    }

    /// <summary>
    /// Shows the "cur/max" counter, so 2 and 5 give "2/5". The next SetItem hides it again.
    /// </summary>
    public void SetBuyableAmount(int cur, int max)
    {
        if (buyableAmountRoot != null)
            buyableAmountRoot.SetActive(true);

        if (labelBuyableAmount != null)
            labelBuyableAmount.text = string.Format("{0}/{1}", cur, max);
    }
}
