// Stand-in for NGUI: the widgets (UIWidget, UILabel, UISprite, UITexture, UIPanel, UITextList) and the assets
// they point at (UIAtlas, UIFont, BMFont). They hold their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public Material material;
	UIPanel mPanel;

	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public Transform cachedTransform { get { return transform; } }
	public UIPanel panel { get { if (mPanel == null) CreatePanel(); return mPanel; } }

	// The widget's size in its own units before scaling (NGUI 2.x sizes widgets by their transform's scale).
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	public void CreatePanel() { mPanel = NGUITools.FindInParents<UIPanel>(gameObject); }
	public void ParentHasChanged() { mPanel = null; }
	// Nothing is drawn, so there is nothing to rebuild.
	public void MarkAsChanged() { }

	// Without textures, pixel-perfect means whole-pixel positions.
	public void MakePixelPerfect()
	{
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Shader shader;
}

public class UILabel : UIWidget
{
	public UIFont font;
	// The box the text is wrapped into (0: no limit).
	public int lineWidth;
	public int lineHeight;
	public int maxLineCount;
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public override Vector2 relativeSize
	{
		get
		{
			if (font == null) return Vector2.one;
			string[] lines = NGUITools.StripSymbols(mText).Split('\n');
			float w = 0f;
			foreach (string line in lines) w = Mathf.Max(w, font.Measure(line));
			return new Vector2(Mathf.Max(w, 1f) / font.size, lines.Length);
		}
	}

	public void InvalidateFont() { }
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public float alpha = 1f;

	// True when the widget's centre lies inside the clip rectangle (or the panel does not clip), active or not.
	public bool IsVisible(UIWidget w, bool includeInactive)
	{
		if (clipRange.z <= 0f || clipRange.w <= 0f) return true;
		Vector3 p = transform.InverseTransformPoint(w.cachedTransform.position);
		return Mathf.Abs(p.x - clipRange.x) <= clipRange.z * 0.5f && Mathf.Abs(p.y - clipRange.y) <= clipRange.w * 0.5f;
	}
}

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int maxEntries = 50;
	List<string> mLines = new List<string>();

	public void Add(string text)
	{
		mLines.Add(text);
		if (mLines.Count > maxEntries) mLines.RemoveAt(0);
		if (textLabel != null) textLabel.text = string.Join("\n", mLines);
	}

	public void Clear()
	{
		mLines.Clear();
		if (textLabel != null) textLabel.text = "";
	}
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
	}

	public Material spriteMaterial;
	public List<Sprite> spriteList = new List<Sprite>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }
	public Sprite GetSprite(string name) { return spriteList.Find(s => s.name == name); }
}

public class BMGlyph
{
	public int index;
	public int advance;
}

public class BMFont
{
	public int charSize = 16;
	public Dictionary<int, BMGlyph> glyphs = new Dictionary<int, BMGlyph>();

	// A font with no glyph table (no font file here) has every printable character, wide ones at full size.
	public BMGlyph GetGlyph(int index)
	{
		BMGlyph g;
		if (glyphs.TryGetValue(index, out g)) return g;
		if (glyphs.Count > 0 || index < 32) return null;
		return new BMGlyph { index = index, advance = index >= 0x1100 ? charSize : charSize / 2 };
	}
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	public BMFont bmFont = new BMFont();
	public float pixelSize = 1f;

	public int size { get { return bmFont.charSize; } }

	public float Measure(string line)
	{
		float w = 0f;
		foreach (char c in line) { BMGlyph g = bmFont.GetGlyph(c); if (g != null) w += g.advance; }
		return w;
	}

	// Breaks the text into lines no wider than lineWidth, at the last space where there is one; returns false
	// (and the lines that fit) when it needs more lines than maxLineCount or than lineHeight holds.
	public bool WrapText(string text, out string finalText, float lineWidth, float lineHeight, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
	{
		int maxLines = maxLineCount > 0 ? maxLineCount : int.MaxValue;
		if (lineHeight > 0f) maxLines = Mathf.Min(maxLines, Mathf.Max(1, (int)(lineHeight / size)));
		var sb = new System.Text.StringBuilder();
		int lines = 1, lineStart = 0;
		foreach (char c in text)
		{
			if (c != '\n') sb.Append(c);
			float x = Measure(sb.ToString(lineStart, sb.Length - lineStart));
			if (c != '\n' && (lineWidth <= 0f || x <= lineWidth || sb.Length - lineStart == 1)) continue;
			if (++lines > maxLines)
			{
				finalText = sb.ToString(0, c == '\n' ? sb.Length : sb.Length - 1).TrimEnd(' ');
				return false;
			}
			int space = c == '\n' ? -1 : sb.ToString().LastIndexOf(' ', sb.Length - 2, sb.Length - 1 - lineStart);
			if (c == '\n') sb.Append('\n');
			else if (space >= 0) sb[space] = '\n';
			else sb.Insert(sb.Length - 1, '\n');
			lineStart = sb.ToString().LastIndexOf('\n') + 1;
		}
		finalText = sb.ToString();
		return true;
	}
}
