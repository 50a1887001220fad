/*
 * Types a dialog string letter by letter into a label, interpreting inline markup as it goes. Show
 * replaces any open instance with a freshly loaded prefab, Start registers it as the static
 * instance, and Begin stores the text and callback and starts the Advance coroutine. Advance
 * copies bracketed symbols whole and hands angle-bracket tags to ParseTag. It stops the paragraph
 * when an end tag is reached or when the next letter would overflow the label. EndParagraph then
 * stores the button index and starts ChangeToIntro.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ParseTag matches these names case-insensitively against the text between '&lt;' and '&gt;'. Only
/// the End variants and Scale change the widget's state.
/// </summary>
public enum DialogTagType
{
    F,
    End,
    EndYesNo,
    EndUpgrade,
    EndUpgradeForBattle,
    Delay,
    Scale,
    Talker,
    TeamName,
    Shake,
    Costume,
    Sfx,
    ShowCamp,
    ShowImage,
    HideImage,
    Normal,
    Smile,
    Angry,
    Awkward,
    Cry,
    Serious,
    Surprise,
    Max
}

public enum DialogTalkerType
{
    Narration,
    PC,
    Monster
}

public class BossDialogWidget : MonoBehaviour
{
    private const string ResourcePath = "Ui/_Prefab/Conversation/BossDialog_Prefab";
    
    public delegate void DialogEndCallbackType(DialogResult result);

    const char BeginTag = '<';
    const char EndTag = '>';

    public UILabel LabelTalkText;

    private string _dialog;
    private int _curPos;
    private float _textLabelScale;
    private float _currentTextLabelScale;
    private DialogEndCallbackType _endCallback;

    /// <summary>
    /// Set in Start and cleared in Close or OnDestroy. IsVisible reports only whether this
    /// reference is non-null.
    /// </summary>
    private static BossDialogWidget _instance;

    public static bool IsVisible
    {
        get
        {
            if (_instance != null)
                return true;

            return false;
        }
    }

    public static BossDialogWidget Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Seconds waited after each printed letter. Holding the left mouse button skips the wait, so
    /// the text fills in one letter per frame.
    /// </summary>
    public float LetterPause = 0.1f;

    public static BossDialogWidget Show()
    {
        if (_instance != null)
        {
            Close();
        }

        GameObject go = ResourceManager.LoadByPath(ResourcePath);
        UIUtil.AttachToCamera(go);
        go.transform.localScale = Vector3.one;
        return go.GetComponent<BossDialogWidget>();
    }

    public static void Close()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    void Start()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance != null)
        {
            _instance = null;
        }
    }

    public void Begin(string dialog, DialogEndCallbackType callback = null)
    {
        // The label's absolute x scale becomes the base scale, and Advance resets to it.
        // CheckOverflow divides line width and height by the current scale, so a '<scale:n>' tag
        // changes how much text fits.
        this._textLabelScale = Mathf.Abs(this.LabelTalkText.cachedTransform.localScale.x);
        this._currentTextLabelScale = this._textLabelScale;

        this._dialog = dialog;
        this._endCallback = callback;
        this._curPos = 0;
        StartCoroutine(Advance());
    }

    private IEnumerator Advance()
    {
        this.ChangeScale(this._textLabelScale);
        this.LabelTalkText.text = string.Empty;

        while (this._curPos < this._dialog.Length)
        {
            // A '[' may open an NGUI symbol such as a color code. ParseSymbol returns its length,
            // or 0 when it is not a symbol. The whole symbol is copied at once, so it never
            // appears half-typed and costs no letter delays.
            if (this._dialog[this._curPos] == '[')
            {
                int ret = NGUITools.ParseSymbol(this._dialog, this._curPos, null, false);
                if (ret > 0)
                {
                    for (int i = 0; i < ret; ++i)
                    {
                        this.LabelTalkText.text += this._dialog[this._curPos];
                        ++this._curPos;
                    }
                    continue;
                }
            }
            
            int buttonIdx = 0;
            bool endParargraph = false;
            if (this.ParseTag(out endParargraph, out buttonIdx))
            {
                if (endParargraph)
                {
                    this.EndParagraph(buttonIdx);
                    yield break;
                }

                continue;
            }

            // Overflow is tested on the text with symbols stripped, including the candidate
            // letter. If that letter would not fit, the paragraph ends and the letter is left
            // unprinted.
            string nextText = this.LabelTalkText.text + this._dialog[this._curPos];
            if (this.CheckOverflow(NGUITools.StripSymbols(nextText)))
            {
                this.EndParagraph();
                yield break;
            }

            this.LabelTalkText.text += this._dialog[this._curPos];
            ++this._curPos;

            if (Input.GetMouseButton(0) == true)
            {
                continue;
            }
            yield return new WaitForSeconds(this.LetterPause);
        }
    }

    private IEnumerator ChangeToIntro()
    {
        yield return new WaitForSeconds(2);

        SceneLoader.Instance.Load(SceneType.Intro, null);
    }

    /// <summary>
    /// WrapText writes into s the part of the text that fits the label's line width, line height
    /// and max line count. A shorter result means text was cut: if only 40 of 42 characters fit, 40
    /// != 42 and overflow is reported.
    /// </summary>
    private bool CheckOverflow(string text)
    {
        string s = string.Empty;
        this.LabelTalkText.font.WrapText(text, out s, this.LabelTalkText.lineWidth / this._currentTextLabelScale, this.LabelTalkText.lineHeight / this._currentTextLabelScale,
            this.LabelTalkText.maxLineCount, false, UIFont.SymbolStyle.None);
        return text.Length != s.Length;
    }

    private void ChangeScale(float scale)
    {
        this._currentTextLabelScale = scale;
        this.LabelTalkText.cachedTransform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Returns true when a complete '&lt;...&gt;' tag starts at _curPos, moving _curPos past the
    /// '&gt;'. The body is split on ':', so '&lt;scale:0.8&gt;' gives {"scale", "0.8"}. An
    /// unmatched '&lt;', an unknown name or a missing or bad argument throws or exits early, and
    /// the method returns false. Advance then prints the '&lt;' as an ordinary letter.
    /// </summary>
    private bool ParseTag(out bool endParagraph, out int buttonIdx)
    {
        endParagraph = false;
        buttonIdx = 0;
            
        char c = this._dialog[this._curPos];
        if(c != BeginTag)
        {
            return false;
        }

        int pos = this._curPos+1;
        int endTagPos = -1;
        for(int i = pos ; i < this._dialog.Length ; ++i)
        {
            if(this._dialog[i] == EndTag)
            {
                endTagPos = i;
                break;
            }
        }

        if(endTagPos == -1)
        {
            return false;
        }

        string tag = string.Empty;
        for(int i = pos ; i < endTagPos ; ++i)
        {
            tag += this._dialog[i];
        }

        try
        {
            string[] args = tag.Split(':');
            if(args.Length == 0)
            {
                return false;
            }
                
            // The match ignores case, so '<END>' and '<end>' both give End.
            DialogTagType dt = (DialogTagType) Enum.Parse(typeof(DialogTagType), args[0].ToLower(), true);
            switch(dt)
            {
            // The End variants report end of paragraph and map to button indexes 0 to 3 through
            // buttonIdx.
            case DialogTagType.End:
                endParagraph = true;
                break;
            case DialogTagType.EndYesNo:
                endParagraph = true;
                buttonIdx = 1;
                break;
            case DialogTagType.EndUpgrade:
                endParagraph = true;
                buttonIdx = 2;
                break;
            case DialogTagType.EndUpgradeForBattle:
                endParagraph = true;
                buttonIdx = 3;
                break;
            case DialogTagType.Talker:
                DialogTalkerType talker = (DialogTalkerType) Enum.Parse(typeof(DialogTalkerType), args[1].ToLower(), true);
                break;
            case DialogTagType.Scale:
                // InvariantCulture makes '0.8' parse the same way in every locale.
                float size = Convert.ToSingle(args[1], CultureInfo.InvariantCulture);
                this.ChangeScale(size);
                break;  
            default:
                break;
            }
        }
        catch(Exception exception)
        {
            Logger.Log(exception.Message, null);
            return false;
        }
        this._curPos = endTagPos + 1;
        return true;
    }

    private int _buttonIdx;

    /// <summary>
    /// Stores the button index and starts ChangeToIntro, which waits two seconds and then loads the
    /// Intro scene.
    /// </summary>
    private void EndParagraph(int buttonId = 0)
    {
        this._buttonIdx = buttonId;
        StartCoroutine(ChangeToIntro());
    }
}
