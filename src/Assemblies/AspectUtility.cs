using UnityEngine;

/// <summary>
/// Keeps the game camera's visible area at wantedAspectRatio by adding black bars. It does this
/// only when the screen ratio matches targetAspectRatio to two decimals. All state is static, so
/// the last Awake configures every caller.
/// </summary>
public class AspectUtility : MonoBehaviour
{
	static float targetAspectRatio;	// This is the main aspect ratio of the game
	static float wantedAspectRatio; // We need to switch after reaching this aspect ratio
	static Camera cam;				// Camera to adjust
	static Camera backgroundCam;	// In case we open up the black borders. Set the color here
	public float _wantedAspectRatio = 1.6f;	// Set this to the wanted aspect ratio
	public float _targetAspectRatio = 1.33333f;	// Main aspect ratio of the game
	public bool landscapeModeOnly = true; // Set this to false if you want to enforce an aspect ratio at launch in portrait mode.
	public static bool _landscapeModeOnly = true;

	/// <summary>
	/// -1 means the screen aspect has not been read yet.
	/// </summary>
	static float aspectRatio = -1.0f;

	// Use this for initialization
	void Awake ()
	{
		// The aspect is cached by the first Awake that finds a camera. Later Awakes reuse it even
		// if the screen has changed since.
		if (aspectRatio == -1.0f)
		{
			if (Camera.main != null)
			{
				aspectRatio = Camera.main.aspect;
			}
			else if (UICamera.mainCamera != null)
			{
				aspectRatio = UICamera.mainCamera.aspect;
			}
		}

		_landscapeModeOnly = landscapeModeOnly;

		cam = camera;


		if(!cam) cam = Camera.main;
		
		if(!cam)
		{
			Debug.LogError("No camera available");
			return;
		}
		wantedAspectRatio = _wantedAspectRatio;
		targetAspectRatio = _targetAspectRatio;

		SetCamera();
	}
	
	static public void SetCamera()
	{
		// Both ratios are truncated to two decimals before comparing, so 1.3333 and 1.33333 both
		// become 1.33 and count as equal.
		float cAspect = aspectRatio;
		
		// 如果客户端屏幕比例不为设定值则不进行呈现区修改
		if((int)(cAspect * 100.0f)/100.0f == (int)(targetAspectRatio *100.0f)/100.0f)
		{
			// if the desired aspect ratio is already maintained, just return and do nothing
			if((int)(cAspect * 100.0f)/100.0f == (int)(wantedAspectRatio *100.0f)/100.0f)
			{
				cam.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
				if(backgroundCam)
				{
					Destroy(backgroundCam.gameObject);
				}
				return;
			}
			
			// if the viewport is too wide
			// we need to reduce the size horizontally by reducing the width
			if(cAspect > wantedAspectRatio)
			{
				float inset = 1.0f - wantedAspectRatio / cAspect;
				// inset就是我们需要留白的大小比例
				cam.rect = new Rect(0.0f + inset/2, 0.0f, 1.0f - inset, 1.0f);
			}
				
			// if the viewport is too tall
			// add black bars on the top and bottom
			else 
			{
				// Example: cAspect 1.33 and wanted 1.6 give an inset of about 0.17. The rect then
				// has height 0.83, with y at about 0.085 so the bars are even.
				float inset = 1.0f - cAspect / wantedAspectRatio;
				// inset就是我们需要留白的大小比例
				cam.rect = new Rect(0.0f, 0.0f + inset/2, 1.0f, 1.0f - inset);
			}
			
			if(!backgroundCam)
			{
				backgroundCam = new GameObject("BackgroundCam", typeof(Camera)).camera;
				// The lowest depth makes this camera draw first. Culling mask 0 makes it render
				// nothing but its black clear colour, which fills the bars.
				backgroundCam.depth = int.MinValue;
				backgroundCam.clearFlags = CameraClearFlags.SolidColor;
				backgroundCam.backgroundColor = Color.black;
				backgroundCam.cullingMask = 0;
			}
		}
	}
	/// <summary>
	/// These properties read cam, so they need an Awake to have found a camera first.
	/// </summary>
	public static int screenHeight
	{
		get
		{
			return (int)(Screen.height * cam.rect.height);
		}
	}
	public static int screenWidth
	{
		get
		{
			return (int)(Screen.width * cam.rect.width);
		}
	}

	// Usually left would be 0
	public static int xOffset
	{
		get
		{
			return (int)(Screen.width * cam.rect.x);
		}
	}
	
	// Usually bottom would be 0
	public static int yOffset
	{
		get
		{
			return (int)(Screen.height * cam.rect.y);
		}
	}
	
	public static Rect screenRect
	{
		get
		{	
			return new Rect(cam.rect.x * Screen.width, cam.rect.y * Screen.height,
			                cam.rect.width * Screen.width, cam.rect.height * Screen.height);
		}
	}
	
	// Use this if you want to get the mouse position on the GUI
	public static Vector3 mousePosition
	{
		get
		{
			Vector3 pos = Input.mousePosition;
			return pos;
		}
	}
	
	// Use this for GUI rendering
	public static Vector2 guiMousePosition
	{
		get
		{
			Vector2 pos = Event.current.mousePosition;
		    pos.y = Mathf.Clamp(pos.y, cam.rect.y * Screen.height, cam.rect.y * Screen.height + cam.rect.height * Screen.height);
			pos.x = Mathf.Clamp(pos.x, cam.rect.x * Screen.width, cam.rect.x * Screen.width + cam.rect.width * Screen.width);
			return pos;
		}
	}
}
