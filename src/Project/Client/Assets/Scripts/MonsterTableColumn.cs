/*
 * Column header hook: when told its column is no longer sorted (order 0), it returns its sort icon
 * to the global pool; any other order changes nothing.
 */
using UnityEngine;

public class MonsterTableColumn : MonoBehaviour
{
    public void OnSortOrderChanged(int sortOrder)
    {
        switch (sortOrder)
        {
            case 0:
                if (icon != null)
                {
                    GlobalPrefabPool.Instance.Pool(icon);
                    icon = null;
                }
                break;

            default:
                break;
        }
    }

    GameObject icon = null;
}
