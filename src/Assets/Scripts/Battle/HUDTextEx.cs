using UnityEngine;
using System.Collections.Generic;

// 데미지 숫자 표시. HUDText와 달리 항목마다 글꼴과 연출 설정을 따로 받는다
public class HUDTextEx : MonoBehaviour
{
	[System.Serializable]
	public class EntryFontConfig
	{
		public UIFont font;
		public Color color = Color.white;
		public float scale = 1.0f;
	}

	[System.Serializable]
	public class EntryAnimationConfig
	{
		public float stayDuration = 0.5f;		// 제자리에 머무는 시간
		public float fadeDuration = 0.5f;		// 떠오르며 사라지는 시간
		public float moveOffset = 40.0f;		// 떠오르는 높이
	}

	class Entry
	{
		public float time;
		public UILabel label;
		public Color color;
		public EntryAnimationConfig anim;
	}

	public static float TimeScale = 1.0f;		// 배속과 상관없이 보이도록 곱하는 값
	public static bool Pause = false;

	List<Entry> _list = new List<Entry>();
	Transform _cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
				_cachedTransform = transform;
			return _cachedTransform;
		}
	}

	public bool IsVisible
	{
		get { return _list.Count > 0; }
	}

	public void Add(object obj, EntryFontConfig fontConfig, EntryAnimationConfig animConfig)
	{
		GameObject go = new GameObject("HUDTextEntry");
		go.layer = gameObject.layer;
		go.transform.parent = CachedTransform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one * fontConfig.scale;

		Entry ent = new Entry();
		ent.label = go.AddComponent<UILabel>();
		ent.label.font = fontConfig.font;
		ent.label.text = obj.ToString();
		ent.label.color = fontConfig.color;
		ent.color = fontConfig.color;
		ent.anim = animConfig;
		_list.Add(ent);
	}

	public void Clear()
	{
		foreach (Entry ent in _list)
		{
			Destroy(ent.label.gameObject);
		}
		_list.Clear();
	}

	void Update()
	{
		if (Pause)
			return;

		float delta = Time.deltaTime * TimeScale;
		for (int i = _list.Count - 1; i >= 0; --i)
		{
			Entry ent = _list[i];
			ent.time += delta;

			float t = ent.time - ent.anim.stayDuration;
			if (t >= ent.anim.fadeDuration)
			{
				Destroy(ent.label.gameObject);
				_list.RemoveAt(i);
				continue;
			}
			if (t <= 0)
				continue;

			float ratio = t / ent.anim.fadeDuration;
			ent.label.cachedTransform.localPosition = new Vector3(0, ent.anim.moveOffset * ratio, 0);
			Color c = ent.color;
			c.a = ent.color.a * (1.0f - ratio);
			ent.label.color = c;
		}
	}
}
