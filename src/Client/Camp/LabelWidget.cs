/*
 * Lets callers show or hide this object and set its label's text.
 */
using UnityEngine;

public class LabelWidget : MonoBehaviour
{
    public UILabel Context;

    public void SetActive(bool val)
    {
        gameObject.SetActive(val);
    }

    public void Set(string str)
    {
        Context.text = str;
    }
}
