/*
 * Draws a fixed-size IMGUI text area at the screen spot under this object, using mStringToEdit as
 * its text and mMaxLength as its cap.
 */
using UnityEngine;

public class MyTextArea : MonoBehaviour {

    public UICamera mCamera;
    public string mStringToEdit = string.Empty;

    public int mWidth = 300;
    public int mHeight = 300;
    public int mMaxLength = 600;

    private Vector2 scrollPosition = Vector2.zero;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        Vector3 worldPosition = gameObject.transform.TransformPoint(0f, 0f, 0f);
        Vector3 screenPosition = mCamera.camera.WorldToScreenPoint(worldPosition);

        // Flips y because GUI coordinates run top-down while screen coordinates run bottom-up.
        float y = (float)mCamera.camera.pixelRect.height - (float)screenPosition.y;

        GUI.TextArea(new Rect(screenPosition.x, y, mWidth, mHeight), mStringToEdit, mMaxLength);

    }
}
