/*
 * Static helpers for NGUI screens: hex color conversion, grade colors, attaching prefabs to the UI
 * camera, page counting, slide-in and slide-out coroutines, button binding and fade-out. The
 * IEnumerator methods run only when passed to StartCoroutine on an active MonoBehaviour.
 */
using UnityEngine;
using System.Collections;

public class UIUtil : MonoBehaviour
{
	public delegate void ShowAfterCallback();
	public delegate void HideAfterCallback();

    public static string ColorToHex(Color color)
    {
        // Channels are truncated, not rounded, and alpha is dropped, e.g. 0.5 gives 127.5, then
        // 127, written "7F".
        int r = (int)(color.r * 255f);
        int g = (int)(color.g * 255f);
        int b = (int)(color.b * 255f);

        string hex = r.ToString("X2") + g.ToString("X2") + b.ToString("X2");

        return hex;
    }

    public static Color HexToColor(string hex, float alpha = 1f)
    {
        // Expects at least six hex digits with no leading '#'; characters after the sixth are
        // ignored, and alpha 0.5 gives byte 127.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, (byte)(255f*alpha));
    }


    public static string GetGradeHexColor(object value, object maxValue, Color defaultColor)
    {
        Color color = GetGradeColor(value, maxValue, defaultColor);
        return ColorToHex(color);
    }

    public static Color GetGradeColor(object value, object maxValue, Color defaultColor) 
    {
        float ratio = 0f;
        // Only boxed int or float values are graded; any other type, such as double or long,
        // returns defaultColor. E.g. value 3 and max 4 give ratio 0.75 for ColorPack.
        if (value is int)
        {
            int v = System.Convert.ToInt32(value);
            int m = System.Convert.ToInt32(maxValue);
            ratio = (float)v / (float)m;
        }            
        else if (value is float)
        {
            float v = System.Convert.ToSingle(value);
            float m = System.Convert.ToSingle(maxValue);
            ratio = v / m;
        }            
        else
        {
            return defaultColor;
        }

        return ColorPack.Instance.GetColor(ratio);
    }

    /// <summary>
    /// Starts a fresh position tween back to the existing tween's from point with the same duration
    /// and easing, returning that duration so the caller can wait, or 0 when the object has no
    /// TweenPosition.
    /// </summary>
    public static float RewindTween(GameObject obj)
    {
        TweenPosition tweenPos = obj.GetComponent<TweenPosition>();
        if (!tweenPos) return 0;

        Vector3 from = tweenPos.from;
        float duration = tweenPos.duration;
        UITweener.Method method = tweenPos.method;

        TweenPosition newTw = TweenPosition.Begin(obj, duration, from);
        newTw.method = method;

        return duration;
    }

    public static void AttachToCamera(GameObject obj)
    {
        GameObject cameraGo = UICamera.mainCamera.gameObject;

        obj.gameObject.layer = cameraGo.layer;
        obj.transform.parent = cameraGo.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        // Only active children are found here, since GetComponentsInChildren is called without
        // includeInactive.
        UILocalString[] uiLocalStrs = obj.GetComponentsInChildren<UILocalString>();

        foreach (UILocalString uiLocalStr in uiLocalStrs)
        {
            uiLocalStr.Root = obj;
        }
    }

    public static T AttachToCamera<T>(GameObject prefab) where T : MonoBehaviour
    {
        GameObject cameraGo = UICamera.mainCamera.gameObject;
        GameObject obj = NGUITools.AddChild(cameraGo, prefab);

        UILocalString[] uiLocalStrs = obj.GetComponentsInChildren<UILocalString>();
        foreach (UILocalString uiLocalStr in uiLocalStrs)
        {
            uiLocalStr.Root = obj;
        }
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// Returns the zero-based index of the last page, not the page count: 25 items at 10 per page
    /// give 25/10 = 2 with a remainder, so 2; 20 items give 2, minus 1 for the even split, so 1; 0
    /// items give 0.
    /// </summary>
    public static int CalcTotalPage(int count, int countPerPage)
    {
        if (count == 0) 
        {
            return 0;
        }

        int totalPage = count / countPerPage;

        if ((count % countPerPage) == 0)
        {
            totalPage--;
        }

        if (totalPage < 0) 
        { 
            totalPage = 0;
        }

        return totalPage;
    }

    public static IEnumerator Show(GameObject obj, float fromY, float toY, float duration, float delay, ShowAfterCallback callback = null)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        obj.SetActive(true);
        // Snaps the object to fromY while keeping its x and z, then tweens it to toY; the callback
        // fires after duration has elapsed, not when the tween reports done.
        Vector3 from = new Vector3(obj.transform.localPosition.x, fromY, obj.transform.localPosition.z);
        Vector3 to = obj.transform.localPosition;
        to.y = toY;

        obj.transform.localPosition = from;
        TweenPosition.Begin(obj, duration, to);

        yield return new WaitForSeconds(duration);

        if (callback != null)
            callback();
    }

    public static IEnumerator Hide(GameObject obj, float toY, float duration, HideAfterCallback callback = null)
    {
        Vector3 from = obj.transform.localPosition;
        Vector3 to = new Vector3(from.x, toY, from.z);

        TweenPosition.Begin(obj, duration, to);

        yield return new WaitForSeconds(duration);

        // Puts the object back where it was before hiding it, so the next Show starts from the
        // original layout.
        obj.transform.localPosition = from;
        obj.SetActive(false);

        if (callback != null)
            callback();
    }

    public static void BindButtonMessage(GameObject obj, System.Action<GameObject> action)
    {
        UIButtonMessage2 buttonMsg = obj.GetComponent<UIButtonMessage2>();

        // An existing component is reused, so a second bind replaces the earlier action rather
        // than adding one.
        if (buttonMsg == null)
        {
            buttonMsg = obj.AddComponent<UIButtonMessage2>();
        }

        buttonMsg.action = action;
    }

    public static void BindButtonMessage(GameObject obj, GameObject target, string functionName)
    {
        UIButtonMessage buttonMsg = obj.GetComponent<UIButtonMessage>();

        if (buttonMsg == null)
        {
            buttonMsg = obj.AddComponent<UIButtonMessage>();
        }

        buttonMsg.target = target;
        buttonMsg.functionName = functionName;
    }

    public static IEnumerator AlphaOut(GameObject obj, float duration, bool destroy)
    {
        TweenAlpha.Begin(obj, duration, 0f, -1f, -1f);
        yield return new WaitForSeconds(duration);
        if (destroy) GameObject.Destroy(obj);
    }
}
