/*
 * Draws an IMGUI text field at the screen spot under this object, as seen by the given camera, and
 * stores each edit in mStringToEdit.
 */
using UnityEngine;

public class MyInput : MonoBehaviour {

    public UICamera mCamera;
    public string mStringToEdit = string.Empty;

    public int mWidth = 300;
    public int mHeight = 20;
    public int mMaxLength = 200;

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

        // Screen y grows upward but GUI y grows downward, so y is flipped: a height of 640 and a
        // screen y of 500 give 140.
        float y = (float)mCamera.camera.pixelRect.height - (float)screenPosition.y;

        mStringToEdit = GUI.TextField(new Rect(screenPosition.x, y, mWidth, mHeight), mStringToEdit, mMaxLength);
    }

    void DoneTyping()
    {
    }
}
