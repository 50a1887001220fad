using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

// 대화창: 태그가 들어간 대사를 한 글자씩 보여주고, 끝나면 고른 결과를 콜백으로 돌려준다
public class DialogWidget : MonoBehaviour
{
    private const string ResourcePath = "Ui/_Prefab/Conversation/Dialog_Prefab";

    public delegate void DialogEndCallbackType(DialogResult result);

    const char BeginTag = '<';
    const char EndTag = '>';

    public UILabel LabelTalkText;
    public NpcPortraitWidget Portrait;
    public GameObject[] Buttons;        // 문단 끝 버튼. 0: 다음, 1: 예/아니오, 2: 강화, 3: 전투중 강화
    public GameObject[] Images;         // ShowImage, HideImage 태그로 켜고 끄는 그림
    public float LetterPause = 0.05f;
    public bool PlayEmotionSound = true;

    private string _dialog;
    private string _teamName;
    private int _curPos;
    private float _textLabelScale;
    private float _currentTextLabelScale;
    private int _buttonIdx = -1;        // 기다리는 버튼. -1이면 출력중
    private DialogEndCallbackType _endCallback;

    private static DialogWidget _instance;

    public static DialogWidget Instance
    {
        get { return _instance; }
    }

    public static DialogWidget Show()
    {
        Close();

        GameObject go = ResourceManager.LoadByPath(ResourcePath);
        UIUtil.AttachToCamera(go);
        go.transform.localScale = Vector3.one;
        _instance = go.GetComponent<DialogWidget>();
        return _instance;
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

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void Begin(string dialog, DialogEndCallbackType callback, string teamName = null)
    {
        this._textLabelScale = Mathf.Abs(this.LabelTalkText.cachedTransform.localScale.x);
        this._dialog = dialog;
        this._endCallback = callback;
        this._teamName = teamName != null ? teamName : Session.Instance.TeamName;
        this._curPos = 0;
        StartCoroutine(Advance());
    }

    // 다음 문단 또는 대화 종료
    public void OnNext()
    {
        if (this._buttonIdx != 0)
        {
            return;
        }

        if (this._curPos >= this._dialog.Length)
        {
            this.End(DialogResult.Yes);
        }
        else
        {
            StartCoroutine(Advance());
        }
    }

    public void OnYes()
    {
        if (this._buttonIdx > 0)
        {
            this.End(DialogResult.Yes);
        }
    }

    public void OnNo()
    {
        if (this._buttonIdx > 0)
        {
            this.End(DialogResult.No);
        }
    }

    public void OnBackButton()
    {
        if (this._buttonIdx == 0)
        {
            this.OnNext();
        }
        else
        {
            this.OnNo();
        }
    }

    private IEnumerator Advance()
    {
        this.ShowButton(-1);
        this.ChangeScale(this._textLabelScale);
        this.LabelTalkText.text = string.Empty;

        while (this._curPos < this._dialog.Length)
        {
            if (this._dialog[this._curPos] == '[')
            {
                int ret = NGUITools.ParseSymbol(this._dialog, this._curPos, null, false);
                if (ret > 0)
                {
                    this.LabelTalkText.text += this._dialog.Substring(this._curPos, ret);
                    this._curPos += ret;
                    continue;
                }
            }

            int buttonIdx;
            bool endParagraph;
            float delay;
            if (this.ParseTag(out endParagraph, out buttonIdx, out delay))
            {
                if (endParagraph)
                {
                    this.ShowButton(buttonIdx);
                    yield break;
                }
                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay);
                }
                continue;
            }

            string nextText = this.LabelTalkText.text + this._dialog[this._curPos];
            if (this.CheckOverflow(NGUITools.StripSymbols(nextText)))
            {
                this.ShowButton(0);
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

        this.ShowButton(0);
    }

    private void End(DialogResult result)
    {
        DialogEndCallbackType callback = this._endCallback;
        Close();
        if (callback != null)
        {
            callback(result);
        }
    }

    private void ShowButton(int buttonIdx)
    {
        this._buttonIdx = buttonIdx;
        for (int i = 0; i < this.Buttons.Length; ++i)
        {
            this.Buttons[i].SetActive(i == buttonIdx);
        }
    }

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

    private bool ParseTag(out bool endParagraph, out int buttonIdx, out float delay)
    {
        endParagraph = false;
        buttonIdx = 0;
        delay = 0;

        if (this._dialog[this._curPos] != BeginTag)
        {
            return false;
        }

        int endTagPos = this._dialog.IndexOf(EndTag, this._curPos + 1);
        if (endTagPos == -1)
        {
            return false;
        }

        string tag = this._dialog.Substring(this._curPos + 1, endTagPos - this._curPos - 1);
        try
        {
            string[] args = tag.Split(':');
            DialogTagType dt = (DialogTagType)Enum.Parse(typeof(DialogTagType), args[0].ToLower(), true);
            switch (dt)
            {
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
            case DialogTagType.Delay:
                delay = Convert.ToSingle(args[1], CultureInfo.InvariantCulture);
                break;
            case DialogTagType.Scale:
                this.ChangeScale(Convert.ToSingle(args[1], CultureInfo.InvariantCulture));
                break;
            case DialogTagType.TeamName:
                this.LabelTalkText.text += this._teamName;
                break;
            case DialogTagType.Costume:
                this.Portrait.ChangeCostume(Convert.ToInt32(args[1]));
                break;
            case DialogTagType.Sfx:
                SoundPlayer.Instance.PlaySfx(args[1], false, 1);
                break;
            case DialogTagType.ShowCamp:
                CampManager.Instance.Show();
                break;
            case DialogTagType.ShowImage:
                this.Images[Convert.ToInt32(args[1])].SetActive(true);
                break;
            case DialogTagType.HideImage:
                this.Images[Convert.ToInt32(args[1])].SetActive(false);
                break;
            case DialogTagType.Normal:
            case DialogTagType.Smile:
            case DialogTagType.Angry:
            case DialogTagType.Awkward:
            case DialogTagType.Cry:
            case DialogTagType.Serious:
            case DialogTagType.Surprise:
                this.Portrait.ChangeExpression(dt.ToString(), this.PlayEmotionSound);
                break;
            default:
                break;
            }
        }
        catch (Exception exception)
        {
            Logger.Log(exception.Message, null);
            return false;
        }
        this._curPos = endTagPos + 1;
        return true;
    }
}
