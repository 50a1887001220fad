// Stand-in for NGUI: NGUITools (children, widgets, colour symbols like [ff0000] and [-]) and UICamera (the
// camera that sees the interface and what it last touched; no input reaches it here).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static float soundVolume = 1f;

	// A copy of the prefab (or a new empty object) under parent, at its origin with its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		return AddChildInstance(parent, go);
	}

	// Puts an existing object under parent the way AddChild puts a new one.
	public static GameObject AddChildInstance(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return go;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) depth = Mathf.Max(depth, w.depth + 1);
		GameObject child = AddChild(go, null);
		child.name = typeof(T).Name;
		T widget = child.AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	// A collider the size of the object's widget.
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		BoxCollider bc = go.GetComponent<BoxCollider>();
		if (bc == null) bc = go.AddComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		Vector2 size = w != null ? w.relativeSize : Vector2.one;
		bc.center = Vector3.zero;
		bc.size = new Vector3(size.x, size.y, 0f);
		return bc;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
	}

	// The length of the colour symbol at index ([rrggbb] or [-]), 0 when there is none; a colour is pushed
	// onto colors, [-] pops one.
	public static int ParseSymbol(string text, int index, List<Color> colors, bool premultiply)
	{
		if (index + 2 < text.Length && text[index] == '[' && text[index + 1] == '-' && text[index + 2] == ']')
		{
			if (colors != null && colors.Count > 1) colors.RemoveAt(colors.Count - 1);
			return 3;
		}
		if (index + 7 >= text.Length || text[index] != '[' || text[index + 7] != ']') return 0;
		int rgb;
		if (!int.TryParse(text.Substring(index + 1, 6), System.Globalization.NumberStyles.HexNumber, null, out rgb)) return 0;
		if (colors != null)
		{
			Color c = new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, colors.Count > 0 ? colors[colors.Count - 1].a : 1f);
			if (premultiply) c = new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a);
			colors.Add(c);
		}
		return 8;
	}

	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		var sb = new System.Text.StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			int n = text[i] == '[' ? ParseSymbol(text, i, null, false) : 0;
			if (n > 0) i += n;
			else sb.Append(text[i++]);
		}
		return sb.ToString();
	}
}

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> list = new List<UICamera>();

	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static int dragCount;
	public bool allowMultiTouch = true;

	// The camera of the first UICamera on an active object. A scene always has one; when no scene file made it, one is made here.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in list) if (c != null && c.gameObject.activeInHierarchy) return c.GetComponent<Camera>();
			GameObject go = new GameObject("UI Camera");
			go.AddComponent<Camera>();
			return go.AddComponent<UICamera>().GetComponent<Camera>();
		}
	}

	// The camera of the event being handled: the main one, as every event goes through it here.
	public static Camera currentCamera { get { return mainCamera; } }

	void Awake() { list.Add(this); }
	void OnDestroy() { list.Remove(this); }
}
