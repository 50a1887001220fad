/*
 * Maps each battle effect key to a resource path string, and tags each spawned effect object with
 * its key and its starting transform. KeyType numbers its keys in sequence: paired
 * Category...Begin and ...End markers bracket groups, Max gives the count, and the aliases after
 * Max reuse earlier numbers. The static constructor fills the shared Path array once, indexed by
 * the numeric key. BattleResourceContainer reads Path to load an object, adds this component,
 * calls SaveInitialState once, and calls RestoreInitialState each time it hands the object out
 * again.
 */
using UnityEngine;

/// <summary>
/// Added at runtime to every pooled instance; Key records which Path slot the object was loaded
/// from.
/// </summary>
public class BattleResource : MonoBehaviour
{
    /// <summary>
    /// Values are implicit and consecutive from None = 0, so inserting a key renumbers every later
    /// key, and anything that keeps keys as raw integers would then point at different entries.
    /// </summary>
    public enum KeyType
    {
        /// <summary>
        /// None is 0 and is never passed to Set, so its Path entry stays null.
        /// </summary>
        None,

        //HealSkillEffect
        HealEffect,
        CureEffect,

        /// <summary>
        /// Each Begin marker shares its value with the first key of its group, while the matching
        /// End marker takes the next free number, so Begin &lt;= key &lt; End covers exactly the
        /// group: here FireBoltEffect through DaHuoQiuBoltEffect, 8 keys.
        /// </summary>
        CategoryBoltEffectBegin,
        FireBoltEffect = CategoryBoltEffectBegin,
        IceBoltEffect,
        PoisonBoltEffect,
        LightningBoltEffect,
        HolyBoltEffect,
        DarkBoltEffect,
        HuoJianBoltEffect,
        DaHuoQiuBoltEffect,
        /// <summary>
        /// End markers are real values with their own Path slot, but they are never set, so those
        /// slots stay null.
        /// </summary>
        CategoryBoltEffectEnd,

        CategoryExplosionEffectBegin,

        /// <summary>
        /// Physical and magic explosions form one group of 13 keys, from Phys_NormalExplosionEffect
        /// to Magic_DarkExplosionEffect.
        /// </summary>
        Phys_NormalExplosionEffect = CategoryExplosionEffectBegin,
        Phys_FireExplosionEffect,
        Phys_IceExplosionEffect,
        Phys_PoisonExplosionEffect,
        Phys_LightingExplosionEffect,
        Phys_HolyExplosionEffect,
        Phys_DarkExplosionEffect,

        Magic_FireExplosionEffect,
        Magic_IceExplosionEffect,
        Magic_PoisonExplosionEffect,
        Magic_LightingExplosionEffect,
        Magic_HolyExplosionEffect,
        Magic_DarkExplosionEffect,

        CategoryExplosionEffectEnd,

        CategoryZoneEffectBegin,

        Phys_NormalZoneLongEffect = CategoryZoneEffectBegin,
        Phys_NormalZoneWideEffect,
        Phys_NormalZoneCircleEffect,

        Phys_FireZoneLongEffect,
        Phys_FireZoneWideEffect,
        Phys_FireZoneCircleEffect,

        Phys_IceZoneLongEffect,
        Phys_IceZoneWideEffect,
        Phys_IceZoneCircleEffect,

        Phys_PoisonZoneLongEffect,
        Phys_PoisonZoneWideEffect,
        Phys_PoisonZoneCircleEffect,

        Phys_LightningZoneLongEffect,
        Phys_LightningZoneWideEffect,
        Phys_LightningZoneCircleEffect,

        Phys_HolyZoneLongEffect,
        Phys_HolyZoneWideEffect,
        Phys_HolyZoneCircleEffect,

        Phys_DarkZoneLongEffect,
        Phys_DarkZoneWideEffect,
        Phys_DarkZoneCircleEffect,

        Magic_FireZoneLongEffect,
        Magic_FireZoneWideEffect,
        Magic_FireZoneCircleEffect,

