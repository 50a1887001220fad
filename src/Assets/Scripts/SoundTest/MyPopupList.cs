/*
 * Builds a drop-down list of NGUI labels under a clipped panel and tracks the chosen entry. Init
 * must run first: it rebuilds the labels, stores the callback, hides the list and points the
 * button at onButtonClick, which opens it. Hovering tints entries red. Pressing an entry copies
 * its text into mCurSelected and the button label, then forwards the event to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyPopupList : MonoBehaviour{

    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>
    /// Receives each press and release on an entry, along with that entry's GameObject.
    /// </summary>
    public MyPopupList.BoolDelegate mOnPressed;

    public UIButtonMessage mButton;
    public UIPanel mClipPanel;
    public GameObject mChild;
    public UILabel mNullLabel;

    public UIScrollBar mScrollBar;

    public string mCurSelected;

    List<UILabel> mLabels;

    public void Init(List<string> strList, MyPopupList.BoolDelegate callback)
    {
        // delete old
        if (mChild != null)
        {
            Destroy(mChild);
            mChild = null;
        }
        // creat new
        float scale = 0.5f;
        Vector3 pos;
        // clipRange z and w are the panel's width and height, so this inset places the list 10
        // units in from the top-left corner: 400 by 300 gives (-190, 140).
        pos.x = -(mClipPanel.clipRange.z / 2) + 10f;
        pos.y = mClipPanel.clipRange.w / 2 - 10f;
        pos.z = 0;

        mChild = new GameObject("Drop-down List");
        mChild.transform.parent = mClipPanel.transform;
        mChild.transform.localPosition = pos;
        mChild.transform.localRotation = Quaternion.identity;
        mChild.transform.localScale = Vector3.one;

        float yOffset = 0.0f;
        // Each row is half the template font's height plus a 5-unit gap, e.g. size 32 at pixel
        // size 1 steps 21 down per entry.
        float labelHeight = mNullLabel.font.size * mNullLabel.font.pixelSize * scale;

        mLabels = new List<UILabel>();

        for( int i = 0; i < strList.Count; ++i )
        {
            string name = strList[i];

            UILabel lbl = NGUITools.AddWidget<UILabel>(mChild);
            lbl.pivot = UIWidget.Pivot.TopLeft;
            lbl.font = mNullLabel.font;
            lbl.text = name;
            lbl.color = mNullLabel.color;
            lbl.cachedTransform.localPosition = new Vector3(0f, yOffset, -1f);
            lbl.MakePixelPerfect();

            lbl.transform.localScale = new Vector3(lbl.transform.localScale.x * scale, lbl.transform.localScale.y * scale, lbl.transform.localScale.z * scale);

            UIEventListener listener = UIEventListener.Get(lbl.gameObject);
            listener.onHover = OnItemHover;
            listener.onPress = OnItemPress;
            listener.parameter = name;

            mLabels.Add(lbl);

            yOffset -= labelHeight + 5.0f;
        }

        for( int i = 0; i < mLabels.Count; ++i )
        {
            UILabel lbl = mLabels[i];
            BoxCollider bc = NGUITools.AddWidgetCollider(lbl.gameObject);
            // Sizing each collider to its label's area lets the entries receive hover and press
            // events.
            bc.size = lbl.relativeSize;
        }

        mOnPressed = callback;

        // The list starts closed, and only the button reopens it.
        mClipPanel.gameObject.SetActive(false);
        mScrollBar.gameObject.SetActive(false);

        mButton.target = gameObject;
        mButton.functionName = "onButtonClick";

        // strList needs at least one entry, because the first one becomes the initial selection.
        mCurSelected = strList[0];
        mButton.GetComponentInChildren<UILabel>().text = mCurSelected;
    }

    public void Open()
    {
        for( int i = 0; i < mLabels.Count; ++i )
        {
            if (mLabels[i].text == mCurSelected)
            {
                mLabels[i].color = new Color(1.0f, 0.0f, 0.0f);
            }
            else
            {
                mLabels[i].color = new Color(1.0f, 1.0f, 1.0f);
            }
        }

        mClipPanel.gameObject.SetActive(true);
        mScrollBar.gameObject.SetActive(true);
    }

    public void Close()
    {
        mClipPanel.gameObject.SetActive(false);
        mScrollBar.gameObject.SetActive(false);
    }

    void onButtonClick()
    {
        Open();
    }

    void OnItemHover( GameObject go, bool isOver )
    {
        UILabel lbl = go.GetComponent<UILabel>();
        if (isOver)
        {
            lbl.color = new Color(1.0f, 0.0f, 0.0f);
        }
        else if (lbl.text != mCurSelected)
        {
            lbl.color = new Color(1.0f, 1.0f, 1.0f);
        }
    }

    void OnItemPress( GameObject go, bool isPressed )
    {
        // The selection changes on both press and release, and the list stays open afterwards.
        mCurSelected = go.GetComponent<UILabel>().text;
        mButton.GetComponentInChildren<UILabel>().text = mCurSelected;

        mOnPressed(go, isPressed);
    }
}
