/*
 * Steps through manual pages. The first Toggle opens on Images[ImageType], each later Toggle shows
 * the next ExImages entry, and a Toggle past the last entry closes the widget. _step counts
 * Toggles since opening, and Show resets it.
 */
using UnityEngine;

public class ManualImageWidget : MonoBehaviour
{
    public GameObject[] Images;
    public GameObject[] ExImages;

    [HideInInspector]
    public int ImageType;

    private int _step;

    public void Toggle()
    {
        if (!gameObject.activeSelf)
        {
            Show();
            return;
        }
        else
        {
            _step++;
        }

        // With two ExImages the sequence is: open on the base image, then ExImages[0], then
        // ExImages[1], then close on the fourth Toggle.
        int findIndex = _step - 1;
        if (findIndex >= ExImages.Length)
        {
            Hide();
            return;
        }

        UISoundPack.Instance.PlaySound(UISoundType.ClickMain);

        for (int i = 0; i < Images.Length; i++)
        {
            Images[i].SetActive(false);
        }

        for (int i = 0; i < ExImages.Length; i++)
        {
            ExImages[i].SetActive(findIndex == i);
        }
    }

    void Show()
    {
        _step = 0;
        gameObject.SetActive(true);

        if (Images != null)
        {
            for (int i = 0; i < Images.Length; i++)
            {
                Images[i].SetActive(ImageType == i);
            }
        }
        for (int i = 0; i < ExImages.Length; i++)
        {
            ExImages[i].SetActive(false);
        }
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
