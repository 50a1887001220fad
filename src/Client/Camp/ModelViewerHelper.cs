/*
 * Keeps one shared object that hosts viewer models, holds their renderer settings and spaces
 * viewers apart. Instance returns the cached helper if there is one, otherwise one found in the
 * scene, otherwise a new copy of the Camp/ModelViewerHelper resource.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelViewerHelper : MonoBehaviour
{
    static ModelViewerHelper _instance;
    public static ModelViewerHelper Instance
    {
        get
        {
            if (_instance != null)
            {
                return _instance;
            }
            _instance = FindObjectOfType(typeof(ModelViewerHelper)) as ModelViewerHelper;
            if (_instance != null)
            {
                return _instance;
            }
            Object obj = Resources.Load("Camp/ModelViewerHelper");
            GameObject go = Instantiate(obj) as GameObject;
            _instance = go.GetComponent<ModelViewerHelper>();
            return _instance;
        }
    }

    readonly Vector3 _baseModelPosition = new Vector3(100f, 100f, 100f);
    readonly Vector3 _baseCameraPosition = new Vector3(100f, 100f, 100f);
    float _offsetX = 0f;

    /// <summary>
    /// Maps a GameObject's instance ID to its horizontal offset, so each object keeps the slot it
    /// got first.
    /// </summary>
    readonly Dictionary<int, float> _dictOffset = new Dictionary<int, float>();

    public RendererConfig rendererConfig;

    /// <summary>
    /// 이미 만들어져 있는 뷰 인스턴스 오프셋을 위함
    /// </summary>
    public void GetModelAndCameraPosition(GameObject obj, ref Vector3 modelPos, ref Vector3 cameraPos)
    {
        // A new object gets the current _offsetX, which then grows by 10, so three viewers get 0,
        // 10 and 20. In the second slot, the default model position (-0.16, -10, 1.7) becomes
        // (109.84, 90, 101.7).
        float offsetX = _offsetX;
        if (_dictOffset.ContainsKey(obj.GetInstanceID()))
        {
            offsetX = _dictOffset[obj.GetInstanceID()];
        }
        else
        {
            _dictOffset.Add(obj.GetInstanceID(), offsetX);
            _offsetX += 10f;
        }
        modelPos = modelPos + _baseModelPosition + new Vector3(offsetX, 0f, 0f);
        cameraPos = cameraPos + _baseCameraPosition + new Vector3(offsetX, 0f, 0f);
    }
}
