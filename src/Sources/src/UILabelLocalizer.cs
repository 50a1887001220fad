/*
 * Two components that replace a UILabel's text with its localized string. UILabelLocalizer runs in
 * Start, uses key or, when key is empty, the label's own text as the lookup key, and records
 * whether the text changed. UILocalString runs in Awake with its Key and also refreshes the
 * label's font.
 */
using UnityEngine;

public class UILabelLocalizer : MonoBehaviour
{
	public string key;
	UILabel _label;
	bool _localized = false;

	public bool IsLocalized { get { return _localized; } }
	public string LocalizeKey { get { return _label != null ? (string.IsNullOrEmpty(key) ? _label.text : key) : key; } }

	void Start()
	{
		_label = GetComponent<UILabel>();
		if (_label != null)
		{
			string newText = StringResourceManager.localize(LocalizeKey, _label.text);
			// A result equal to the current text counts as not localized, even when the table
			// holds that same text.
			if (newText == _label.text)
			{
				_localized = false;
			}
			else
			{
				_localized = true;
				_label.text = newText;
			}
		}
	}
}

public class UILocalString : MonoBehaviour
{
	public string	Key;
	
	GameObject		_root;

	SystemLanguage	_language;
	
	public GameObject Root { get { return _root; } set { _root = value; } }
	
	void Awake()
	{
		Localize();
	}
	
	public void Localize()
	{
        UILabel label = GetComponent<UILabel>();
        if (label == null)
            return;

        _language = Localizer.Instance.CurLanguage;
		
		string text = Localizer.Localize(Key, label.text);
		label.text = text;
        label.InvalidateFont();
	}
}
