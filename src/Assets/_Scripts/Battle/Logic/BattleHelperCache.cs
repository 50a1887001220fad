/*
 * Keeps a copy of a helper info list on a lazily created singleton and clears it after a
 * 300-second timer. CacheHelperInfos copies the list and starts the timer coroutine by name;
 * ClearHelperInfosCache nulls the list and stops that timer. Readers of HelperInfos must handle
 * null.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Core;

public class BattleHelperCache : MonoBehaviour
{
    private static BattleHelperCache _instance = null;
    public static BattleHelperCache Instance
    {
        get
        {
            if (_instance == null)
            {
                // Built on first access on a new GameObject when no instance exists.
                GameObject go = new GameObject();
                go.name = "BattleHelperCache";

                _instance = go.AddComponent<BattleHelperCache>();
            }

            return _instance;
        }
    }

    private List<HelperInfo> _helperInfos;
    public List<HelperInfo> HelperInfos
    {
        get 
        { 
            return _helperInfos; 
        }
    }

    public void CacheHelperInfos(List<HelperInfo> helperInfos)
    {
        // Copies into a new list so later changes to the caller's list do not alter the cache.
        _helperInfos = new List<HelperInfo>(helperInfos);

        StartCoroutine("WaitForClearHelperCache");
    }

    public void ClearHelperInfosCache()
    {
        _helperInfos = null;

        // Stopping by the same string name cancels the timer started in CacheHelperInfos.
        StopCoroutine("WaitForClearHelperCache");
    }

    IEnumerator WaitForClearHelperCache()
    {
        yield return new WaitForSeconds(300);

        ClearHelperInfosCache();
    }

}
