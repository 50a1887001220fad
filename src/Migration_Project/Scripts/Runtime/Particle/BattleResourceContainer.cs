/*
 * Keeps a stack of inactive, preloaded instances for one BattleResource key under a container
 * transform. Reserve sets the key and preloads; GetAvailableInstance pops one, detaches it, resets
 * it and activates it, creating two more when needed; PoolResource deactivates an instance and
 * pushes it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResourceContainer
{
    Stack<GameObject> _datas = new Stack<GameObject>();
    string _path;
    BattleResource.KeyType _key;
    Transform _container;

    public void Reserve(Transform container, BattleResource.KeyType key, int size)
    {
        _key = key;
        _path = BattleResource.Path[(int)_key];
        _container = container;

        // Tops the pool up rather than adding size: with 3 pooled and size 5, 2 are created, and a
        // size at or below the count creates none.
        int needCount = size - _datas.Count;
        if (needCount > 0)
            CreateResource(needCount);
    }

    void CreateResource(int size)
    {
        for (int index = 0; index < size; ++index)
        {
            var model = ResourceManager.LoadByPath(_path);

            if (model == null)
            {
                // A failed load ends the loop, so fewer instances than requested may exist.
                break;
            }

            var temp = model.AddComponent<BattleResource>();
            temp.Key = _key;

            temp.SaveInitialState();

            model.name = _path;

            model.SetActive(false);
            model.transform.parent = _container;

            _datas.Push(model);
        }
    }

    public GameObject GetAvailableInstance()
    {
        if (_datas.Count > 0)
        {
            var instance = _datas.Peek();
            if (instance != null)
            {
                if (instance.activeSelf)
                    CreateResource(2);
            }
        }
        else
        {
            CreateResource(2);
        }

        if (_datas.Count == 0)
            return null;

        var res = _datas.Pop();

        if (res == null)
        {
            return null;
        }

        res.transform.parent = null;

        var battleRes = res.GetComponent<BattleResource>();
        if (battleRes != null)
        {
            battleRes.RestoreInitialState();
        }

        res.SetActive(true);

        return res;
    }

    public void PoolResource(GameObject res)
    {
        res.SetActive(false);

        res.transform.parent = _container;

        _datas.Push(res);
    }
}
