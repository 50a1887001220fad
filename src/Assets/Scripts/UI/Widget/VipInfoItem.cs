using UnityEngine;

public class VipInfoItem : MonoBehaviour {
	public UILabel labelLv;
	public UILabel labelDesc;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// lv fills the level format and also forms the description key; for example, lv 3 reads
	/// VipDesc3.
	/// </summary>
	public void Init(int lv) {
		labelLv.text = string.Format(Localizer.LT("code.vipinfoitem.cs.1"), lv);
		labelDesc.text = StringResourceManager.localize("VipDesc" + lv, false);
	}
}
