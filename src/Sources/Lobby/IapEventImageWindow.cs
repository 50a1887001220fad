/*
 * Single-image sale popup built on EventImageBase: it shows the first event image after sorting,
 * keeps its own cache list, and saves the cache whenever Close runs.
 */
using UnityEngine;
using LitJson;

public class IapEventImageWindow : EventImageBase
{
	private static IapEventImageWindow instance;
	
	// UI Components
	public UITexture texEventImage;
	
	IapEventImageWindowCallback resultCallback;
	
	public static IapEventImageWindow Instance { get { return instance; } }
	
	public static IapEventImageWindow Show(ServiceEventScheduleSchema[] infos, IapEventImageWindowCallback callback)
	{
		var go = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/Notice_Sale_Prefab");
		IapEventImageWindow window = go.GetComponent<IapEventImageWindow>();
		UIUtil.AttachToCamera(go);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		window.ShowWindow(infos, callback);
		return window;
	}

	void ShowWindow(ServiceEventScheduleSchema[] infos, IapEventImageWindowCallback cb)
	{
		resultCallback = cb;
		
		Init(infos);

		Invalidate();
		
		instance = this;
	}
	
	public void Close()
	{
		instance = null;
		SaveCachedImages();
		resultCallback();
		DestroyObject(gameObject);
	}
	
	void Invalidate()
	{
		if (!!texEventImage)
		{
			// textures is empty when no events were given, so the length is checked before slot 0
			// is read.
			if (textures.Length > 0 && textures[0] != null)
			{
				texEventImage.gameObject.SetActive(true);
				texEventImage.mainTexture = textures[0];
			}
			else
			{
				texEventImage.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shows each image as it arrives regardless of idx, so the last one loaded stays on screen.
	/// </summary>
	protected override void OnImageLoaded(int idx, Texture texture)
	{
		texEventImage.mainTexture = texture;
		texEventImage.gameObject.SetActive(true);
	}
	
	protected override string CacheListFileName { get { return "iapeventimagelist"; } }
}
