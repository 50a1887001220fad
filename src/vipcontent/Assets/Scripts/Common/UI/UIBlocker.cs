/*
 * Keeps a single reference-counted UI blocker. The static methods go through an instance that is
 * found in the scene or created on first use; the first Block loads the blocker prefab under the
 * UI camera and calls SceneLoader.Block, and the Unblock that brings the count to zero destroys it
 * and calls SceneLoader.Unblock. Every call first checks whether the blocker was deactivated
 * elsewhere and, if so, discards it and resets the count.
 */
using UnityEngine;

public class UIBlocker : MonoBehaviour
{
#region Member Veriables

    private static UIBlocker _instance = null;

    private GameObject _blockObj = null;

    /// <summary>
    /// Number of Block calls not yet matched by Unblock; e.g. Block, Block, Unblock leaves 1 and
    /// the blocker stays up.
    /// </summary>
    private int _blockCount = 0; 
    #endregion


#region Properties

    private static UIBlocker Instance
    {
        get
        {
            if (_instance != null) return _instance;

            _instance = FindObjectOfType(typeof(UIBlocker)) as UIBlocker;

            if (_instance != null) return _instance;

            var go = new GameObject( "UIBlocker" );
            _instance = go.AddComponent<UIBlocker>();

            return _instance;
        }
    }

    #endregion


    #region Public Static

    public static void Block()
    {
        Instance.Block_Internal();
    }


    public static void Unblock()
    {
        Instance.Unblock_Internal();
    }


    public static bool IsBlocked()
    {
        return Instance.IsBlocked_Internal();
    }

    #endregion

    #region Private

    private void Block_Internal()
    {
        ValidateBlockObject();
        _blockCount++;
        if (_blockObj != null) return;

        Camera mainCamera = UICamera.mainCamera;

        _blockObj = ResourceManager.LoadByPath(ResourcePath.UIBlocker);
        _blockObj.transform.parent = mainCamera.transform;
        _blockObj.transform.position = mainCamera.transform.position;
        _blockObj.transform.localScale = Vector3.one;
        SceneLoader.Instance.Block();
    }


    private void Unblock_Internal()
    {
        ValidateBlockObject();
        _blockCount--;
        // Extra Unblock calls are clamped back to zero here and still reach SceneLoader.Unblock.
        if (_blockCount > 0) return;
        _blockCount = 0;
        if (_blockObj != null)
        {
            _blockObj.SetActive(false);
            Destroy( _blockObj );
            _blockObj = null;

        }
        SceneLoader.Instance.Unblock();

    }

    private bool IsBlocked_Internal()
    {
        ValidateBlockObject();
        if (_blockObj == null) return false;
        return _blockCount > 0;
    }

    private void ValidateBlockObject()
    {
        if (_blockObj != null && !_blockObj.activeInHierarchy)
        {
            _blockObj.SetActive(false);
            Destroy(_blockObj);
            _blockObj = null;
            _blockCount = 0;
        }
    }

    #endregion
}
