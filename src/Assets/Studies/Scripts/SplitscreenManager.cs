/*
 * Computes normalized viewport rectangles for up to four SplitscreenCamera objects in the scene,
 * and lowers the quality level one step for each extra player. GetViewportRect counts the cameras
 * and maps the requested ID to its rank among cameras sorted by ViewportID. It then picks a
 * stacked or side-by-side layout and dispatches on the player count. The layout helpers halve
 * rectangles with SplitVertical and SplitHorizontal, while four-player layouts work in pixels and
 * are scaled back to 0..1 by TransformPixelRect. All state lives in static fields, so the resolved
 * SplitMode and the cached default quality persist across calls and cameras.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out splitscreen camera viewports and degrades quality as more players are added.
/// </summary>
public class SplitscreenManager : MonoBehaviour 
{
	/// <summary>
	/// While this is AutoDetect, the first GetViewportRect call replaces it with a forced mode, and
	/// later screen changes are not re-detected unless it is set back to AutoDetect.
	/// </summary>
	public static SplitscreenMode SplitMode = SplitscreenMode.AutoDetect;
	public static bool DegradeQuality = true;
	/// <summary>
	/// Assign a different handler before the first GetViewportRect call, because that call caches
	/// this handler's GetQualityLevel result.
	/// </summary>
	public static IQualityHandler QualityHandler = new DefaultQualityHandler();
    public static List<MultiAudioListener> listeners = new List<MultiAudioListener>();

	// Stores default quality level when initially reading the property to prevent degradation when spawning/destroying cameras.
	private static int defaultQualitySetting = -1;

	/**
	 * Maps a viewport ID to its sequential position among the cameras sorted by ID.
	 */
	public static int RemapViewportID(int id)
	{
		// Ranks are 1-based: with cameras whose IDs are 3, 7 and 9, ID 7 maps to 2.
		SplitscreenCamera[] cams = GetSortedSplitscreenCams();
		int currentViewportID = 1;
		foreach (SplitscreenCamera cam in cams)
		{
			if (cam.ViewportID == id)
				return currentViewportID;

			currentViewportID++;
		}

		// An ID with no matching camera lands here and shares viewport 1 with the lowest-ID
		// camera.
		return 1;
	}

	public static Rect GetViewportRect(int playerID)
	{
		// Cameras are found by a scene search on every call, here and again in RemapViewportID, so
		// the layout follows whichever cameras exist right now.
		int numPlayers = CountPlayers();
		
		int viewportPlayerID = RemapViewportID(playerID);
	
		// Only the first reading is cached, so later calls subtract from the original level rather
		// than from an already lowered one, and adding or removing cameras does not compound the
		// drop.
		if (defaultQualitySetting == -1)
			defaultQualitySetting = QualityHandler.GetQualityLevel();
		// Example: a default of 5 with 3 players gives 5 - (3 - 1) = 3.
		int quality = defaultQualitySetting - (numPlayers - 1);
		
		// Only the camera ranked first applies the quality level, so it is set once per layout
		// pass rather than once per camera.
		if (viewportPlayerID == 1 && DegradeQuality)
			QualityHandler.SetQualityLevel(quality);

		// Detection measures the full screen in pixels and the result is stored back into
		// SplitMode.
		if (SplitMode == SplitscreenMode.AutoDetect)
			SplitMode = GetSplitMode(new Rect(0, 0, Screen.width, Screen.height));

		switch (numPlayers)
		{
		// Zero means no SplitscreenCamera was found; it logs a warning and returns the full
		// screen.
		case 0: Debug.LogWarning("Player '0' is not a valid player number, did you mean to use '1'?"); return new Rect(0,0,1,1);
		case 1: return new Rect(0, 0, 1, 1);
		case 2: return GetViewportRectTwoPlayer(viewportPlayerID);
		case 3: return GetViewportRectThreePlayer(viewportPlayerID);
		case 4: return GetViewportRectFourPlayer(viewportPlayerID);
		// Five or more cameras also fall back to the full screen for every player.
		default: Debug.LogWarning("More than four players is not supported in splitscreen!"); return new Rect(0,0,1,1);
		}
	}

	private static SplitscreenCamera[] GetSortedSplitscreenCams()
	{
		// FindObjectsOfType returns only active objects, so disabled cameras take no share of the
		// screen.
		SplitscreenCamera[] viewports = (SplitscreenCamera[])FindObjectsOfType(typeof(SplitscreenCamera));
		
		// sort by ID
		int[] viewportIDs = new int[viewports.Length];
		for (int i = 0; i < viewports.Length; i++)
			viewportIDs[i] = viewports[i].ViewportID;
		// Sorting with the ID array as keys reorders the cameras in step with their IDs;
		// Array.Sort is unstable, so cameras with equal IDs have no fixed order.
		System.Array.Sort(viewportIDs, viewports);
		
		return viewports;
	}
	
	private static int CountPlayers()
	{
		return FindObjectsOfType(typeof(SplitscreenCamera)).Length;
	}
	
	/* ----------------------------------------------------------------------------- */
	/* Split Screen Logic                                                            */
	/* ----------------------------------------------------------------------------- */
	
	private static Rect GetViewportRectTwoPlayer(int playerId)
	{
		// SplitHorizontal puts index 0 at the higher y, which is the top half in Unity's
		// bottom-left viewport space, so player 1 is on top; the other branch gives player 1 the
		// left half.
		if (SplitMode == SplitscreenMode.ForceHorizontal)
		{
			Rect[] viewports = SplitHorizontal(new Rect(0, 0, 1, 1));
			if (playerId == 1)
				return viewports[0];
			else
				return viewports[1];
		}
		else
		{
			Rect[] viewports = SplitVertical(new Rect(0, 0, 1, 1));
			if (playerId == 1)
				return viewports[0];
			else
				return viewports[1];
		}
	}
	
	private static Rect GetViewportRectThreePlayer(int playerId)
	{
		if (SplitMode == SplitscreenMode.ForceHorizontal)
		{
			// Stacked layout: player 1 takes the full-width top half, and players 2 and 3 split
			// the bottom half into left and right.
			Rect[] topBottom = SplitHorizontal(new Rect(0,0,1,1));
			Rect[] left = SplitVertical(topBottom[1]);
			if (playerId == 1)
				return topBottom[0];
			else if (playerId == 2)
				return left[0];
			else
				return left[1];
		}
		else
		{
			// Side-by-side layout: player 1 takes the left half, and players 2 and 3 stack on the
			// right, with player 2 on top.
			Rect[] leftRight = SplitVertical(new Rect(0,0,1,1));
			Rect[] top = SplitHorizontal(leftRight[1]);
			if (playerId == 1)
				return leftRight[0];
			else if (playerId == 2)
				return top[0];
			else
				return top[1];
		}
	}
	
	private static Rect GetViewportRectFourPlayer(int playerId)
	{
		if (SplitMode == SplitscreenMode.ForceHorizontal)
		{
			// Stacked order runs counterclockwise: 1 upper-left, 2 lower-left, 3 lower-right, 4
			// upper-right.
			Rect[] viewports = SplitHorizontal(new Rect(0,0,Screen.width,Screen.height));
			Rect[] upper = SplitVertical(viewports[0]);
			Rect[] lower = SplitVertical(viewports[1]);
			
			if (playerId == 1)
				return TransformPixelRect(upper[0]);
			else if (playerId == 2)
				return TransformPixelRect(lower[0]);
			else if (playerId == 3)
				return TransformPixelRect(lower[1]);
			else
				return TransformPixelRect(upper[1]);
		}
		else
		{
			// Side-by-side order runs clockwise: 1 left-top, 2 right-top, 3 right-bottom, 4
			// left-bottom.
			Rect[] viewports = SplitVertical(new Rect(0,0,Screen.width,Screen.height));
			Rect[] left = SplitHorizontal(viewports[0]);
			Rect[] right = SplitHorizontal(viewports[1]);
			
			if (playerId == 1)
				return TransformPixelRect(left[0]);
			else if (playerId == 2)
				return TransformPixelRect(right[0]);
			else if (playerId == 3)
				return TransformPixelRect(right[1]);
			else
				return TransformPixelRect(left[1]);
		}
	}
	
	/* ----------------------------------------------------------------------------- */
	/* Arithmetic Helpers                                                            */
	/* ----------------------------------------------------------------------------- */
	
	private static Rect TransformPixelRect(Rect rect)
	{
		// Divides by the current screen size; on a 1920x1080 screen the rect (960, 540, 960, 540)
		// becomes (0.5, 0.5, 0.5, 0.5).
		return new Rect(rect.x  / Screen.width, 
		                rect.y  / Screen.height, 
		                rect.width  / Screen.width, 
		                rect.height / Screen.height);
	}
	
	private static Rect[] SplitRectangle(Rect rect)
	{
		Rect[] verticalSplit = SplitHorizontal(rect);
		Rect[] horizontalSplit = SplitVertical(rect);
		
		// If screen height is greater than width (ie, in ratio format, it's facing us)
		float ratio = horizontalSplit[0].height / horizontalSplit[0].width;
		if (ratio >= 1.4f)
			return verticalSplit;
		else
			return horizontalSplit;
	}
	
	private static SplitscreenMode GetSplitMode(Rect rect)
	{
		// The ratio is taken on one half of a side-by-side split. On a 1080x1920 screen the half
		// is 540x1920, a ratio of about 3.56, so the layout stacks. On 1920x1080 the half is
		// 960x1080, a ratio of 1.125, so the halves sit side by side.
		Rect[] horizontalSplit = SplitVertical(rect);
		
		// If screen height is greater than width (ie, in ratio format, it's facing us)
		float ratio = horizontalSplit[0].height / horizontalSplit[0].width;
		// A half ratio of at least 1.4 means the full screen's height is at least 0.7 of its
		// width.
		if (ratio >= 1.4f)
			return SplitscreenMode.ForceHorizontal;
		else
			return SplitscreenMode.ForceVertical;
	}
	
	private static Rect[] SplitVertical(Rect rect)
	{
		Rect[] viewports = new Rect[2];
		// Index 0 is the left half and index 1 the right, each at full height.
		viewports[0] = new Rect(rect.x, rect.y, rect.width * 0.5f, rect.height);
		viewports[1] = new Rect(rect.x + (rect.width * 0.5f), rect.y, rect.width * 0.5f, rect.height);
		return viewports;
	}
	
	private static Rect[] SplitHorizontal(Rect rect)
	{
		Rect[] viewports = new Rect[2];
		// Index 0 is the upper half, offset by half the height in y, and index 1 is the lower
		// half.
		viewports[0] = new Rect(rect.x, rect.y + (rect.height * 0.5f), rect.width, rect.height * 0.5f);
		viewports[1] = new Rect(rect.x, rect.y, rect.width, rect.height * 0.5f);
		return viewports;
	}
}
