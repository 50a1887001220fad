/*
 * Shows a monster portrait sprite, a role icon, an optional attribute widget and either a number
 * or one to two text lines. Set stores the race and role types and calls Invalidate, which chooses
 * the portrait source. Race -1 shows the wild-mob placeholder and hides the attribute widget. Wild
 * and offering races use the wild-mob lookup without a role icon. Other races use the regular
 * lookup plus a role icon. Each text helper hides the labels the other uses, so SetNumber and
 * SetText switch the portrait between the two modes.
 */
using UnityEngine;
using Core;

public class MonsterPortraitWidget : MonoBehaviour {
    public UISprite portrait;
    public UISprite role;
    public UILabel labelNumber;
    public UILabel labelText;
    public UILabel labelText2;
    public GameObject LeaderMark;
    public MonsterAttrTypeInfoWidget AttrInfoWidget;
    /// <summary>
    /// Kept so that Invalidate can redraw from the last Set without new arguments.
    /// </summary>
    private int raceType;
    private int roleType;

    public void SetLeaderMark( bool val )
    {
        if ( LeaderMark != null )
        {
            LeaderMark.SetActive( val );
        }
    }
    /// <summary>
    /// Leaving out roleType stores -1, which is passed unchanged to SetRole and to the attribute
    /// widget.
    /// </summary>
    public void Set ( int raceType, int roleType = -1 )
    {
        this.raceType = raceType;
        this.roleType = roleType;
        Invalidate();
    }

    /// <summary>
    /// Hides all three labels; the three label fields must be wired, since none of the text helpers
    /// check them for null.
    /// </summary>
    public void HideTextAndNumber()
    {
        labelText.gameObject.SetActive(false);
        labelText2.gameObject.SetActive(false);
        labelNumber.gameObject.SetActive(false);
    }
    public void SetText(string val, Color color)
    {
        // Single-line form: the empty upper text makes the second label hide.
        SetText(val, color, string.Empty, Color.white);
    }

    /// <summary>
    /// The lower text label is always shown, the upper one only for a non-empty valUp, and the
    /// number label is hidden either way.
    /// </summary>
    public void SetText(string valDown, Color colorDown, string valUp, Color colorUp)
    {
        labelText.gameObject.SetActive(true);
        labelText.text = valDown;
        labelText.color = colorDown;

        if (!string.IsNullOrEmpty(valUp))
        {
            labelText2.gameObject.SetActive(true);
            labelText2.text = valUp;
            labelText2.color = colorUp;
        }
        else
        {
            labelText2.gameObject.SetActive(false);
        }

        labelNumber.gameObject.SetActive(false);
    }
    /// <summary>
    /// Number mode: shows the number label and hides both text labels.
    /// </summary>
    public void SetNumber(int val, Color color)
    {
        labelNumber.gameObject.SetActive(true);
        labelNumber.text = val.ToString();
        labelNumber.color = color;

        labelText.gameObject.SetActive(false);
        labelText2.gameObject.SetActive(false);
    }


    void SetPortrait(int raceType)
    {
        PortraitInfo info = PortraitInfoDB.Instance.Find(raceType);
        // A race with no portrait entry falls back to a placeholder sprite; SetWildMobPortrait
        // uses a different placeholder.
        portrait.spriteName = info != null ? info.spriteName : "MercIcon_None";
    }

    void SetWildMobPortrait(int raceType)
    {
        PortraitInfo info = PortraitInfoDB.Instance.Find(raceType);
        portrait.spriteName = info != null ? info.spriteName : "MonIcon_None";
    }

    /// <summary>
    /// The role icon is optional. When present, it is activated even if the role type matches no
    /// case below, and then keeps its previous sprite.
    /// </summary>
    void SetRole(int roleType)
    {
        if (role == null)
        {
            return;
        }

        role.gameObject.SetActive(true);

        switch ((MonsterRoleType)roleType)
        {
            case MonsterRoleType.Assassin: // [암살자]
                role.spriteName = "Icon_Assassin";
                break;

            // Several roles share a sprite: all four sword roles use the same icon as Assassin and
            // Thief.
            case MonsterRoleType.SwordMan: // [검객]
            case MonsterRoleType.BigSwordMan: // [빅검객]
            case MonsterRoleType.ShortSwordMan: // [쇼트검객]
            case MonsterRoleType.NewSwordMan: // 검객
                role.spriteName = "Icon_Assassin";
                break;

            case MonsterRoleType.Thief: // [도적]
                role.spriteName = "Icon_Assassin";
                break;

            case MonsterRoleType.Fighter: // [무투가]
                role.spriteName = "Icon_Fighter";
                break;

            case MonsterRoleType.Defender: // [방패병]
            case MonsterRoleType.NewDefender: // [방패병]
                role.spriteName = "Icon_Defender";
                break;

            case MonsterRoleType.StickMan: // [쇼트스틱방패병]
                role.spriteName = "Icon_Defender";
                break;

            case MonsterRoleType.Warrior: // [전사]
            case MonsterRoleType.NewWarrior: // [전사]
                role.spriteName = "Icon_Warrior";
                break;

            case MonsterRoleType.Sniper: // [저격수]
                role.spriteName = "Icon_Sniper";
                break;

            case MonsterRoleType.Archer: // [궁수]
            case MonsterRoleType.NewArcher: // [궁수]
                role.spriteName = "Icon_Archer";
                break;

            case MonsterRoleType.Bard: // [악사]
                role.spriteName = "Icon_Bard";
                break;

            case MonsterRoleType.Healer: // [힐러]
            case MonsterRoleType.NewHealer: // [힐러]
                role.spriteName = "Icon_Healer";
                break;

            // Both wizard roles and WhipMan share one icon.
            case MonsterRoleType.Wizard: // [마법사]
            case MonsterRoleType.WizardImp: // [마법사]
            case MonsterRoleType.WhipMan: // [단려자]
                role.spriteName = "Icon_Wizard";
                break;
        }
    }

    public void Invalidate()
    {
        // -1 is the explicit "no monster" race; the role icon is not touched here, so any earlier
        // role sprite stays.
        if (raceType == -1)
        {
            SetWildMobPortrait(-1);
            if ( AttrInfoWidget != null )
            {
                AttrInfoWidget.gameObject.SetActive( false );
            }
        }
        else
        {
            // Wild and offering races skip SetRole, so the role icon keeps whatever visibility and
            // sprite it had.
            if ( MonsterRaceTypeUtil.IsWildMob( raceType ) ||
                    MonsterRaceTypeUtil.IsOfferingMob( raceType ) )
            {
                SetWildMobPortrait( raceType );
            }
            else
            {
                SetPortrait( raceType );
                SetRole( roleType );
            }

            if ( AttrInfoWidget != null )
            {
                AttrInfoWidget.gameObject.SetActive( true );
                // The attribute widget gets the same race and role types and does its own offering
                // check and icon choice.
                AttrInfoWidget.Set( raceType, roleType );
            }
        }
        
    }
}
