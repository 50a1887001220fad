/*
 * One selectable row of the guild list, built in pairs per guild by GuildListWidget. A click
 * forwards the stored index to onSelect, which the widget sets to its Select.
 */
using UnityEngine;

public class GuildListItem : MonoBehaviour
{
	public delegate void DelegateOnSelect(int idx);

	public GameObject		isSelected;

	public DelegateOnSelect	onSelect;

	private int				mIndex;
	

	private GuildSchema		mGuild;
	public GuildSchema Guild {
		get { return mGuild; }
		set { mGuild = value; }
	}
	public int Index {
		get { return mIndex; }
		set { mIndex = value; }
	}

	void OnEnable()
	{
		isSelected.SetActive(false);
	}

	void OnClick()
	{
		onSelect(mIndex);
	}
	
	public void Select()
	{
		isSelected.SetActive(true);
	}
	
	public void Unselect()
	{
		isSelected.SetActive(false);
	}
}
