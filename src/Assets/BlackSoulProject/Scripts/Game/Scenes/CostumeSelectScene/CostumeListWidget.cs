/*
 * Drives the costume picker: it fills a paged list with costume numbers 0 to 4, enables the action
 * button only for a valid choice, and saves the chosen costume on change. Setup runs once on the
 * first OnEnable, which registers the page callbacks and adds the AudioSource that the voice
 * playback uses. A change updates LocalSaveData, redraws every row and re-runs the selection
 * check. It also starts a coroutine that swaps the portrait costume, plays the first matching
 * ChangeEvent's voice and expression, and types its speech out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CostumeListWidget : PageControl {
    public GameObject ListItemPrefab;
    public GameObject ButtonAction;
    public GameObject ButtonNoAction;
    public UILabel LabelNoActionReason;
    public NpcPortraitWidget NpcPortrait;
    public ChangeEvent[] ChangeEvents;
    public UILabel LabelSpeech;
    public ParticleReset costumeChangeEffect;

    [System.Serializable]
    public class ChangeEvent {
        public int costumeId;
        public string speechMsg;
        public string[] voices;
        public Expression expression;
    }
    public enum Expression {
        Smile,
        Angry,
        Awkward,
        Normal,
        Cry,
        Serious,
        Surprise,
    }


    private CostumeListItemWidget _selectedItem;
    /// <summary>
    /// Counter bumped on every change; a running typing coroutine compares against it to know it
    /// has been superseded.
    /// </summary>
    private int _changeId = 0;
    private List<int> _costumeList = new List<int>();
    private bool _init = false;

    /// <summary>
    /// Guarded by _init, so re-enabling the widget neither rebuilds the list nor adds a second
    /// AudioSource.
    /// </summary>
    private void Init() {
        if(_init) return;
        _init = true;

        OnMovePageCallback = OnMovePage;
        OnInvalidateCallback = (GameObject obj) => { obj.GetComponent<CostumeListItemWidget>().Invalidate(); };

        for(int i = 0; i < 5; ++i) {
            _costumeList.Add(i);
        }

        RefreshPage(5, 5, true);

        gameObject.AddComponent<AudioSource>();
    }
    private void OnEnable() {
        Init();
    }

    /// <summary>
    /// Passing null clears the selection. The reasons are checked in order: nothing selected,
    /// already wearing this costume, then costume still locked. The first that applies sets the
    /// reason text and shows ButtonNoAction instead of ButtonAction.
    /// </summary>
    private void Select(GameObject obj) {
        _selectedItem = (obj == null) ? null : obj.GetComponent<CostumeListItemWidget>();

        bool disableAction = false;
        if(_selectedItem == null) {
            disableAction = true;
            LabelNoActionReason.text = Localizer.LT("code.costumelistwidget.cs.1");
        }
        else if(LocalSaveData.CostumeType == _selectedItem.Type) {
            disableAction = true;
            LabelNoActionReason.text = Localizer.LT("code.costumelistwidget.cs.2");
        }
        else if(!Session.Instance.teamInfo.isUnlockCostume(_selectedItem.Type)) {
            disableAction = true;
            LabelNoActionReason.text = Localizer.LT("code.costumelistwidget.cs.3");
        }
        ButtonAction.SetActive(disableAction == false);
        ButtonNoAction.SetActive(disableAction == true);
    }
    /// <summary>
    /// The pre-increment gives this coroutine a new id. Any older typing loop sees the mismatch and
    /// stops before its next character.
    /// </summary>
    private void Change() {
        LocalSaveData.CostumeType = _selectedItem.Type;
        StartCoroutine(OnChangeCostume(++_changeId));
        InvalidatePage();
        Select(_selectedItem.gameObject);
    }
    private IEnumerator OnChangeCostume(int changeId) {
        NpcPortrait.ChangeCostume(_selectedItem.Type); 

        costumeChangeEffect.Reset();
        
        foreach(var ev in ChangeEvents) {
            if(ev.costumeId == LocalSaveData.CostumeType) {
                audio.Stop();
                SoundPlayer.Instance.PlaySfx(ev.voices, audio);
                NpcPortrait.ChangeExpression(ev.expression.ToString(), false);

                LabelSpeech.text = string.Empty;
                var msg = StringResourceManager.localize(ev.speechMsg);
                var curPos = 0;
                // One character every 0.05 seconds, so a 20-character message takes about one
                // second unless a newer change cuts it off.
                while(curPos < msg.Length && _changeId == changeId) {
                    LabelSpeech.text += msg[curPos];
                    ++curPos;
                    yield return new WaitForSeconds(0.05f);
                }
                break;
            }
        }
    }




    /// <summary>
    /// itemIndex indexes _costumeList directly, so it must stay below its count of 5.
    /// </summary>
    protected override GameObject CreatePageItem(int listIndex, int itemIndex) {
        var obj = Object.Instantiate(ListItemPrefab) as GameObject;
        if(obj == null)
            return null;

        var item = obj.GetComponent<CostumeListItemWidget>();
        item.GetComponent<CostumeListItemWidget>().Set(_costumeList[itemIndex]);

        return obj;
    }
    /// <summary>
    /// Paging drops the selection, which hides the action button until the player picks a row
    /// again.
    /// </summary>
    private void OnMovePage(int pageNo) {
        Select(null);
    }
}
