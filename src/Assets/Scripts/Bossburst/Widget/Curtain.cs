/*
 * Plays a full-screen curtain transition from a prefab that Create leaves inactive. CloseAndOpen
 * closes the curtain, opens it after CloseDuration, runs the callback as it opens, and destroys
 * the object after OpenDuration. Open and Close each play only one half, run the callback after
 * 0.3 or 0.4 seconds, and leave the object in place.
 */
using System.Collections;
using UnityEngine;

public delegate void OpenCurtainCallback();
public delegate void CloseCurtainCallback();

public class Curtain : MonoBehaviour
{
    public GameObject Effect;
    public float CloseDuration = 0.3f;
    public float OpenDuration = 0.5f;

    public static Curtain Create()
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Curtain");
        UIUtil.AttachToCamera(go);
        Curtain curtain = go.GetComponent<Curtain>();
        curtain.gameObject.SetActive(false);
        return curtain;
    }

    public void CloseAndOpen(OpenCurtainCallback callback, float closeDelay = 0f)
    {
        this.gameObject.SetActive(true);
        this.StartCoroutine(this.CloseAndOpen_(callback, closeDelay));
    }

    private IEnumerator CloseAndOpen_(OpenCurtainCallback callback, float closeDelay)
    {
        // With a close delay, the effect stays inactive until the delay ends, so nothing is shown
        // during the wait.
        if (closeDelay > 0)
        {
            this.Effect.SetActive(false);
            yield return new WaitForSeconds(closeDelay);
        }

        this.Effect.SetActive(true);
        this.animation.Play("Loading_Close");

        yield return new WaitForSeconds(this.CloseDuration);
        this.animation.Play("Loading_Open");

        // The callback runs as the open animation starts, right after the closed phase, so screen
        // changes it makes happen behind the curtain.
        if (callback != null)
        {
            callback();
        }

        yield return new WaitForSeconds(this.OpenDuration);
        Destroy(this.gameObject);
    }

    public void Open(OpenCurtainCallback callback)
    {
        this.gameObject.SetActive(true);
        this.StartCoroutine(this.Open_Internal(0.3f, callback));
    }

    private IEnumerator Open_Internal(float delay, OpenCurtainCallback callback)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        this.animation.Play("Loading_Open");
        if (callback != null)
        {
            callback();
        }
    }

    public void Close(CloseCurtainCallback callback)
    {
        this.gameObject.SetActive(true);
        this.StartCoroutine(this.Close_Internal(callback));
    }

    private IEnumerator Close_Internal(CloseCurtainCallback callback)
    {
        this.Effect.SetActive(true);
        this.animation.Play("Loading_Close");

        yield return new WaitForSeconds(0.4f);
        if (callback != null)
        {
            callback();
        }
    }
}