        Magic_IceZoneLongEffect,
        Magic_IceZoneWideEffect,
        Magic_IceZoneCircleEffect,
        Magic_IceZoneNewTypeEffect,

        Magic_PoisonZoneLongEffect,
        Magic_PoisonZoneWideEffect,
        Magic_PoisonZoneCircleEffect,

        Magic_LightningZoneLongEffect,
        Magic_LightningZoneWideEffect,
        Magic_LightningZoneCircleEffect,
        Magic_LightningZoneNewTypeEffect,

        Magic_HolyZoneLongEffect,
        Magic_HolyZoneWideEffect,
        Magic_HolyZoneCircleEffect,
        Magic_HolyZoneNewTypeEffect,

        Magic_DarkZoneLongEffect,
        Magic_DarkZoneWideEffect,
        Magic_DarkZoneCircleEffect,
        Magic_DarkZoneNewTypeEffect,

        /// <summary>
        /// The NewType_* keys and Suicide_HandZoneCircleEffect sit before CategoryZoneEffectEnd, so
        /// a Begin/End range check counts them as zone keys even though most of their names do not
        /// say Zone.
        /// </summary>
        NewType_Cyclone_Physical_Melee,
        NewType_StickStun_Physical_Melee,
        NewType_FastAttact_Physical_Melee,
        NewType_Refelect_Physical,
        NewType_ArrowRain_Physical_Range,
        NewType_AimedShot_Physical_Range,
        NewType_HpRecover_Buff,
        NewType_AllAttack_Magic,
        NewType_BoatBlind_Physical_Range,
        NewType_HolyDouble_Magic,
        NewType_DoubleShot_Physical_Range,

        Suicide_HandZoneCircleEffect,

        CategoryZoneEffectEnd,

        //MagicCircle & combat reaction
        MagicCircle,
        MagicCircleBurst,

        CategoryProjectileBegin,

        /// <summary>
        /// The projectile group holds 3 keys: arrow, bullet and flower.
        /// </summary>
        ArrowProjectile = CategoryProjectileBegin,
        BulletProjectile,
        FlowerProjectile,

        CategoryProjectileEnd,

        /// <summary>
        /// The buff and debuff keys lie between the projectile and hit groups and belong to no
        /// category range.
        /// </summary>
        BuffEffect,
        WuLiDunQiangBuffEffect,
        MoFaDunQiangBfuffEffect,
        AllHealthEffect,
        AllAnagerEffect,

        DebuffEffect,

        CategoryHitEffectBegin,

        /// <summary>
        /// The hit group holds 3 keys, from HitEffect to WeakHitEffect.
        /// </summary>
        HitEffect = CategoryHitEffectBegin,
        StrongHitEffet,
        WeakHitEffect,

        CategoryHitEffectEnd,

        RedTeamMark,
        BlueTeamMark,

        RedTeamTombStone,
        BlueTeamTombStone,

        RunDust,
        FallbackSweat,

        CategoryAbnormalEffectBegin,

        /// <summary>
        /// The abnormal-state group holds 10 keys, from ConfusionAbnormalEffect to
        /// SilenceAbnormalEffect.
        /// </summary>
        ConfusionAbnormalEffect = CategoryAbnormalEffectBegin,
        TacticianAbnormalEffect,
        BlessAbnormalEffect,
        NewTypeAbnormalEffect,
        BlindAbnormalEffect,
        FearAbnormalEffect,
        FrozenAbnormalEffect,
        PoisonAbnormalEffect,
        StunAbnormalEffect,
        SilenceAbnormalEffect,

        CategoryAbnormalEffectEnd,

        WildMonsterDieEffect,
        SelectCircle,
        NormalItemBox,
        RareItemBox,
        NormalMonsterBarrel,
        RareMonsterBarrel,
        BarrelAttachEffect,
        AngerEffect,
        SpawnEffect,
        PlayerSpawnEffect,
        ShieldEffect,
        ShieldDestroyEffect,
        PlayerDisapperEffecct,
        PlayerTeleportEffect,
        RaidBossAppearEffect,
        RaidBossDisappearEffect,
        PullEffect,
        PullCastingEffect,
        PushEffect,

