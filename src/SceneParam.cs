/*
 * Base type for data passed between scenes. Every parameter is stored in SceneParamManager under
 * its concrete type. Find returns the stored parameter of T or of any subclass of T. Instance
 * reuses that parameter or makes a new one. NewInstance always replaces it, so each concrete type
 * has at most one live parameter.
 */
using System;
using UnityEngine;
using Core;

/// <summary>
/// 씬 간에 데이터를 전달하기 위해 만들어지는 클래스. 
/// </summary>
public class SceneParam
{
    public SceneParam()
    {
    }

    public static void Destroy(SceneParam param)
    {
        SceneParamManager.Instance.Destroy(param);
    }

    public static T Find<T>() where T:SceneParam
    {
        T param = SceneParamManager.Instance.Find<T>();
        return param;
    }

    public static T Instance<T>() where T : SceneParam, new()
    {
        T param = SceneParamManager.Instance.Find<T>();
        if (param == null)
        {
            param = NewInstance<T>();
        }
        return param;
    }

    //만약 param 상속관계에 변화가 일어난다면(MonsterListSceneParam -> SelectTrainingMonsterSceneParam_MonsterList) 
    // 직접 SceneParam.Destory로 이전 상속 객체를 지워줘야합니다.
    public static T NewInstance<T>() where T : SceneParam, new()
    {
        //Register 전에 실패시 명시적으로 SceneParamManager.Destroy 해주는 것 처럼 처리한다.
        if (typeof(T).BaseType != typeof(SceneParam))
        {
            Type baseType = typeof(T).BaseType;
            var instance = SceneParamManager.Instance.Find(baseType);
            if (instance != null)
            {
                SceneParamManager.Instance.Destroy(instance);
            }
       }

        T param = Find<T>();
        if (param != null)
        {
            SceneParamManager.Instance.Destroy(param);
        }

		T newInstance = new T();
        SceneParamManager.Instance.Register(newInstance);

        return newInstance;
    }

    public virtual void OnDestroy()
    {
    }

    /// <summary>
    /// SceneParam does not overload ==, so this is a reference null check, and !param is true only
    /// for null.
    /// </summary>
    public static bool operator !(SceneParam x)
    {
        return x == null;
    }
    //-------------------------------
}
