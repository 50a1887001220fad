/*
 * Keeps one SceneParam per concrete type in a dictionary on an object that survives scene loads.
 * Lookups by a base type scan for any assignable entry, and the last lookup result is cached. The
 * cache is cleared when that parameter is destroyed or when Clear runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 씬간의 state를 유지 시키기 위해 SceneParams를 저장하는 매니저입니다.
/// 씬 이동시에 데이터를 넘겨줄때 SceneParam을 생성 후 Register 해서 Find로 찾아 사용합니다.
/// </summary>
public class SceneParamManager : MonoBehaviour
{
    private static SceneParamManager mInstance;

    public static SceneParamManager Instance
    {
        get
        {
            // Creating the object on first access calls Awake, which marks it to survive scene
            // loads.
            if (mInstance == null)
            {
                GameObject rootParamManager = new GameObject("*SceneParamManager");
                mInstance = rootParamManager.AddComponent<SceneParamManager>();
            }
            return mInstance;
        }
    }

    private Type cachedKey;
    private SceneParam cachedParam;
    Dictionary<Type, SceneParam> sceneParamTable = new Dictionary<Type, SceneParam>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Clear()
    {
        cachedKey = null;
        cachedParam = null;
        sceneParamTable.Clear();
    }

    public void Register(SceneParam param)
    {
        // Dictionary.Add throws when the type is already present. Callers destroy the old
        // parameter first, as NewInstance does.
        sceneParamTable.Add(param.GetType(), param);
    }

    public void Destroy(SceneParam param)
    {
        // Ignores null. Otherwise the parameter's OnDestroy runs, and the entry is removed under
        // its concrete type, which is the key Register used.
        if (!param) { return; }

        if (param == cachedParam)
        {
            cachedKey = null;
            cachedParam = null;
        }

        param.OnDestroy();

        Type key = param.GetType();

        sceneParamTable.Remove(key);
    }

    /// <summary>
    /// The cache is checked first, then an exact key match, then the first entry whose type derives
    /// from the requested one. A base-type match is cached under the requested type.
    /// </summary>
    public SceneParam Find(Type type)
    {
        if (cachedKey == type)
        {
            return cachedParam;
        }

        SceneParam param;
        if (sceneParamTable.TryGetValue(type, out param))
        {
            cachedKey = type;
            cachedParam = param;

            return param;
        }

        foreach (KeyValuePair<Type, SceneParam> kvp in sceneParamTable)
        {
            if (type.IsAssignableFrom(kvp.Key))
            {
                cachedKey = type;
                cachedParam = kvp.Value;
                return kvp.Value;
            }
        }

        return null;
    }

    public T Find<T>() where T : SceneParam
    {
        return Find(typeof(T)) as T;
    }
    //-------------------------------
}