        /// <summary>
        /// Max is one past the last real key and sizes Path, so keys added before Max grow the
        /// array on their own.
        /// </summary>
        Max,

        // 플레이어 팀(0) / 몬스터 팀 쪽 이름
        PlayerAppearEffect = PlayerSpawnEffect,
        MonsterAppearEffect = SpawnEffect,
        PlayerMark = RedTeamMark,
        MonsterMark = BlueTeamMark,
        PlayerTombstone = RedTeamTombStone,
        MonsterTombstone = BlueTeamTombStone,
        MonsterCollapseReward = NormalMonsterBarrel,
        MonsterCollapseReward2 = RareMonsterBarrel,
        ItemCollapseReward = NormalItemBox,
        ItemCollapseReward2 = RareItemBox,
    }

    /// <summary>
    /// One slot for each key value from 0 to Max - 1, shared by every instance and indexed with
    /// (int)key. A value at or above Max throws IndexOutOfRangeException. The array is public and
    /// writable, so entries can be replaced at runtime before a container's Reserve reads them.
    /// </summary>
    public static string[] Path = new string[(int)KeyType.Max];

    /// <summary>
    /// Assigned by BattleResourceContainer.CreateResource right after it adds this component.
    /// </summary>
    public KeyType Key;

    /// <summary>
    /// Filled by SaveInitialState. Until then they hold default values, a zero quaternion and zero
    /// scale, and RestoreInitialState would apply those as they are.
    /// </summary>
    Quaternion _InitialLocalRotation;
    Vector3 _InitialLocalScale;

