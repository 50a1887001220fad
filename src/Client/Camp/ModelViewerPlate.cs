/*
 * Attaches a plate prefab under the model once, and removes it again on Destroy.
 */
using UnityEngine;

public class ModelViewerPlate : MonoBehaviour
{
    GameObject _plate;
    public void Create()
    {
        if (_plate != null)
        {
            return;
        }

        // Inverting the parent's scale gives the plate a world scale of 2 whatever the model's
        // scale; under a 2.7 scale the local value is about 0.74.
        Vector3 localScale = transform.localScale;
        localScale.x = 1f / localScale.x;
        localScale.y = 1f / localScale.y;
        localScale.z = 1f / localScale.z;

        _plate = ResourceManager.LoadByPath("Ui/Plate/3dPlate_01_Prefab");
        _plate.transform.parent = transform;
        _plate.transform.localPosition = Vector3.zero;
        _plate.transform.localScale = new Vector3(2f * localScale.x, 2f * localScale.y, 2f * localScale.z);
    }

    public void Destroy()
    {
        Destroy(_plate);
        _plate = null;
    }
}
