/*
 * Manages one world-map area. It instantiates the area's point prefab once under ContentsAnchor,
 * shows and hides the area with background position and alpha tweens, and moves a parallax
 * background along with the draggable panel. _bgDragAmount records how far dragging or MoveTo has
 * shifted the background, so Show can place it at bgOffset minus that amount. MoveTo scrolls the
 * panel to a point, either at once or through RunAnimatedMoveTo. CheckAndShowStageUnlockEffects
 * consumes WorldMapSceneParam's clear and unlock events for this area's points and plays their
 * star and unlock animations one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldMapWidget : MonoBehaviour {

	public enum AreaType
	{
		Normal,
		Elite,
		Dungeon,

		Max
	}
	public AreaType Type = AreaType.Normal;

	public bool IsSpecialArea = false;
	public bool IsEventArea = false;

	public UIDraggablePanel draggablePanel;
	public UIPanel panel;

	public GameObject bg;
	public Vector2 bgOffset;
	public int[] lastPoints;

	public GameObject ContentsAnchor;

	public int AreaId = -1;
	public float bgDragRatio = 0.1f;

	private List<WorldMapPointWidget> _points = new List<WorldMapPointWidget>();
	public List<WorldMapPointWidget> Points {
		get {
			return this._points;
		}
	}
	private Vector2 _bgDragAmount = Vector2.zero;

	public void Init()
	{
	}

	private void LoadPoints()
	{
		// Returns early once points exist, so the prefab is instantiated at most once per widget.
		if (this._points != null && this._points.Count > 0) {
			return;
		}

		// For example, AreaId 3 loads "Scene/_Areas/Area_3".
		string path = string.Format("Scene/_Areas/Area_{0}", AreaId.ToString());
		UnityEngine.Object res = Resources.Load(path.ToString());
		GameObject instance = Instantiate (res) as GameObject;

		_points.Clear();

		Transform root = instance.transform;
		root.parent = ContentsAnchor.transform;
		root.localPosition = Vector3.zero;
		root.localScale = Vector3.one;

		var points = instance.GetComponentsInChildren<WorldMapPointWidget>(true);
		foreach (var point in points) {
			point.AreaId = AreaId;
			_points.Add(point);
		}
	}

	public IEnumerator Show(float moveDuration, float showDuration)
	{
		// Stays inactive while the background moves; the wait below uses showDuration, not
		// moveDuration.
		this.gameObject.SetActive (false);
		LoadPoints();

		Vector3 newPos = new Vector3(bgOffset.x - _bgDragAmount.x, bgOffset.y - _bgDragAmount.y, bg.transform.localPosition.z);
		if (moveDuration > 0f)
		{
			TweenPosition tween = TweenPosition.Begin(bg, moveDuration, newPos);
			tween.method = UITweener.Method.EaseInOut;
			yield return new WaitForSeconds (showDuration);
		}
		else
		{
			bg.transform.localPosition = newPos;
		}

		// If another area became current during the wait, this one stays inactive.
		if (WorldMapScene.Instance.CurrentArea != this)
			yield break;

		this.gameObject.SetActive (true);

		var param = SceneParam.Instance<WorldMapSceneParam>();
		foreach (var point in _points) {
			point.Invalidate();
		}

		if (showDuration > 0f)
		{
			TweenAlpha tween = TweenAlpha.Begin(this.gameObject, showDuration, 1f, 0f, 0f);
			tween.Reset();
		}
		else
		{
			TweenAlpha.Begin(this.gameObject, 0f, 1f, 0f, 0f);
		}
		yield return new WaitForSeconds (showDuration + 0.1f);
	}

	public void CancelShow()
	{
		var tween1 = bg.GetComponent<TweenPosition>();
		if (tween1 != null) {
			tween1.enabled = false;
		}

		var tween2 = GetComponent<TweenAlpha>();
		if (tween2 != null) {
			tween2.enabled = false;
		}
	}

	public IEnumerator Hide(float duration)
	{
		if (duration > 0f)
		{
			TweenAlpha tween = TweenAlpha.Begin(this.gameObject, duration, 0f);
			tween.Reset();
			yield return new WaitForSeconds (duration);
		}
		else
		{
			// A zero duration skips the wait and deactivates at once.
			TweenAlpha.Begin(this.gameObject, duration, 0f, -1f, -1f);
		}
		this.gameObject.SetActive (false);
	}

	private void Start()
	{
		if (draggablePanel != null) {
			// Only horizontal drag moves the background. For example, a drag of 50 with
			// bgDragRatio 0.1 moves the background by 5 and lowers _bgDragAmount.x by 5.
			draggablePanel.OnMoveRelative = (float x, float y) => {
				float relX = x * bgDragRatio;
				if (relX != 0f) {
					var pos = bg.transform.localPosition;
					pos.x += relX;
					bg.transform.localPosition = pos;

					_bgDragAmount.x -= relX;
				}
			};
		}
	}

	public void MoveTo(WorldMapPointWidget point, bool anim = false)
	{
		if (panel == null || draggablePanel == null) {
			return;
		}

		Vector4 clipRange = panel.clipRange;

		bool active = this.gameObject.activeSelf;
		// Activated for a moment so panel bounds and positions can be read; the earlier state is
		// restored further down.
		this.gameObject.SetActive(true);

		// Scrollable width is content width minus clip width. Example: content 3000 and clip 1000
		// give 2000; a point at x 500 gives a drag amount of 0.25 and a background x of bgOffset.x
		// minus 50.
		float dragableWidth = draggablePanel.bounds.size.x - panel.clipRange.z;

		var rpos = GetRelativePos(point.transform.parent);
		var lpos = point.transform.localPosition;

		float destX = Mathf.Clamp(lpos.x + rpos.x, 0f, dragableWidth);

		if (anim == false) {
			draggablePanel.SetDragAmount(destX / dragableWidth, 0f, false);
		}

		float ratio = destX * bgDragRatio;

		Vector2 destBgPos = bgOffset;
		destBgPos.x -= ratio;

		var oldBgPos = bg.transform.localPosition;
		var fromX = oldBgPos.x;
		var toX = destBgPos.x;

		if (anim == false) {
			if (active == true)
			{
				bg.transform.localPosition = destBgPos;	
			}

			// While inactive, only _bgDragAmount is stored, and the next Show moves the background
			// there.
			_bgDragAmount.x = ratio;	
		}

		if (anim == false) {
			// Keeps the panel's new x but puts back the other clip components saved before
			// scrolling.
			clipRange.x = panel.clipRange.x;
			panel.clipRange = clipRange;
		}

		this.gameObject.SetActive(active);

		// Animation runs only when active; an inactive widget with anim set to true changes
		// nothing.
		if (active == true && anim == true) {
			StartCoroutine(RunAnimatedMoveTo(fromX, toX, 0.3f));
		}
	}

	float easeInOut(float t){
		// Eases from 0 to 1 with zero slope at both ends; for example, 0.5 maps to 0.5.
		return t - Mathf.Sin (t*Mathf.PI*2) / (Mathf.PI*2);
	}

	private IEnumerator RunAnimatedMoveTo(float fromBgX, float toBgX,float duration)
	{

		float elapsed = 0f;
		while(elapsed < duration){
			elapsed += Time.deltaTime;
			// Clamped so the last frame lands exactly at t = 1.
			if(elapsed > duration){
				elapsed = duration;
			}

			float t =  elapsed / duration;
			t = easeInOut(t);

			Vector3 bgpos = bg.transform.localPosition;
			bgpos.x = Mathf.Lerp(fromBgX,toBgX,t);
			bg.transform.localPosition = bgpos;

			float ratio = bgOffset.x - bgpos.x;
			_bgDragAmount.x =ratio;
			// Reverses MoveTo's scaling to turn the background offset back into a panel drag
			// position, so panel and background stay in step.
			float destX = ratio / bgDragRatio;

			Vector4 clipRange = panel.clipRange;	
			float contentWidth = draggablePanel.bounds.size.x - panel.clipRange.z;
			draggablePanel.SetDragAmount(destX / contentWidth, 0f, false);

			clipRange.x = panel.clipRange.x;
			panel.clipRange = clipRange;

			yield return null;
		}
	}

	/// <summary>
	/// Adds local positions from trans up to this widget's transform, which must be one of its
	/// ancestors.
	/// </summary>
	private Vector3 GetRelativePos(Transform trans)
	{
		Vector3 pos = Vector3.zero;

		if (trans.parent != transform) {
			pos = GetRelativePos(trans.parent);
		}

		return pos + trans.localPosition;
	}

	public IEnumerator CheckAndShowStageUnlockEffects()
	{
		List<WorldMapPointWidget> reserveUnlocks = new List<WorldMapPointWidget>();
		List<WorldMapPointWidget> reserveClears = new List<WorldMapPointWidget>();

		// Waits for LoadPoints, because events can only be matched against loaded points.
		while(_points.Count == 0){
			yield return null;
		}

		var param = SceneParam.Find<WorldMapSceneParam>();
		foreach (var point in _points) {
			// Events are removed as they are read, so each animation plays only once.
			if (param.CheckStageUnlockEvent(point.StageId, true)) {
				reserveUnlocks.Add(point);
			}
			if (param.CheckStageClearEvent(point.StageId, true)) {
				reserveClears.Add(point);
			}
		}

		if (reserveClears.Count > 0) {
			yield return new WaitForSeconds(1f);
			while (reserveClears.Count > 0) {
				var point = reserveClears[0];
				reserveClears.Remove(point);

				yield return StartCoroutine(point.ShowStar());
			}
			yield return new WaitForSeconds(0.5f);
		}

		// SpecialDungeon points go last and points of the same type go by StageId ascending; two
		// other differing types compare as equal.
		reserveUnlocks.Sort((WorldMapPointWidget a, WorldMapPointWidget b) => {
			if (a.Type != b.Type) {
				if (a.Type == WorldMapPointType.SpecialDungeon) {
					return 1;
				} else if (b.Type == WorldMapPointType.SpecialDungeon) {
					return -1;
				}
				return 0;
			}
			return a.StageId - b.StageId;
		});

		if (reserveUnlocks.Count > 0) {
			yield return new WaitForSeconds(0.5f);
			while (reserveUnlocks.Count > 0) {
				var point = reserveUnlocks[0];
				reserveUnlocks.Remove(point);

				// true is passed only for the final unlock.
				yield return StartCoroutine(point.ShowUnlockEffect(reserveUnlocks.Count == 0));
			}

			yield return new WaitForSeconds(1f);
		}
	}

	public WorldMapPointWidget FindPointByStageId(int stageId)
	{
		// Loads points on demand, so lookups work before Show has run.
		LoadPoints();
		foreach (var point in _points) {
			if (point.StageId == stageId) {
				return point;
			}
		}
		return null;
	}
}