    /// <summary>
    /// 统一问题，resource path 代替资源引用
    /// </summary>
    static BattleResource()
    {
        // The runtime runs this constructor once, before Path or any other static member is first
        // used, so every reader of Path sees the filled table.
        Set(KeyType.HealEffect              , "Effect/Battle/Heal/Effect_Heal_01_Prefab");
        Set(KeyType.CureEffect              , "Effect/Battle/Heal/Effect_Cure_01_Prefab");


        // CategoryBoltEffectBegin has the same value as FireBoltEffect, so this call fills the
        // fire bolt slot; the explosion, zone, projectile, hit and abnormal groups below start the
        // same way.
        Set(KeyType.CategoryBoltEffectBegin        , "Effect/Battle/Skill/Bolt/Fire/Effect_FireBolt_01_Prefab");
        Set(KeyType.IceBoltEffect                  , "Effect/Battle/Skill/Bolt/Ice/Effect_IceBolt_01_Prefab");
        Set(KeyType.PoisonBoltEffect               , "Effect/Battle/Skill/Bolt/Poison/Effect_PoisonBolt_01_Prefab");
        Set(KeyType.LightningBoltEffect            , "Effect/Battle/Skill/Bolt/Lightning/Effect_LightningBolt01_Prefab");
        Set(KeyType.HolyBoltEffect                 , "Effect/Battle/Skill/Bolt/Holy/Effect_HolyBolt01_Prefab");
        Set(KeyType.DarkBoltEffect                 , "Effect/Battle/Skill/Bolt/Dark/Effect_DarkBolt01_Prefab");
        // Paths are plain strings, so a wrong one is not caught here; it only shows when the load
        // returns null and the container stops creating instances.
        Set(KeyType.HuoJianBoltEffect                 , "Effect_Dr/huojian/huojian");
        Set(KeyType.DaHuoQiuBoltEffect                 , "Effect_Dr/ranshaodeyanshi/ranshaodeyanshi");
        

        // Fills the Phys_NormalExplosionEffect slot through the shared Begin value.
        Set(KeyType.CategoryExplosionEffectBegin   , "Effect/Battle/Skill/Bolt/Common/Bolt_Common_01_Prefab");
        Set(KeyType.Phys_FireExplosionEffect       , "Effect/Battle/Skill/Bolt/Common/Fire/Bolt_Common_Fire_01_Prefab");
        Set(KeyType.Phys_IceExplosionEffect        , "Effect/Battle/Skill/Bolt/Common/Ice/Bolt_Common_Ice_01_Prefab");
        Set(KeyType.Phys_PoisonExplosionEffect     , "Effect/Battle/Skill/Bolt/Common/Poison/Bolt_Common_Poison_01_Prefab");
        Set(KeyType.Phys_LightingExplosionEffect   , "Effect/Battle/Skill/Bolt/Common/Lightning/Bolt_Common_Lightning_01_Prefab");
        Set(KeyType.Phys_HolyExplosionEffect       , "Effect/Battle/Skill/Bolt/Common/Holy/Bolt_Common_Holy_01_Prefab");
        Set(KeyType.Phys_DarkExplosionEffect       , "Effect/Battle/Skill/Bolt/Common/Dark/Bolt_Common_Dark_01_Prefab");

        // The magic explosions load from each element's own bolt folder, while the physical ones
        // above share the Common folder.
        Set(KeyType.Magic_FireExplosionEffect      , "Effect/Battle/Skill/Bolt/Fire/Effect_FireBoltExplosion_01_Prefab");
        Set(KeyType.Magic_IceExplosionEffect       , "Effect/Battle/Skill/Bolt/Ice/Effect_IceBoltExplosion_01_Prefab");
        Set(KeyType.Magic_PoisonExplosionEffect    , "Effect/Battle/Skill/Bolt/Poison/Effect_PoisonBoltExplosion_01_Prefab");
        Set(KeyType.Magic_LightingExplosionEffect  , "Effect/Battle/Skill/Bolt/Lightning/Effect_LightningBoltExplosion_01_Prefab");
        Set(KeyType.Magic_HolyExplosionEffect      , "Effect/Battle/Skill/Bolt/Holy/Effect_HolyBoltExplosion_01_Prefab");
        Set(KeyType.Magic_DarkExplosionEffect      , "Effect/Battle/Skill/Bolt/Dark/Effect_DarkBoltExplosion_01_Prefab");


        // Fills the Phys_NormalZoneLongEffect slot through the shared Begin value.
        Set(KeyType.CategoryZoneEffectBegin        , "Effect/Battle/Skill/ZoneType/Common/Effect_Zone_Common_G12_01_Prefab");
        Set(KeyType.Phys_NormalZoneWideEffect      , "Effect/Battle/Skill/ZoneType/Common/Effect_Zone_Common_G31_01_Prefab");
        Set(KeyType.Phys_NormalZoneCircleEffect    , "Effect/Battle/Skill/ZoneType/Common/Effect_Zone_Common_G33_01_Prefab");

        Set(KeyType.Phys_FireZoneLongEffect        , "Effect/Battle/Skill/ZoneType/Common/Fire/Effect_Zone_Common_Fire_G12_01_Prefab");
        Set(KeyType.Phys_FireZoneWideEffect        , "Effect/Battle/Skill/ZoneType/Common/Fire/Effect_Zone_Common_Fire_G31_01_Prefab");
        Set(KeyType.Phys_FireZoneCircleEffect      , "Effect/Battle/Skill/ZoneType/Common/Fire/Effect_Zone_Common_Fire_G33_01_Prefab");

        Set(KeyType.Phys_IceZoneLongEffect         , "Effect/Battle/Skill/ZoneType/Common/Ice/Effect_Zone_Common_Ice_G12_01_Prefab");
        Set(KeyType.Phys_IceZoneWideEffect         , "Effect/Battle/Skill/ZoneType/Common/Ice/Effect_Zone_Common_Ice_G31_01_Prefab");
        Set(KeyType.Phys_IceZoneCircleEffect       , "Effect/Battle/Skill/ZoneType/Common/Ice/Effect_Zone_Common_Ice_G33_01_Prefab");
        
        Set(KeyType.Phys_PoisonZoneLongEffect      , "Effect/Battle/Skill/ZoneType/Common/Poison/Effect_Zone_Common_Poison_G12_01_Prefab");
        Set(KeyType.Phys_PoisonZoneWideEffect      , "Effect/Battle/Skill/ZoneType/Common/Poison/Effect_Zone_Common_Poison_G31_01_Prefab");
        Set(KeyType.Phys_PoisonZoneCircleEffect    , "Effect/Battle/Skill/ZoneType/Common/Poison/Effect_Zone_Common_Poison_G33_01_Prefab");
        
        
        Set(KeyType.Phys_LightningZoneLongEffect   , "Effect/Battle/Skill/ZoneType/Common/Lightning/Effect_Zone_Common_Lightning_G12_01_Prefab");
        Set(KeyType.Phys_LightningZoneWideEffect   , "Effect/Battle/Skill/ZoneType/Common/Lightning/Effect_Zone_Common_Lightning_G31_01_Prefab");
        Set(KeyType.Phys_LightningZoneCircleEffect , "Effect/Battle/Skill/ZoneType/Common/Lightning/Effect_Zone_Common_Lightning_G33_01_Prefab");
        
        Set(KeyType.Phys_HolyZoneLongEffect        , "Effect/Battle/Skill/ZoneType/Common/Holy/Effect_Zone_Common_Holy_G12_01_Prefab");
        Set(KeyType.Phys_HolyZoneWideEffect        , "Effect/Battle/Skill/ZoneType/Common/Holy/Effect_Zone_Common_Holy_G31_01_Prefab");
        Set(KeyType.Phys_HolyZoneCircleEffect      , "Effect/Battle/Skill/ZoneType/Common/Holy/Effect_Zone_Common_Holy_G33_01_Prefab");

        Set(KeyType.Phys_DarkZoneLongEffect        , "Effect/Battle/Skill/ZoneType/Common/Dark/Effect_Zone_Common_Dark_G12_01_Prefab");
        Set(KeyType.Phys_DarkZoneWideEffect        , "Effect/Battle/Skill/ZoneType/Common/Dark/Effect_Zone_Common_Dark_G31_01_Prefab");
        Set(KeyType.Phys_DarkZoneCircleEffect      , "Effect/Battle/Skill/ZoneType/Common/Dark/Effect_Zone_Common_Dark_G33_01_Prefab");


        Set(KeyType.Magic_FireZoneLongEffect       , "Effect/Battle/Skill/ZoneType/Fire/Effect_Zone_Fire_G12_01_Prefab");
        Set(KeyType.Magic_FireZoneWideEffect       , "Effect/Battle/Skill/ZoneType/Fire/Effect_Zone_Fire_G31_01_Prefab");
        Set(KeyType.Magic_FireZoneCircleEffect     , "Effect/Battle/Skill/ZoneType/Fire/Effect_Zone_Fire_G33_01_Prefab");

        Set(KeyType.Magic_IceZoneLongEffect        , "Effect/Battle/Skill/ZoneType/Ice/Effect_Zone_Ice_G12_01_Prefab");
        Set(KeyType.Magic_IceZoneWideEffect        , "Effect/Battle/Skill/ZoneType/Ice/Effect_Zone_Ice_G31_01_Prefab");
        Set(KeyType.Magic_IceZoneCircleEffect      , "Effect/Battle/Skill/ZoneType/Ice/Effect_Zone_Ice_G33_01_Prefab");
        Set(KeyType.Magic_IceZoneNewTypeEffect      , "Effect_jry/baofengxue/baofengxue");
        
        Set(KeyType.Magic_PoisonZoneLongEffect     , "Effect/Battle/Skill/ZoneType/Poison/Effect_Zone_Poison_G12_01_Prefab");
        Set(KeyType.Magic_PoisonZoneWideEffect     , "Effect/Battle/Skill/ZoneType/Poison/Effect_Zone_Poison_G31_01_Prefab");
        Set(KeyType.Magic_PoisonZoneCircleEffect   , "Effect/Battle/Skill/ZoneType/Poison/Effect_Zone_Poison_G33_01_Prefab");


        Set(KeyType.Magic_LightningZoneLongEffect  , "Effect/Battle/Skill/ZoneType/Lightning/Effect_Zone_Lightning_G12_01_Prefab");
        Set(KeyType.Magic_LightningZoneWideEffect  , "Effect/Battle/Skill/ZoneType/Lightning/Effect_Zone_Lightning_G31_01_Prefab");
        Set(KeyType.Magic_LightningZoneCircleEffect, "Effect/Battle/Skill/ZoneType/Lightning/Effect_Zone_Lightning_G33_01_Prefab");
        // The same path string is also assigned to NewType_Cyclone_Physical_Melee below; the two
        // keys are still separate slots, so a container for each key loads its own copies.
        Set(KeyType.Magic_LightningZoneNewTypeEffect, "Effect_Dr/daorenfengbao/daorenfengbao");

        Set(KeyType.Magic_HolyZoneLongEffect       , "Effect/Battle/Skill/ZoneType/Holy/Effect_Zone_Holy_G12_01_Prefab");
        Set(KeyType.Magic_HolyZoneWideEffect       , "Effect/Battle/Skill/ZoneType/Holy/Effect_Zone_Holy_G31_01_Prefab");
        Set(KeyType.Magic_HolyZoneCircleEffect     , "Effect/Battle/Skill/ZoneType/Holy/Effect_Zone_Holy_G33_01_Prefab");

        Set(KeyType.Magic_DarkZoneLongEffect       , "Effect/Battle/Skill/ZoneType/Dark/Effect_Zone_Dark_G12_01_Prefab");
        Set(KeyType.Magic_DarkZoneWideEffect       , "Effect/Battle/Skill/ZoneType/Dark/Effect_Zone_Dark_G31_01_Prefab");
        Set(KeyType.Magic_DarkZoneCircleEffect     , "Effect/Battle/Skill/ZoneType/Dark/Effect_Zone_Dark_G33_01_Prefab");

        Set(KeyType.Suicide_HandZoneCircleEffect     , "Effect_Dr/siwangbaozha/siwangbaozha");
        
        // MagicCircle and MagicCircleBurst lie outside every Begin/End range.
        Set(KeyType.MagicCircle                    , "Effect/Battle/MagicCircle/Effect_MagicCircle_01_Prefab");
        Set(KeyType.MagicCircleBurst               , "Effect/Battle/MagicCircle/Effect_MagicCircle_02_Prefab");

        // Fills the ArrowProjectile slot through the shared Begin value.
        Set(KeyType.CategoryProjectileBegin        , "Effect/Battle/Projectile/Effect_Arrow_Trail_01_Prefab");
        Set(KeyType.BulletProjectile               , "Effect/Battle/Projectile/Effect_Gun_Trail_01_Prefab");
        Set(KeyType.FlowerProjectile               , "Effect/Battle/Projectile/Effect_Flower_Trail_01_Prefab");

        Set(KeyType.BuffEffect                     , "Effect/Battle/MagicCircle/Effect_BuffUse_01_Prefab");
        Set(KeyType.WuLiDunQiangBuffEffect         , "Effect_Dr/dunqiang/dunqiang");

        Set(KeyType.MoFaDunQiangBfuffEffect         , "Effect_Dr/mofadunqiang/mofadunqiang");
        Set(KeyType.AllHealthEffect                 , "Effect_Dr/quntizhiliao/quntizhiliao");
        Set(KeyType.AllAnagerEffect                 , "Effect_Dr/quntichaofeng/quntichaofeng");

        Set(KeyType.DebuffEffect                   , "Effect/Battle/MagicCircle/Effect_DeBuffUse_01_Prefab");

        // Fills the HitEffect slot through the shared Begin value.
        Set(KeyType.CategoryHitEffectBegin         , "Effect/Battle/Hit/Effect_Hit_01_Prefab");
        Set(KeyType.StrongHitEffet                 , "Effect/Battle/Hit/Effect_StrongHit_01_Prefab");
        Set(KeyType.WeakHitEffect                  , "Effect/Battle/Hit/Effect_WeakHit_01_Prefab");

        // PlayerMark and MonsterMark are aliases of these two keys, so these entries also serve
        // those names.
        Set(KeyType.RedTeamMark, "Effect/Battle/Team/Effect_GreenTeam_Prefab");
        Set(KeyType.BlueTeamMark, "Effect/Battle/Team/Effect_RedTeam_Prefab");

        // PlayerTombstone and MonsterTombstone alias these keys and read the same two entries.
        Set(KeyType.RedTeamTombStone, "Effect/Battle/Tombstone/Effect_TombStone_Player");
        Set(KeyType.BlueTeamTombStone, "Effect/Battle/Tombstone/Effect_TombStone_Enemy");


        Set(KeyType.RunDust                          , "Effect/Battle/RunDust/Effect_RunDust_Prefab");
        Set(KeyType.FallbackSweat                    , "Effect/Battle/State/Effect_Runaway_01_Prefab");

        // Fills the ConfusionAbnormalEffect slot through the shared Begin value.
        Set(KeyType.CategoryAbnormalEffectBegin      , "Effect/Battle/State/Effect_Confusion_01_Prefab");
        Set(KeyType.TacticianAbnormalEffect          , "Effect/Battle/State/Effect_Tactician_01_Prefab");
        Set(KeyType.BlessAbnormalEffect              , "Effect/Battle/State/Effect_Bless_01_Prefab");
        Set(KeyType.NewTypeAbnormalEffect            , "Effect/Battle/State/Effect_NewType_01_Prefab");
        Set(KeyType.BlindAbnormalEffect              , "Effect/Battle/State/Effect_Blind_01_Prefab");
        Set(KeyType.FearAbnormalEffect               , "Effect/Battle/State/Effect_Fear_01_Prefab");
        Set(KeyType.FrozenAbnormalEffect             , "Effect/Battle/State/Effect_Frozen_01_Prefab");
        Set(KeyType.PoisonAbnormalEffect             , "Effect/Battle/State/Effect_Poison_01_Prefab");
        Set(KeyType.StunAbnormalEffect               , "Effect/Battle/State/Effect_Stun_01_Prefab");
        Set(KeyType.SilenceAbnormalEffect            , "Effect/Battle/State/Effect_Silence_01_Prefab");

        Set(KeyType.WildMonsterDieEffect, "Effect/Battle/Die/Effect_MonsterDie");
        Set(KeyType.SelectCircle, "Ui/SelectMerc/Combat_SelectMerc_Prefab");
        // The item box and monster barrel entries are also reached through the ItemCollapseReward
        // and MonsterCollapseReward aliases.
        Set(KeyType.NormalItemBox, "Ui/ItemBox/ItemBox_01_Reward_Prefab");
        Set(KeyType.RareItemBox, "Ui/ItemBox/ItemBox_02_Reward_Prefab");
        Set(KeyType.NormalMonsterBarrel, "Ui/MonsterBarrel/MonsterBarrel_01_Reward_Prefab");
        Set(KeyType.RareMonsterBarrel, "Ui/MonsterBarrel/MonsterBarrel_02_Reward_Prefab");
        Set(KeyType.BarrelAttachEffect, "Effect/Battle/MonsterBarrel/Effect_BarrelAttachUI_01_Prefab");
        Set(KeyType.AngerEffect, "Effect/Battle/State/Effect_Taunt_01_Prefab");
        // SpawnEffect and PlayerSpawnEffect also serve MonsterAppearEffect and PlayerAppearEffect.
        Set(KeyType.SpawnEffect, "Effect/Battle/MonsterSpawn/Effect_MonsterSpawn_01_Prefab");
        Set(KeyType.PlayerSpawnEffect, "Effect/Battle/MonsterSpawn/Effect_PlayerSpawn_01_Prefab");
        Set(KeyType.ShieldEffect, "Effect/Battle/MagicShield/Effect_MagicShield_01_Prefab");
        Set(KeyType.ShieldDestroyEffect, "Effect/Battle/MagicShield/Effect_MagicShield_End_01_Prefab");
        Set(KeyType.PlayerDisapperEffecct, "Effect/Battle/MonsterSpawn/Effect_PlayerDisappear_01_Prefab");
        Set(KeyType.PlayerTeleportEffect, "Effect/Battle/MonsterSpawn/Effect_PlayerTeleport_01_Prefab");
        Set(KeyType.RaidBossAppearEffect, "Effect/Battle/MonsterSpawn/Effect_RaidBossAppear_01_Prefab");
        Set(KeyType.RaidBossDisappearEffect, "Effect/Battle/MonsterSpawn/Effect_RaidBossDisappear_01_Prefab");
        Set(KeyType.PullEffect, "Effect/Battle/Skill/Pull/Effect_Pull_01_Prefab");
        Set(KeyType.PullCastingEffect, "Effect/Battle/Skill/Pull/Effect_Pull_Casting_01_Prefab");
        Set(KeyType.PushEffect, "Effect/Battle/Skill/Push/Effect_Push_01_Prefab");

        // These keys are declared inside the zone group but set last; the order of Set calls does
        // not matter, because each call writes only its own slot.
        Set(KeyType.NewType_Cyclone_Physical_Melee, "Effect_Dr/daorenfengbao/daorenfengbao");
        Set(KeyType.NewType_StickStun_Physical_Melee, "Effect_Dr/jingubangzadi/jingubang_prefab");
        Set(KeyType.NewType_FastAttact_Physical_Melee, "Effect_Dr/yingzibuff/yingzibuff");
        Set(KeyType.NewType_Refelect_Physical, "Effect_Dr/shanghaifantan/shanghaifantan");
        Set(KeyType.NewType_ArrowRain_Physical_Range, "Effect_Dr/jianyu/jianyu");
        Set(KeyType.NewType_AimedShot_Physical_Range, "Effect_Dr/zidantexiao/zidantexiao");
        Set(KeyType.NewType_HpRecover_Buff, "Effect_Dr/shixuelangren/shixuelangren");
        Set(KeyType.NewType_AllAttack_Magic, "Effect_Dr/juduhuan/juduhuan");
        Set(KeyType.NewType_BoatBlind_Physical_Range, "Effect_Dr/haidaochuanchongji/haidaochuan_prefab");
        Set(KeyType.NewType_HolyDouble_Magic, "Effect_Dr/emodechibang/emodechibang");
        Set(KeyType.NewType_DoubleShot_Physical_Range, "Effect_Dr/sandansheji/sandansheji");

    }

    /// <summary>
    /// Writes by numeric value, so an alias or Begin marker writes its target's slot, and a later
    /// call for the same value replaces the earlier path.
    /// </summary>
    static void Set(KeyType key, string val)
    {
        Path[(int)key] = val;
    }

    /// <summary>
    /// Call once, before the object is moved or reparented; the container calls it right after
    /// adding this component, while the object still has the local rotation and scale it was loaded
    /// with.
    /// </summary>
    public void SaveInitialState()
    {
        _InitialLocalRotation = this.transform.localRotation;
        _InitialLocalScale = this.transform.localScale;
    }

    /// <summary>
    /// Position is zeroed rather than restored. The container detaches the object from its parent
    /// first, so this places it at the world origin until the caller moves it.
    /// </summary>
    public void RestoreInitialState()
    {
        transform.localPosition = new Vector3(0, 0, 0);
        transform.localRotation = _InitialLocalRotation;
        transform.localScale = _InitialLocalScale;
    }
}
