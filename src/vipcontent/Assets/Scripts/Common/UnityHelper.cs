/*
 * Scene-graph helpers: name lookup over a hierarchy including inactive objects, clearing children
 * with pooling, recursive layer changes and component collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnityHelper
{
    public static GameObject FindChild(GameObject obj, string name)
    {
        // The search includes obj itself and inactive descendants, and returns the first name
        // match in depth-first order, or null.
        var comps = obj.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform comp in comps)
        {
            if (comp.gameObject.name == name)
                return comp.gameObject;
        }

        return null;
    }

    //same as FindChild
    public static Transform FindTransform(GameObject obj, string name)
    {
        var comps = obj.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform comp in comps)
        {
            if (comp.gameObject.name == name)
                return comp as Transform;
        }

        return null;
    }

    public static void DestroyAllChilds(GameObject parent)
    {
        // Walking from the last index down keeps the remaining indices valid if a child leaves
        // this parent during the loop.
        for (int i = parent.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.transform.GetChild(i);

            if (child.GetComponent<GlobalPrefab>() != null)
            {
                GlobalPrefabPool.Instance.Pool(child.gameObject);
            }
            else
            {
                // Destroy takes effect at the end of the frame, so the child is hidden at once.
                child.gameObject.SetActive(false);
                Object.Destroy(child.gameObject);
            }
        }
    }

    public static void SetLayer(int newLayer, GameObject obj)
    {
        obj.layer = newLayer;

        foreach (Transform t in obj.transform)
        {
            SetLayer(newLayer, t.gameObject);
        }
    }

    public static void GetAllChildrenOfType<T>(Transform tr, List<T> result) where T : Component
    {
        // Collects at most one T per object, in pre-order, and appends to result without clearing
        // it.
        T comp = tr.GetComponent<T>();

        if (comp != null)
            result.Add(comp);

        for (int i = 0; i < tr.childCount; ++i)
        {
            Transform child = tr.GetChild(i);
            GetAllChildrenOfType(child, result);
        }
    }
}
