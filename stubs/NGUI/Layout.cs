// Stand-in for NGUI: layout and scrolling (UIGrid, UIAnchor, UIDraggablePanel, UIDragPanelContents, SpringPanel).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	// Places the (active) children cell by cell, a new line after maxPerLine of them; sorted ones by name.
	public void Reposition()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	static readonly float[] sideX = { -0.5f, -0.5f, -0.5f, 0f, 0.5f, 0.5f, 0.5f, 0f, 0f };
	static readonly float[] sideY = { -0.5f, 0f, 0.5f, 0.5f, 0.5f, 0f, -0.5f, -0.5f, 0f };

	public UIWidget widgetContainer;
	public Side side = Side.Center;
	public Vector2 pixelOffset;

	// Keeps the object at the chosen side of its widget's box (or of the UI camera's view), moved by pixelOffset.
	void Update()
	{
		float fx = sideX[(int)side], fy = sideY[(int)side];
		if (widgetContainer != null)
		{
			Vector2 s = widgetContainer.relativeSize;
			transform.position = widgetContainer.cachedTransform.TransformPoint(new Vector3(fx * s.x, fy * s.y, 0f));
		}
		else
		{
			Camera cam = UICamera.mainCamera;
			if (cam == null) return;
			Vector3 p = cam.ViewportToWorldPoint(new Vector3(fx + 0.5f, fy + 0.5f, 0f));
			transform.position = new Vector3(p.x, p.y, transform.position.z);
		}
		transform.localPosition += new Vector3(pixelOffset.x, pixelOffset.y, 0f);
	}
}

// Scrolls its UIPanel's content: the panel moves and its clip range moves the other way, so the view stays put.
public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;
	public System.Action<float, float> OnMoveRelative;
	public Vector3 currentMomentum = Vector3.zero;
	public bool isPressed { get; private set; }
	UIPanel mPanel;

	UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	// The box of the widgets under the panel, in the panel's space.
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Vector2 s = w.relativeSize * 0.5f;
				for (int i = 0; i < 2; ++i)
				{
					Vector3 p = transform.InverseTransformPoint(w.cachedTransform.TransformPoint(i == 0 ? -(Vector3)s : (Vector3)s));
					if (any) b.Encapsulate(p); else { b = new Bounds(p, Vector3.zero); any = true; }
				}
			}
			return b;
		}
	}

	void Start() { if (verticalScrollBar != null) verticalScrollBar.onChange += OnScrollBar; }

	void OnScrollBar(UIScrollBar sb) { Bounds b = bounds; SetDragAmount(Amount(b.min.x, b.max.x, panel.clipRange.x, panel.clipRange.z), sb.scrollValue, false); }

	public void Press(bool pressed) { isPressed = pressed; }

	void Move(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	public void MoveRelative(Vector3 relative)
	{
		Move(relative);
		if (OnMoveRelative != null) OnMoveRelative(relative.x, relative.y);
		UpdateScrollbars();
	}

	// 0..1 along the content: x from its left, y from its top.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Vector4 cr = panel.clipRange;
		if (cr.z <= 0f || cr.w <= 0f) return;
		Bounds b = bounds;
		float cx = b.size.x > cr.z ? Mathf.Lerp(b.min.x + cr.z * 0.5f, b.max.x - cr.z * 0.5f, x) : cr.x;
		float cy = b.size.y > cr.w ? Mathf.Lerp(b.max.y - cr.w * 0.5f, b.min.y + cr.w * 0.5f, y) : cr.y;
		Move(new Vector3(cr.x - cx, cr.y - cy, 0f));
		if (updateScrollbars) UpdateScrollbars();
	}

	public void ResetPosition() { SetDragAmount(0f, 0f, true); }

	// Brings the view back inside the content (top-left when the content is smaller); true when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Vector4 cr = panel.clipRange;
		if (cr.z <= 0f || cr.w <= 0f || GetComponentInChildren<UIWidget>() == null) return false;
		Bounds b = bounds;
		float dx = Constrain(cr.x - cr.z * 0.5f, cr.x + cr.z * 0.5f, b.min.x, b.max.x, true);
		float dy = Constrain(cr.y - cr.w * 0.5f, cr.y + cr.w * 0.5f, b.min.y, b.max.y, false);
		if (Mathf.Abs(dx) < 0.001f && Mathf.Abs(dy) < 0.001f) return false;
		if (instant) { Move(new Vector3(-dx, -dy, 0f)); UpdateScrollbars(); }
		else SpringPanel.Begin(gameObject, transform.localPosition - new Vector3(dx, dy, 0f), 13f);
		return true;
	}

	static float Constrain(float cmin, float cmax, float bmin, float bmax, bool toMin)
	{
		if (bmax - bmin < cmax - cmin) return toMin ? bmin - cmin : bmax - cmax;
		if (cmin < bmin) return bmin - cmin;
		if (cmax > bmax) return bmax - cmax;
		return 0f;
	}

	static float Amount(float bmin, float bmax, float c, float size)
	{
		return bmax - bmin > size ? (c - size * 0.5f - bmin) / (bmax - bmin - size) : 0f;
	}

	void UpdateScrollbars()
	{
		if (verticalScrollBar == null) return;
		Bounds b = bounds;
		verticalScrollBar.SetSilently(Amount(-b.max.y, -b.min.y, -panel.clipRange.y, panel.clipRange.w));
	}
}

// Forwards presses on the panel's contents to the panel.
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnPress(bool pressed)
	{
		if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
		if (draggablePanel != null) draggablePanel.Press(pressed);
	}
}

// Eases a panel to a target position, moving its clip range along, then turns itself off.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; }
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel == null) return;
		Vector4 cr = panel.clipRange;
		cr.x -= after.x - before.x;
		cr.y -= after.y - before.y;
		panel.clipRange = cr;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
