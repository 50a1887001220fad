/*
 * Its click handler is empty, so clicks on this object do nothing.
 */
using UnityEngine;

public class MoveToBagShop : MonoBehaviour
{
    void OnClick()
    {
    }
}
