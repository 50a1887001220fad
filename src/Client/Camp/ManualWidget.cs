/*
 * Opens the manual image on click if CanPopup allows it, then lets any left-button press advance
 * it. Its own collider is off while the image shows, so those presses are handled in LateUpdate.
 */
using UnityEngine;

public class ManualWidget : MonoBehaviour
{
    public ManualImageWidget Image;
    public delegate bool DelegateCanPopup();
    public DelegateCanPopup CanPopup;

    public void OnClick()
    {
        if (CanPopup != null && !Image.gameObject.activeSelf)
        {
            if (!CanPopup())  return;
        }

        Image.Toggle();
        collider.enabled = !Image.gameObject.activeSelf;
    }

    void LateUpdate()
    {
        if (Image.gameObject.activeSelf == false)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            Image.Toggle();
            collider.enabled = !Image.gameObject.activeSelf;
        }
    }
}
