/*
 * Sets this camera's viewport to the rect SplitscreenManager gives for ViewportID, and redoes it
 * whenever the number of SplitscreenCamera objects changes. Startup waits two end-of-frame points,
 * resets to full screen, then applies the rect. Rect changes are instant when AnimTime is zero and
 * otherwise go through a NormRectLerp on the same object. Static Get helpers map a player number,
 * read from a root MultiInput, to the camera whose ViewportID matches.
 */
using UnityEngine;
using System.Collections;

public class SplitscreenCamera : MonoBehaviour
{
    public int ViewportID = 1;
    public float AnimTime;

    /// <summary>
    /// Starts at 0, so LateUpdate may apply a rect before startup finishes, because the count is at
    /// least 1.
    /// </summary>
    int lastPlayerNum = 0;

	// Use this for initialization
	void Start ()
    {
        StopAllCoroutines();
        StartCoroutine(startup());
	}

    IEnumerator startup()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Starting from full screen makes an animated change open out from the whole view.
        camera.rect = new Rect(0, 0, 1, 1);
        SetNewRect(SplitscreenManager.GetViewportRect(ViewportID));

        lastPlayerNum = CountPlayers();
        yield return null;
    }

    void LateUpdate()
    {
        if (lastPlayerNum != CountPlayers())
        {
            SetNewRect(SplitscreenManager.GetViewportRect(ViewportID));
            lastPlayerNum = CountPlayers();
        }
    }

    public static Camera Get(int playerID)
    {
        // Returns the first match in scene search order, or null when no camera has that ID.
        foreach (SplitscreenCamera cam in FindObjectsOfType(typeof(SplitscreenCamera)))
        {
            if (cam.ViewportID == playerID)
                return cam.camera;
        }

        return null;
    }

    public static Camera Get(GameObject obj)
    {
        // Throws if the object's root has no MultiInput.
        return Get(obj.transform.root.GetComponent<MultiInput>().PlayerNumber);
    }

    public static Camera Get(Component comp)
    {
        return Get(comp.transform.root.GetComponent<MultiInput>().PlayerNumber);
    }

    void SetNewRect(Rect rect)
    {
        if (Mathf.Approximately(AnimTime, 0))
            camera.rect = rect;
        else
        {
            NormRectLerp lerp = null;
            // An existing lerp is reused, so a new target replaces an unfinished animation.
            lerp = GetComponent<NormRectLerp>();

            if (lerp == null)
            {
                lerp = gameObject.AddComponent<NormRectLerp>();
            }

            lerp.animTime = AnimTime;
            lerp.target = rect;
            lerp.Animate();
        }
    }

    int CountPlayers()
    {
        // Counts every SplitscreenCamera found in the scene, including this one.
        return FindObjectsOfType(typeof(SplitscreenCamera)).Length;
    }
}
