using UnityEngine;

public static class UITouch
{
#region Member Veriables

    // While set, only this object (and what lies under it) takes touches: the guide of a game event.
    private static GameObject _exclusive = null;
    #endregion


    #region Public Static

    public static void ExclusiveLock(GameObject target)
    {
        _exclusive = target;
    }


    public static void ExclusiveUnlock()
    {
        _exclusive = null;
    }


    public static bool HasAnyExclusive()
    {
        return _exclusive != null;
    }


    public static bool IsExclusive(GameObject obj)
    {
        return _exclusive != null && _exclusive == obj;
    }


    public static bool IsEnabled()
    {
        return !HasAnyExclusive();
    }


    public static bool IsEnabled(GameObject obj)
    {
        if (!HasAnyExclusive()) return true;

        for (Transform t = obj.transform; t != null; t = t.parent)
        {
            if (t.gameObject == _exclusive) return true;
        }
        return false;
    }

    #endregion
}
