/*
 * Shows server-scheduled event images in popup windows and keeps the downloaded images in a disk
 * cache between sessions. Init sorts the event entries by eventOrder, reads the cached list from
 * disk, then starts a coroutine that takes each image from the cache or downloads it and reports
 * it through OnImageLoaded. The list in cacheImageInfos is shared by loading, lookup and saving:
 * entries used this session are written back by SaveCachedImages, and saved entries that went
 * unused are deleted. EventImageWindow pages through the images, and its button handlers read the
 * page index from the sender's name to run the action parsed from the event's JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using LitJson;

public class EventImageBase : MonoBehaviour
{
	/// <summary>
	/// One cache entry: saved means the image file already existed on disk when the cache was
	/// loaded, and doCache means this session used the image, so SaveCachedImages keeps it.
	/// </summary>
	protected class CachedImageInfo
	{
		public string url;
		public Texture texture;
		public bool saved;
		public bool doCache;
	}

	/// <summary>
	/// Event entries sorted by eventOrder; index i here matches textures[i] and the page index
	/// carried in the action buttons' names.
	/// </summary>
	protected ServiceEventScheduleSchema[] eventInfos;
	protected Texture[] textures;

	private List<CachedImageInfo> cacheImageInfos = new List<CachedImageInfo>();
		
	protected virtual void OnImageLoaded(int idx, Texture texture) {}
	
	protected void Init(ServiceEventScheduleSchema[] infos_)
	{
		// 정렬
		List<ServiceEventScheduleSchema> infos = new List<ServiceEventScheduleSchema>(infos_);
		// The subtraction comparator sorts by ascending eventOrder; for orders 3 and 1 it returns
		// 2, so the entry with order 1 comes first. List.Sort is not stable, so entries with equal
		// order may end up in any order.
		infos.Sort(delegate(ServiceEventScheduleSchema a, ServiceEventScheduleSchema b) {
			return a.data.eventOrder - b.data.eventOrder;
		});
		this.eventInfos = infos.ToArray();
		
		// 캐시
		LoadCachedImages();
		
		// The cache has to be loaded before the coroutine starts, because LoadEventImages looks up
		// each URL in cacheImageInfos. Slots stay null until an image arrives, and Invalidate
		// treats a null slot as nothing to show.
		this.textures = new Texture[infos.Count];
		for (int i = 0; i < this.textures.Length; i++)
			this.textures[i] = null;
		
		string[] urls = new string[infos.Count];
		for (int i = 0; i < this.eventInfos.Length; i++)
			urls[i] = this.eventInfos[i].data.eventImageUrl;
		StartCoroutine(LoadEventImages(urls));
	}
	
	/// <summary>
	/// Handles the URLs one at a time. A cache hit is used at once and marked for keeping; a miss
	/// waits for its download before the next URL starts. A failed download leaves its slot null,
	/// adds no cache entry and does not call OnImageLoaded.
	/// </summary>
	IEnumerator LoadEventImages(string[] urls)
	{
		for (int i = 0; i < urls.Length; i++)
		{
			var cachedImage = GetCachedImage(urls[i]);
			if (cachedImage == null)
			{
				var www = new WWW(urls[i]);
				yield return www;
				
				// Both checks are needed, because a response with no error can still fail to
				// produce a texture.
				if (string.IsNullOrEmpty(www.error) && null != www.texture)
				{
					textures[i] = www.texture;
					SetCachedImage(urls[i], textures[i]);
					OnImageLoaded(i, textures[i]);
				}
			}
			else
			{
				textures[i] = cachedImage;
				ReuseCachedImage(urls[i]);
				OnImageLoaded(i, textures[i]);
			}
		}
	}
	
	// Convert "{"left":"useCoupon", "right":"openUrl", "rightArg":"<url>"}" to json object
	void ParseAction(string action, out string left, out string leftArg, out string right, out string rightArg, out string center, out string centerArg)
	{
		left = string.Empty;
		leftArg = string.Empty;
		right = string.Empty;
		rightArg = string.Empty;
		center = string.Empty;
		centerArg = string.Empty;
		
		if (string.IsNullOrEmpty(action))
			return;
		
		// Each key is read with an empty default, so any button whose key is missing from the JSON
		// gets no action.
		JsonData actionObj = LitJson.JsonMapper.ToObject(action);
		
		if (null == actionObj) // JSON 포맷 불일치
			return;
		
		left = actionObj.OptString("left", string.Empty);
		leftArg = actionObj.OptString("leftArg", string.Empty);
		right = actionObj.OptString("right", string.Empty);
		rightArg = actionObj.OptString("rightArg", string.Empty);
		center = actionObj.OptString("center", string.Empty);
		centerArg = actionObj.OptString("centerArg", string.Empty);
	}
	
	void OnLeftAction(GameObject sender)
	{
		// The page index comes from the button's name, which ShowWindow and MoveToPage set to the
		// current page. The left action falls back to the center action when left is empty.
		int idx = int.Parse(sender.name);
		ServiceEventScheduleSchema info = this.eventInfos[idx];
		string left, leftArg, right, rightArg, center, centerArg;
		
		ParseAction(info.data.eventImageAction, out left, out leftArg, out right, out rightArg, out center, out centerArg);
		
		if (!string.IsNullOrEmpty(left))
			DoAction(left, leftArg);
		else if (!string.IsNullOrEmpty(center))
			DoAction(center, centerArg);
	}
	
	/// <summary>
	/// Mirrors OnLeftAction: right takes precedence, and center is the fallback.
	/// </summary>
	void OnRightAction(GameObject sender)
	{
		int idx = int.Parse(sender.name);
		ServiceEventScheduleSchema info = this.eventInfos[idx];
		string left, leftArg, right, rightArg, center, centerArg;
		
		ParseAction(info.data.eventImageAction, out left, out leftArg, out right, out rightArg, out center, out centerArg);
		
		if (!string.IsNullOrEmpty(right))
			DoAction(right, rightArg);
		else if (!string.IsNullOrEmpty(center))
			DoAction(center, centerArg);
	}
	
	/// <summary>
	/// Dispatches by action name, and unknown names do nothing. Every action except openUrl returns
	/// without acting while EventImageWindow.Instance is set, which holds from the end of
	/// ShowWindow until CloseIndirect.
	/// </summary>
	void DoAction(string action, string arg)
	{
		if (action == "useCoupon")
		{
			// Instance is not null..FTE BUG
			if (null != EventImageWindow.Instance)
				return;
			
			CouponWindow.Show(delegate {
			});
		}
		else if (action == "openUrl")
		{
			Application.OpenURL(arg);
		}
		else if (action == "openLimitedStore")
		{
			// Instance is not null..FTE BUG
			if (null != EventImageWindow.Instance)
				return;
			
			LimitedStoreWindow.Show(delegate {
			});
		}
		else if (action == "openCashStore")
		{
			// Instance is not null..FTE BUG
			if (null != EventImageWindow.Instance)
				return;

			// Crystal is the default view when arg is empty or names no ViewType member. The parse
			// ignores case, so any casing of a member name matches.
			CashStoreWindow.ViewType viewType = CashStoreWindow.ViewType.Crystal;
			if (null != arg && arg.Length > 0)
			{
				try
				{
					viewType = (CashStoreWindow.ViewType)Enum.Parse(typeof(CashStoreWindow.ViewType), arg, true);
				}
				catch (Exception)
				{
				}
			}
			CashStoreWindow.Show(delegate {}, viewType);
		}
		else if (action == "moveScene")
		{
			// Instance is not null..FTE BUG
			if (null != EventImageWindow.Instance)
				return;
			
			try
			{
				// The scene name is parsed case-insensitively; an unknown name throws, the
				// exception is caught, and no scene loads.
				SceneType type = (SceneType)Enum.Parse(typeof(SceneType), arg, true);
				SceneLoader.Instance.Load(type);
			}
			catch (Exception)
			{
				
			}
		}
	}
	
#region Optimization
	/// <summary>
	/// Name of the file that lists the cached URLs. Each subclass overrides it so the two windows
	/// keep separate lists.
	/// </summary>
	protected virtual string CacheListFileName { get { return string.Empty; } }
	/// <summary>
	/// Makes a string usable as a file name: its UTF-8 bytes are Base64-encoded, then '+' and '/'
	/// are replaced with '-' and '_' so no path separator appears, while '=' padding stays. For
	/// example, "ab" becomes "YWI=".
	/// </summary>
	private string Base64EncodedFilename( string str ) 
	{
		byte[] encbuff = System.Text.Encoding.UTF8.GetBytes( str );
		string _enc = System.Convert.ToBase64String( encbuff ).Replace('+', '-').Replace('/', '_');
		return _enc;
	} 
	
	/// <summary>
	/// The list file and each image file are stored in the temporary cache folder under their
	/// encoded names, so each URL maps to one fixed file.
	/// </summary>
	private string GetDataPath(string filename)
	{
		return Path.Combine(Application.temporaryCachePath, Base64EncodedFilename(filename));
	}
	
	/// <summary>
	/// Only a Texture2D can be PNG-encoded for saving; any other texture type yields null, and
	/// SaveCachedImages skips it.
	/// </summary>
	private Texture2D TextureToTexture2D(Texture tex)
	{
		if (null == tex)
			return null;
		
		if (!(tex is Texture2D))
			return null;
		
		return ((Texture2D)tex);
	}
	
	/// <summary>
	/// Rebuilds cacheImageInfos from disk by reading the list file as a JSON array of URLs and then
	/// loading each URL's image file. An unreadable list or bad JSON ends the load, and a missing
	/// or undecodable image skips its entry, so the cache simply starts smaller. Loaded entries are
	/// marked saved but not doCache until they are used.
	/// </summary>
	protected void LoadCachedImages()
	{
		cacheImageInfos.Clear();
		
		if (File.Exists(GetDataPath(CacheListFileName)))
		{
			// Read EventImageList file		
			string text = null;
			try
			{
				text = File.ReadAllText(GetDataPath(CacheListFileName));
			}
			catch(Exception e)
			{
				return;
			}
			
			// Parse to json
			LitJson.JsonData jsonList = null;
			try
			{
				jsonList = LitJson.JsonMapper.ToObject(text);
			}
			catch(Exception e)
			{
				return;
			}		
		
			if (null != jsonList && jsonList.IsArray && 0 < jsonList.Count)
			{
				for (int i = 0; i < jsonList.Count; ++i)
				{
					string url = jsonList[i].ToString();
					byte[] bytes = null;
					try
					{
						bytes = File.ReadAllBytes(GetDataPath(url));
					}
					catch(Exception e)
					{
						continue;
					}
						
					if (null == bytes)
						continue;
					
					// The 4x4 size is only a starting size, because LoadImage resizes the texture
					// to match the decoded image.
					var tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
					if (tex.LoadImage(bytes))
					{
						CachedImageInfo info = new CachedImageInfo() {url=url, texture=tex, saved = true};
						cacheImageInfos.Add(info);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search for the first entry whose URL compares equal; returns null when no entry
	/// matches.
	/// </summary>
	protected Texture GetCachedImage(string url)
	{
		for (int i = 0; i < cacheImageInfos.Count; ++i)
		{
			var info = cacheImageInfos[i];
			if (info.url.CompareTo(url) == 0)
				return info.texture;
		}
		return null;
	}
	
	/// <summary>
	/// Marks an existing entry as used this session so SaveCachedImages keeps it; an unknown URL is
	/// ignored.
	/// </summary>
	protected void ReuseCachedImage(string url)
	{
		for (int i = 0; i < cacheImageInfos.Count; ++i)
		{
			var info = cacheImageInfos[i];
			if (info.url.CompareTo(url) == 0)
			{
				info.doCache = true;
				return;
			}
		}
	}
	
	/// <summary>
	/// Replaces the texture of a matching entry, or adds a new unsaved entry, and marks the entry
	/// as used in both cases. A new entry's image is written on the next save.
	/// </summary>
	protected void SetCachedImage(string url, Texture image)
	{
		for (int i = 0; i < cacheImageInfos.Count; ++i)
		{
			var info = cacheImageInfos[i];
			if (info.url.CompareTo(url) == 0)
			{
				info.texture = image;
				info.doCache = true;
				return;
			}
		}
		
		CachedImageInfo cacheInfo = new CachedImageInfo();
		cacheInfo.url = url;
		cacheInfo.texture = image;
		cacheInfo.saved = false;
		cacheInfo.doCache = true;
		cacheImageInfos.Add(cacheInfo);
	}
	
	/// <summary>
	/// Writes the list first, naming only entries used this session whose texture is a Texture2D,
	/// then brings the image files in line: used but unsaved entries are written as PNG, and saved
	/// but unused entries are deleted. Write and delete failures are ignored. Unused entries are
	/// left out of the list, so they are not loaded next time.
	/// </summary>
	protected void SaveCachedImages()
	{
		// Save EventImageList file
		// 1. Save json
		JsonData imageList = new JsonData();
		for (int i = 0; i < cacheImageInfos.Count; ++i)
		{
			var cacheInfo = cacheImageInfos[i];
			if (cacheInfo.doCache && null != TextureToTexture2D(cacheInfo.texture))
				imageList.Add(cacheInfo.url);
		}
		try
		{
			File.WriteAllText(GetDataPath(CacheListFileName), imageList.ToJson(false, true));
		}
		catch (Exception e)
		{
		}
		
		// Save image file
		for (int i = 0; i < cacheImageInfos.Count; ++i)
		{
			var cacheInfo = cacheImageInfos[i];
			if (cacheInfo.doCache && !cacheInfo.saved)
			{
				Texture2D tex = TextureToTexture2D(cacheInfo.texture);
				// The double negation uses Unity's object-to-bool conversion, which is false for a
				// null or destroyed object.
				if (!!tex)
				{
					byte[] bytes = tex.EncodeToPNG();
					try
					{
						File.WriteAllBytes(GetDataPath(cacheInfo.url), bytes);
					}
					catch (Exception e)
					{
					}
				}
			}
			else if (!cacheInfo.doCache && cacheInfo.saved)
			{
				try
				{
					File.Delete(GetDataPath(cacheInfo.url));
				}
				catch (Exception e)
				{
				}
			}
		}
	}
#endregion
}

/// <summary>
/// Paged login notice with one page per event, a page counter, left and right action buttons, and a
/// don't-show-today checkbox whose state is stored on close.
/// </summary>
public class EventImageWindow : EventImageBase
{
	/// <summary>
	/// Set at the end of ShowWindow and cleared in CloseIndirect; DoAction checks it to tell
	/// whether this window is open.
	/// </summary>
	private static EventImageWindow instance;
	
	// UI Components
	public UITexture texEventImage;
	public UICheckbox chkDontShowEventToday;
	public UILabel labPageNum;
	public GameObject leftActionButton;
	public GameObject rightActionButton;
	
	EventImageWindowCallback resultCallback;
	int totalPages;
	int currentPage;
	
	/// <summary>
	/// Counts the events whose image was not found in the disk cache when the window opened.
	/// </summary>
	int newImageCount;
	
	public static EventImageWindow Instance { get { return instance; } }
	
	/// <summary>
	/// Takes the GameObject returned for the prefab path, attaches it to the UI camera with zero
	/// position and unit scale, and then fills it. The callback runs when the window closes.
	/// </summary>
	public static EventImageWindow Show(ServiceEventScheduleSchema[] infos, EventImageWindowCallback callback)
	{
		var go = ResourceManager.LoadByPath("Ui/_Prefab/PopUpWindow/Notice_Login_Prefab");
		EventImageWindow window = go.GetComponent<EventImageWindow>();
		UIUtil.AttachToCamera(go);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		window.ShowWindow(infos, callback);
		return window;
	}
	
	public int NewImageCount { get { return newImageCount; } }

	void ShowWindow(ServiceEventScheduleSchema[] infos, EventImageWindowCallback cb)
	{
		resultCallback = cb;
		
		Init(infos);
		
		totalPages = eventInfos.Length;
		currentPage = 0;

		// The buttons carry the page index in their names so OnLeftAction and OnRightAction know
		// which event to act on.
		leftActionButton.name = currentPage.ToString();
		rightActionButton.name = currentPage.ToString();
		
		foreach (var item in eventInfos)
		{
			if (GetCachedImage(item.data.eventImageUrl) == null)
				newImageCount++;
		}

		Invalidate();
		
		instance = this;
	}

	void MovePrevPage()
	{
		MoveToPage(currentPage - 1);
	}

	void MoveNextPage()
	{
		MoveToPage(currentPage + 1);
	}
	
	/// <summary>
	/// Clamps the page into range; for example, with 3 pages, -1 becomes 0 and 5 becomes 2.
	/// </summary>
	void MoveToPage(int page)
	{
		if (page < 0)
			page = 0;
		if (page >= totalPages)
			page = totalPages - 1;
		
		currentPage = page;

		leftActionButton.name = currentPage.ToString();
		rightActionButton.name = currentPage.ToString();

		Invalidate();
	}
	
	void Close()
	{
		CloseIndirect(true);
	}
	
	/// <summary>
	/// With save false, the cache files and the checkbox setting are left untouched. The callback
	/// runs in both cases, before the window is destroyed.
	/// </summary>
	public void CloseIndirect(bool save)
	{
		instance = null;
		
		if (save)
		{
			SaveCachedImages();
			if (null != chkDontShowEventToday && chkDontShowEventToday.isChecked)
			{
				LocalSaveData.DontShowEventImagesToday = true;
			}
			else
			{
				LocalSaveData.DontShowEventImagesToday = false;
			}
		}

		resultCallback();
		DestroyObject(gameObject);
	}
	
	/// <summary>
	/// Shows the current page's texture, or hides the image while it is still null. The counter is
	/// written 1-based, so page index 0 of 3 shows "1/3".
	/// </summary>
	void Invalidate()
	{
		if (!!texEventImage)
		{
			if (textures[currentPage] != null)
			{
				texEventImage.gameObject.SetActive(true);
				texEventImage.mainTexture = textures[currentPage];
			}
			else
			{
				texEventImage.gameObject.SetActive(false);
			}
		}
		
		if (!!labPageNum)
		{
			labPageNum.text = string.Format("{0}/{1}",currentPage + 1,totalPages);
		}
	}

	/// <summary>
	/// Applies a late-arriving image only when it belongs to the page on screen; other pages pick
	/// up their images in Invalidate when the user moves to them.
	/// </summary>
	protected override void OnImageLoaded(int idx, Texture texture)
	{
		if (currentPage == idx)
		{
			texEventImage.mainTexture = texture;
			texEventImage.gameObject.SetActive(true);
		}
	}
	
	protected override string CacheListFileName { get { return "eventimagelist"; } }
}
