/*
 * Switches between mutually exclusive objects keyed by integer id: -1 for the enabled state, -2
 * for the disabled state, and Inspector-set ids for custom ones. The table is built once, on the
 * first ChangeState or SetActive, and the current id is kept so SetActive can hide everything or
 * bring back just that state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIState : MonoBehaviour
{
#region member veriable

    public GameObject enabledState;

    public GameObject disabledState;

    public CustomStateItem[] customs;

    private Dictionary<int, GameObject> _statesDict = new Dictionary<int, GameObject>();

    private bool _inited;

    #endregion

    [Serializable]
    public class CustomStateItem
    {
        public int id;
        public GameObject target;
    }

    void Init()
    {
        if (_inited) return;
        if (enabledState != null) _statesDict.Add(-1, enabledState);
        if (disabledState != null) _statesDict.Add(-2, disabledState);
        if(customs != null)
        {
            // Dictionary.Add throws on a duplicate id, including a custom id of -1 or -2 while
            // those states are assigned.
            foreach (var custom in customs) _statesDict.Add(custom.id, custom.target);
        }
        _inited = true;

        curstate = -1;
    }

    public void ChangeState(UIStateType type)
    {
        ChangeState((int)type);
    }
    
    public void ChangeState(int id)
    {
        if (!_inited) Init();

        foreach (var entry in _statesDict)
        {
            if (entry.Key != id) entry.Value.SetActive(false);
        }
        GameObject target;
        if (_statesDict.TryGetValue(id, out target)) target.SetActive(true);

        curstate = id;
    }

    private int curstate;
    public void SetActive(bool val)
    {
        if (!_inited) Init();

        foreach(var entry in _statesDict)
        {
            entry.Value.SetActive( val && entry.Key == curstate );
        }
    }
}
