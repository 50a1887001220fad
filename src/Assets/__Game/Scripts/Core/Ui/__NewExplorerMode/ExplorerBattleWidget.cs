/*
 * Shows the battle panel for one explorer-mode map node. Show stores the node id and a close
 * callback, activates the panel and rebuilds the enemy list from the node's AI preset in the stage
 * table. A battle starts only while battles remain: it plays a sound, requests a random seed and
 * moves to the battle scene with the node id. Close hides the panel and calls the stored callback.
 */
using UnityEngine;

public class ExplorerBattleWidget : MonoBehaviour
{
    public UILabel remainBattleCount;
    public UIGrid monsterGrid;

    public GameObject monsterPrefab;

    int _nodeId;

    System.Action onClosed;

    /// <summary>
    /// Read from the session on every access, so values follow the current session data.
    /// </summary>
    public Core.ExplorerModeSchema explorerMode { get { return Session.Instance.teamInfo.explorerMode; } }

    public Core.ExplorerModeMapNodeSchema node {
        get {
            return explorerMode.getNode(_nodeId);
        }
    }

    public void Show(int nodeId, System.Action onClosed)
    {
        _nodeId = nodeId;
        this.onClosed = onClosed;

        gameObject.SetActive(true);
        Invalidate();
    }

    void Invalidate()
    {
        // 기존껀 파괴.
        for (int i = monsterGrid.transform.childCount - 1; i >= 0; i--) {
            // Children are destroyed immediately from the last index down, so indices stay valid
            // while removing and Reposition below sees only the new widgets.
            DestroyImmediate(monsterGrid.transform.GetChild(i).gameObject);
        }

        remainBattleCount.text = explorerMode.battleCount.ToString();

        var node = explorerMode.getNode(_nodeId);
        var preset = Core.BalanceManager.getStageTable().findExplorerAIPreset(node.presetId);
        foreach (var spawn in preset.spawnUnits) {
            GameObject go = Instantiate(monsterPrefab) as GameObject;
            go.transform.parent = monsterGrid.transform;
            go.transform.localScale = Vector3.one;
            ExplorerMonsterWidget widget = go.GetComponent<ExplorerMonsterWidget>();
            widget.Set(spawn.mobType, spawn.mobGrade, spawn.mobLevel);
        }

        monsterGrid.Reposition();
    }

    void StartBattle()
    {
        GoToBattle();
    }

    void GoToBattle()
    {
        // With no battles left the call returns silently, with no sound and no message.
        if (!CheckOverMaxStageBattleCount()) {
            return;
        }
        UISoundPack.Instance.PlaySound(UISoundType.AdventureAccept);

        var param = SceneParam.NewInstance<ExplorerBattleSceneParam>();
        param.NodeId = _nodeId;
        GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param, () => {
            Unload();
        });
    }

    /// <summary>
    /// 탐색모드에 남은 전투 횟수가 있는지 검사합니다.
    /// </summary>
    /// <returns><c>true</c> if battle count remains; otherwise, <c>false</c>.</returns>
    public bool CheckOverMaxStageBattleCount()
    {
        // True only when battleCount is above zero.
        bool result = explorerMode.battleCount > 0;

        return result;
    }

    public void Unload()
    {
    }

    public void Close()
    {
        gameObject.SetActive(false);

        // onClosed is set by Show and invoked without a null check, so Show has to run before
        // Close.
        onClosed();
    }
}
