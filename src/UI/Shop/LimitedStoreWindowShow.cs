/*
 * Opens the limited store on click, with an empty close callback.
 */
using UnityEngine;

public class LimitedStoreWindowShow : MonoBehaviour
{
    void OnClick()
    {
        LimitedStoreWindow.Show(delegate() { });
    }

}
