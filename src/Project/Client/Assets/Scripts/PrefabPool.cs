using UnityEngine;
using System.Collections.Generic;

// 한 프리팹의 인스턴스 풀.
public class PrefabPool
{
    private GameObject _prefab;
    private Stack<GameObject> _pool = new Stack<GameObject>();

    public static PrefabPool Create(GameObject prefab, int size)
    {
        PrefabPool pool = new PrefabPool();
        pool._prefab = prefab;
        for (int i = 0; i < size; ++i)
        {
            pool.Pool(Object.Instantiate(prefab) as GameObject);
        }
        return pool;
    }

    public GameObject Get()
    {
        GameObject obj = (_pool.Count > 0) ? _pool.Pop() : Object.Instantiate(_prefab) as GameObject;
        obj.SetActive(true);
        return obj;
    }

    public void Pool(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.parent = null;
        _pool.Push(obj);
    }
}
