// Stand-in for NGUI: the controls (UICheckbox, UISlider, UIScrollBar, UIInput, UIButtonMessage, UIButtonScale,
// UIEventListener). A click is the OnClick message that UICamera would send to the object.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public UISprite checkSprite;
	public bool startsChecked;
	public Transform radioButtonRoot;
	public bool optionCanBeNone;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public System.Action<bool> onStateChange;
	public System.Func<bool> canStateChange;
	bool mChecked;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value, true); }
	}

	void Start()
	{
		mStarted = true;
		mChecked = !startsChecked;
		Set(startsChecked, true);
	}

	void OnClick()
	{
		if (enabled && (canStateChange == null || canStateChange())) isChecked = !isChecked;
	}

	// Before Start only the starting state is kept; after it a change unchecks the other boxes of the
	// radio group and tells the event receiver and onStateChange (when notify is set).
	public void Set(bool state, bool notify)
	{
		if (!mStarted) { mChecked = startsChecked = state; UpdateSprite(); return; }
		if (mChecked == state) return;
		if (state && radioButtonRoot != null)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false, notify);
		}
		mChecked = state;
		UpdateSprite();
		if (!notify) return;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		if (onStateChange != null) onStateChange(state);
	}

	void UpdateSprite() { if (checkSprite != null) checkSprite.alpha = mChecked ? 1f : 0f; }
}

public class UISlider : MonoBehaviour
{
	public Transform foreground;
	public int numberOfSteps;
	public bool invokeEventWhenInput;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float mValue = 1f;

	// Set from code the value is kept; the event receiver hears of it unless only input may invoke it.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (numberOfSteps > 1) v = (float)System.Math.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
			if (v == mValue) return;
			mValue = v;
			if (!invokeEventWhenInput && eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, v, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	internal System.Action<UIScrollBar> onChange;
	float mScroll;

	public float scrollValue
	{
		get { return mScroll; }
		set { float v = Mathf.Clamp01(value); if (v == mScroll) return; mScroll = v; if (onChange != null) onChange(this); }
	}

	// Follows the panel it belongs to without calling back.
	internal void SetSilently(float v) { mScroll = Mathf.Clamp01(v); }
}

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, NumberPad }

	public UILabel label;
	public string defaultText = "";
	public string caratChar = "|";
	public KeyboardType type = KeyboardType.Default;
	public System.Func<string, char, char> validator;
	string mText = "";

	// No on-screen keyboard is ever open here.
	public TouchScreenKeyboard Keyboard { get { return null; } }

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mText.Length > 0 ? mText : defaultText;
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Scales the button on hover and press: there is neither here.
public class UIButtonScale : MonoBehaviour
{
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public object parameter;
	public VoidDelegate onClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}
