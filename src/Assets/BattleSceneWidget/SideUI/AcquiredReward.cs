/*
 * Shows the counts of items and monsters acquired in battle, read from the battle scene
 * parameters, and animates each newly picked-up reward from its world object to the matching icon
 * in the side panel. One live instance is published through Instance from Start until OnDestroy.
 * An absorb call shows the world object for a while, then swaps it for a UI copy on the HUD root
 * and places a pooled effect. It glides that copy toward the icon while changing its scale, then
 * destroys it and refreshes the counts, so a displayed number rises only once its animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 戦闘中に獲得した報酬を表示・アニメーションをコントロールするクラス
public class BattleAcquiredRewardWidget : MonoBehaviour
{
    /// <summary>
    /// Set in Start after the counts are first refreshed and cleared in OnDestroy, so it is null
    /// before Start and after destruction.
    /// </summary>
    private static BattleAcquiredRewardWidget _instance;

    public GameObject CautionMsg;
    public GameObject NormalItem;
    public GameObject RareItem;
    public GameObject NormalMonster;
    public GameObject RareMonster;

    public UILabel ItemNum;
    public UILabel MonsterNum;

    public GameObject ItemObj;
    public GameObject MonsterObj;

    /// <summary>
    /// Scales for one reward kind: World for the 3D object during its pause, and UIStart and UIEnd
    /// for the UI copy at the start and end of its flight.
    /// </summary>
    [Serializable]
    public class SizeInfo
    {
        public Vector3 World = Vector3.one;
        public Vector3 UIStart = new Vector3(45f, 45f, 45f);
        public Vector3 UIEnd = new Vector3(30f, 30f, 30f);
    }

    public SizeInfo BarrelSize;
    public SizeInfo ItemSize;

    public float SmoothTime = 0.2f;
    public float WorldAppearDuration = 2f;

    public static BattleAcquiredRewardWidget Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Counts are refreshed before the instance is published, so rewards already recorded when this
    /// widget starts also play the acquire sound here.
    /// </summary>
    void Start()
    {
        // 報酬獲得数と種類の更新
        OnAcquiredItem();
        OnAcquiredMonster();

        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void OnAcquiredItem()
    {
        BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
        if(param != null && param.acquiredItems.Count > 0)
        {
            // 獲得報酬種類の更新
            var items = param.acquiredItems;
            // The highest enum value among the acquired rewards picks the icon, so one Rare entry
            // among many Normal ones shows the rare icon. A value that is neither Normal nor Rare
            // leaves both icons as they were and plays no sound.
            var rewardType = items.Max(r => (int)r);

            switch((AcquiredRewardType)rewardType)
            {
                case AcquiredRewardType.Normal:
                    NormalItem.SetActive(true);
                    RareItem.SetActive(false);

                    UISoundPack.Instance.PlaySound(UISoundType.InBattleRewardAcquired);
                    break;
                case AcquiredRewardType.Rare:
                    NormalItem.SetActive(false);
                    RareItem.SetActive(true);

                    UISoundPack.Instance.PlaySound(UISoundType.InBattleRewardAcquired);
                    break;
            }

            ItemNum.text = param.acquiredItems.Count.ToString();
        }
        else
        {
            // With no scene parameters or an empty list, the normal icon and a count of 0 are
            // shown, without sound.
            NormalItem.SetActive(true);
            RareItem.SetActive(false);

            ItemNum.text = "0";
        }
    }

    void OnAcquiredMonster()
    {
        BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
        if (param != null && param.acquiredMonsters.Count > 0)
        {
            // 獲得報酬種類の更新
            var monsters = param.acquiredMonsters;
            // This uses the same rule as for items: the highest reward type among acquired
            // monsters decides which icon is shown.
            var rewardType = monsters.Max(r => (int)r);

            switch ((AcquiredRewardType)rewardType)
            {
                case AcquiredRewardType.Normal:
                    NormalMonster.SetActive(true);
                    RareMonster.SetActive(false);

                    UISoundPack.Instance.PlaySound(UISoundType.InBattleRewardAcquired);
                    break;
                case AcquiredRewardType.Rare:
                    NormalMonster.SetActive(false);
                    RareMonster.SetActive(true);

                    UISoundPack.Instance.PlaySound(UISoundType.InBattleRewardAcquired);
                    break;
            }

            MonsterNum.text = param.acquiredMonsters.Count.ToString();
        }
        else
        {
            NormalMonster.SetActive(true);
            RareMonster.SetActive(false);

            MonsterNum.text = "0";
        }
    }

    void ShowParticleEffects(GameObject obj)
    {
    }

    public void ToggleCaution(bool toggle)
    {
        CautionMsg.SetActive(toggle);
    }

    // アイテムの獲得
    public void AbsorbItemReward(AcquiredRewardType rewardType, GameObject obj3D, GameObject obj2D, Vector3 startPos)
    {
        // ワールドのアイテムとUIのアイテムの紐付け
        var target = rewardType == AcquiredRewardType.Rare ? RareItem : NormalItem;
        // The count refresh runs as the coroutine's last step, so the displayed total changes only
        // after the flight finishes.
        StartCoroutine(Absorb(target, obj3D, obj2D, startPos, () => OnAcquiredItem(), ItemSize));
    }

    // モンスターの獲得
    public void AbsorbMonsterReward(AcquiredRewardType rewardType, GameObject obj3D, GameObject obj2D, Vector3 startPos)
    {
        // ワールドのアイテムとUIのアイテムの紐付け
        var target = rewardType == AcquiredRewardType.Rare ? RareMonster : NormalMonster;
        // Monster rewards use BarrelSize rather than ItemSize for their three scales.
        StartCoroutine(Absorb(target, obj3D, obj2D, startPos, () => OnAcquiredMonster(), BarrelSize));
    }

    IEnumerator Absorb(GameObject target, GameObject obj3D, GameObject obj2D, Vector3 startPos, EndAbsorbCallback callback, SizeInfo sizeInfo)
    {
        // 獲得時の演出
        {
            obj3D.transform.localScale = sizeInfo.World;
            obj2D.SetActive(false);
            // WaitForSeconds counts scaled time, so this pause stretches or shrinks with
            // Time.timeScale.
            yield return new WaitForSeconds(WorldAppearDuration);

            obj2D.SetActive(true);
            // The UI copy is reparented to the HUD root before startPos is applied, so startPos is
            // a local position under that root.
            obj2D.transform.parent = HUDRoot.Instance.transform;
            obj2D.transform.localPosition = startPos;  // 大きさが合わない為の調整 startPos
            obj2D.transform.localScale = sizeInfo.UIStart;

            GameObject effect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.BarrelAttachEffect);
            effect.transform.position = obj3D.transform.position;
            effect.transform.rotation = Quaternion.Euler(-90f, 0, 0);
            effect.transform.localScale = Vector3.one;

            // The world object is destroyed only after the effect has been placed at its position.
            Destroy(obj3D);

            yield return new WaitForSeconds(0.5f);
        }

        // アイテムの移動 / 
        {
            var srcPos = obj2D.transform.position;
            var targetPos = target.transform.position;

            var controlPos = srcPos;

            var velocity = 0f;
            var ratio = 0f;

            // SmoothDamp eases ratio toward 1 without reaching it exactly, so the loop stops once
            // ratio reaches 0.98; the copy is destroyed just short of the target point.
            while (ratio < 0.98f)
            {
                ratio = Mathf.SmoothDamp(ratio, 1f, ref velocity, SmoothTime);

                var pos = MathHelper.Spline(srcPos, targetPos, controlPos, ratio);
                var scale = Vector3.Slerp(sizeInfo.UIStart, sizeInfo.UIEnd, ratio);

                // Z is pinned to the target's depth for the whole flight, while x and y follow the
                // spline.
                obj2D.transform.position = new Vector3(pos.x, pos.y, targetPos.z);
                obj2D.transform.localScale = scale;

                yield return null;
            }
        }

        // 演出終了後のオブジェクト削除
        Destroy(obj2D);

        // 獲得数の更新
        callback();
    }

    /// <summary>
    /// Signature of the completion action that Absorb runs after destroying the UI copy.
    /// </summary>
    delegate void EndAbsorbCallback();
}
