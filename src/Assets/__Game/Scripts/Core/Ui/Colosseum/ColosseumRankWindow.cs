/*
 * Shows the top-rank window: Show places the window prefab under the UI camera, and ShowWindow
 * adds one item widget per rank entry to the grid. The static instance is set in ShowWindow and
 * cleared in Close, so Instance is non-null from showing until closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColosseumRankWindow : MonoBehaviour {
    private static ColosseumRankWindow instance = null;
    public static ColosseumRankWindow Instance { get { return instance; } }

    public GameObject itemPrefab;
    public UIGrid grid;

    /// <summary>
    /// Show does not close an earlier window; instance is simply overwritten by the newest one.
    /// </summary>
    public static ColosseumRankWindow Show(List<ColosseumRankInfo> rankInfos) {
        GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/_Colosseum/ColosseumRankWindow");
        ColosseumRankWindow window = prefab.GetComponent<ColosseumRankWindow>();

        UIUtil.AttachToCamera(prefab);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;

        window.ShowWindow(rankInfos);
        return window;
    }

    private void ShowWindow(List<ColosseumRankInfo> rankInfos) {
        instance = this;

        for(int i = 0; i < rankInfos.Count; i++) {
            GameObject go = Instantiate(itemPrefab) as GameObject;
            go.transform.parent = grid.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            ColosseumRankItemWidget widget = go.GetComponent<ColosseumRankItemWidget>();
            widget.Set(rankInfos[i]);
        }
        
        // Repositioning is requested once, after every row has been parented, so the grid lays out
        // all rows together.
        grid.repositionNow = true;
    }

    public void Close() {
        instance = null;
        DestroyObject(gameObject);
    }
}
