/*
 * One cell of a MonsterTable row. It carries the monster uid and page row index, passes clicks to
 * onSelect with that index, and shows or hides its highlight, which is hidden again each time the
 * object is enabled.
 */
using UnityEngine;

public class MonsterTableItem : MonoBehaviour
{
    public delegate void DelegateOnSelect(int idx);

	public string monsterUid;
    public GameObject isSelected;
    public int idx;

    public DelegateOnSelect onSelect;

    void OnEnable()
    {
        if (isSelected != null)
        {
            isSelected.SetActive(false);
        }
    }

    void OnClick()
    {
        if (onSelect != null)
        {
            onSelect(idx);
        }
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
