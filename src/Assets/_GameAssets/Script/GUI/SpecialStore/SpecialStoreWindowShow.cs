/*
 * Button that opens the special store in its inspector-set mode when clicked.
 */
using UnityEngine;

public class SpecialStoreWindowShow : MonoBehaviour
{
    public SpecialStoreWindow.Mode mode;
    
    private void OnClick()
    {
        SpecialStoreWindow.Show(mode, delegate {});
    }
}
