/*
 * Holds, on a scene component, where state effects attach and which fonts and animations damage
 * text uses. Awake publishes the component through the static instance and OnDestroy clears it, so
 * the static getters read its inspector values only while it is alive. With no live component each
 * getter returns a newly built default that attaches at the body center with no offset, so callers
 * still get a usable placement.
 */
using UnityEngine;

public class BattleEffectConfig : MonoBehaviour
{
    /// <summary>
    /// Points at the last component that ran Awake; it is null before any Awake and after
    /// OnDestroy, and the getters fall back to defaults then.
    /// </summary>
    public static BattleEffectConfig instance = null;
    public StateEffects stateEffects;
    public DamageTextEffects damageTextEffects;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// One placement rule: where on a combatant an effect attaches, shifted by offset.
    /// </summary>
    [System.Serializable]
    public class StateEffect
    {
        public BattleEffectUtil.AttachPosition attachPosition;
        public Vector3 offset;
    }

    [System.Serializable]
    public class StateEffects
    {
        public StateEffect blind;
        public StateEffect fear;
        public StateEffect frozen;
        public StateEffect silence;
        public StateEffect poisoning;
        public StateEffect tactician;
        public StateEffect newType;
        public StateEffect stun;
        public StateEffect anger;

        /// <summary>
        /// Returned only by GetFallbackEffectConfig; GetStateEffectConfig never reaches it.
        /// </summary>
        public StateEffect fallback;
        /// <summary>
        /// This is what GetStateEffectConfig returns for any state value it does not match exactly.
        /// </summary>
        public StateEffect others;
    }


    /// <summary>
    /// Each hit kind (norm, crit, weak, strong, poisoning) has a font for shield, friend and enemy
    /// damage plus one animation; heal and evade have a single font and animation each.
    /// </summary>
    [System.Serializable]
    public class DamageTextEffects
    {
        public HUDTextEx.EntryFontConfig normShieldDmgFont;
        public HUDTextEx.EntryFontConfig normFriendDmgFont;
        public HUDTextEx.EntryFontConfig normEnemyDmgFont;
        public HUDTextEx.EntryAnimationConfig normDmgAnim;
        public HUDTextEx.EntryFontConfig critShieldDmgFont;
        public HUDTextEx.EntryFontConfig critFriendDmgFont;
        public HUDTextEx.EntryFontConfig critEnemyDmgFont;
        public HUDTextEx.EntryAnimationConfig critDmgAnim;
        public HUDTextEx.EntryFontConfig weakShieldDmgFont;
        public HUDTextEx.EntryFontConfig weakFriendDmgFont;
        public HUDTextEx.EntryFontConfig weakEnemyDmgFont;
        public HUDTextEx.EntryAnimationConfig weakDmgAnim;
        public HUDTextEx.EntryFontConfig strongShieldDmgFont;
        public HUDTextEx.EntryFontConfig strongFriendDmgFont;
        public HUDTextEx.EntryFontConfig strongEnemyDmgFont;
        public HUDTextEx.EntryAnimationConfig strongDmgAnim;
        public HUDTextEx.EntryFontConfig poisoningShieldDmgFont;
        public HUDTextEx.EntryFontConfig poisoningFriendDmgFont;
        public HUDTextEx.EntryFontConfig poisoningEnemyDmgFont;
        public HUDTextEx.EntryAnimationConfig poisoningDmgAnim;

        public HUDTextEx.EntryFontConfig healFont;
        public HUDTextEx.EntryAnimationConfig healAnim;
        public HUDTextEx.EntryFontConfig evadeFont;
        public HUDTextEx.EntryAnimationConfig evadeAnim;
    }

    /// <summary>
    /// Builds a fresh object on every call, so a caller changing the result does not affect later
    /// defaults.
    /// </summary>
    private static StateEffect CreateDefaultStateEffectConfig()
    {
        return new StateEffect
        {
            attachPosition = BattleEffectUtil.AttachPosition.BodyCenter,
            offset = Vector3.zero,
        };
    }


    /// <summary>
    /// Matches stateType by exact equality against single values, not by testing bits. A value such
    /// as 3, holding both 1 and 2, matches no branch and gets others; 4 gets fear and 2 gets stun.
    /// The anger and fallback entries are never returned here.
    /// </summary>
    public static StateEffect GetStateEffectConfig(int stateType)
    {
        if (instance == null)
        {
            return CreateDefaultStateEffectConfig();
        }
        else if (stateType == 1)
        {
            return instance.stateEffects.blind;
        }
        else if (stateType == 2)
        {
            return instance.stateEffects.stun;
        }
        else if (stateType == 4)
        {
            return instance.stateEffects.fear;
        }
        else if (stateType == 8)
        {
            return instance.stateEffects.silence;
        }
        else if (stateType == 16)
        {
            return instance.stateEffects.frozen;
        }
        else if (stateType == 32)
        {
            return instance.stateEffects.poisoning;
        }
        else if (stateType == 65536)
        {
            return instance.stateEffects.tactician;
        }
        else if (stateType == 262144)
        {
            return instance.stateEffects.newType;
        }

        return instance.stateEffects.others;
    }

    /// <summary>
    /// Anger placement has its own getter because GetStateEffectConfig maps no state value to it.
    /// </summary>
    public static StateEffect GetAngerEffectConfig()
    {
        if (instance == null)
        {
            return CreateDefaultStateEffectConfig();
        }
 
        return instance.stateEffects.anger;
    }

    public static StateEffect GetFallbackEffectConfig()
    {
        if (instance == null)
        {
            return CreateDefaultStateEffectConfig();
        }

        return instance.stateEffects.fallback;
    }
}
