/*
 * Portrait button for one monster's new-type ability in the battle UI. Set binds a MonsterProxy
 * and fills the portrait, attribute widget and level. Update then polls the monster on every frame
 * to choose among the Dead, Activated, Ready, Disabled and Bevel objects and to set the HP slider.
 * OnClick, which does nothing without a BattleSceneParam or during auto play, calls UseNewType;
 * that queues the monster's uid on the battle world, or for grades below 2 plays the WakeUpLow
 * label tweens instead. Update reads monster without a null check, so Set must run before the
 * first frame.
 */
using UnityEngine;
using Core;
using static Core.Sandbox;

public class NewTypeMonsterWidget : MonoBehaviour {
    public PortraitMasked Portrait;
    public GameObject Ready;
    public GameObject Disabled;
    public GameObject Activated;
    public GameObject Dead;
    public GameObject Bevel;
    public UILabel Label_LV;
    public UISlider Hp;
    public UISprite WakeUpLow;
    public UILabel WakeUpLowLabel;
    public MonsterAttrTypeInfoWidget AttrWidget;
    MonsterProxy monster;
    TweenPosition tweenPosition;
    TweenAlpha tweenAlpha;

    /// <summary>
    /// Both tweens live on the WakeUpLow label and are cached here for UseNewType and
    /// EndTweenAndReset.
    /// </summary>
    void Awake() {
        tweenAlpha = WakeUpLowLabel.GetComponent<TweenAlpha>();
        tweenPosition = WakeUpLowLabel.GetComponent<TweenPosition>();
    }

    void Start() {
    }

    void Update() {
        // A dead monster hides every other state, shows Dead and empties the HP bar, then returns
        // before the HP ratio is computed.
        if (monster.isDead()) {
            Activated.SetActive(false);
            Ready.SetActive(false);
            Disabled.SetActive(false);
            WakeUpLow.gameObject.SetActive(false);
            WakeUpLowLabel.gameObject.SetActive(false);
            Dead.SetActive(true);
            Bevel.SetActive(false);
            Hp.sliderValue = 0f;
            return;
        }

        if (monster.isInNewType()) {
            Activated.SetActive(true);
            Ready.SetActive(false);
            Disabled.SetActive(false);
            WakeUpLow.gameObject.SetActive(false);
            WakeUpLowLabel.gameObject.SetActive(false);
            Bevel.SetActive(false);
        }
        else {
            Activated.SetActive(false);
            bool canuse = monster.canUseNewType();
            if (canuse) {
                if (monster.getMonsterInfo().grade < 2) {
                    WakeUpLow.gameObject.SetActive(true);
                }
                // Raised on every frame in which the ability can be used and is not yet active.
                GameEventManager.Instance.OnMercWakeUp();
            }
            else {
                WakeUpLow.gameObject.SetActive(false);
                WakeUpLowLabel.gameObject.SetActive(false);
            }
            // Disabled means there is enough mana but the ability still can't be used; Bevel is
            // shown whenever that is not the case.
            bool disabled = canuse == false && monster.hasEnoughManaToUseNewType();
            // Grades below 2 never show Ready and get the WakeUpLow sprite instead.
            if (monster.getMonsterInfo().grade < 2) {
                Ready.SetActive(false);
            }
            else {
                Ready.SetActive(canuse);
            }
            Disabled.SetActive(disabled);
            Bevel.SetActive(!disabled);
		}

        // Clamped to 0..1, so 150 of 100 HP shows a full bar.
        float hpratio = Mathf.Clamp01((float)monster.getCurHp() / (float)monster.getMaxHp());
        Hp.sliderValue = hpratio;
    }

    public void Set(MonsterProxy monster, bool leader) {
        this.monster = monster;
        Portrait.SetWithRaceType(monster.getMonsterInfo().raceType);
        AttrWidget.Set(monster.getMonsterInfo());
        Label_LV.text = string.Format("{0}", monster.getMonsterInfo().level);
    }

    public void UseNewType() {
        if (!monster.canUseNewType()) {
            return;
        }
        // Low grades show and play the label tweens instead of queuing the ability.
        if(monster.getMonsterInfo().grade < 2) {
			WakeUpLowLabel.gameObject.SetActive(true);
            tweenPosition.Play(true);
            tweenAlpha.Play(true);
            return;
        }
        BattleScene.Instance.world.AddUseNewType(monster.uid);
    }

    public void OnClick() {
        BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
        if (param == null || param.doAutoPlay) {
            return;
        }
        UseNewType();
    }

    /// <summary>
    /// Hides the label, restores full alpha and rewinds both tweens so the next UseNewType plays
    /// from the start.
    /// </summary>
    void EndTweenAndReset() {
        WakeUpLowLabel.gameObject.SetActive(false);
        WakeUpLowLabel.alpha = 1;
        tweenPosition.Reset();
        tweenAlpha.Reset();
    }
}
