/*
 * Base for tactics lists that hold formation icons: attach and detach keep the icon list and each
 * icon's ParentTacticsList in step, then call virtual hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class TacticsListWidgetBase : MonoBehaviour
{
    /// <summary>
    /// Returns the live internal list; adding or removing through it bypasses ParentTacticsList and
    /// the hooks.
    /// </summary>
    public List<FormationGridIcon> AttachedIcons
    {
        get { return _icons; }
    }

    /// <summary>
    /// Attaching an icon already in the list does nothing, so OnAttachIcon runs at most once per
    /// attachment.
    /// </summary>
    public void AttachIcon(FormationGridIcon icon, Cell cell = null)
    {
        if(_icons.Contains(icon))
            return;

        _icons.Add(icon);
        icon.ParentTacticsList = this;
        OnAttachIcon(icon, cell);
    }

    /// <summary>
    /// Detaching an icon not in the list does nothing; otherwise ParentTacticsList is cleared
    /// before OnDetachIcon runs.
    /// </summary>
    public void DetachIcon(FormationGridIcon icon)
    {
        if(!_icons.Contains(icon))
            return;

        _icons.Remove(icon);
        icon.ParentTacticsList = null;
        OnDetachIcon(icon);
    }

    public bool ContainsIcon(FormationGridIcon icon)
    {
        return _icons.Contains(icon);
    }

    public FormationGridIcon FindIcon(Core.MonsterInfo monsterInfo)
    {
        foreach(var i in _icons) {
            if(i.monsterInfo == monsterInfo)
                return i;
        }
        return null;
    }

    public void ForEachIcon(System.Action<FormationGridIcon> action)
    {
        foreach(var i in _icons) {
            action(i);
        }
    }

    protected virtual void OnAttachIcon(FormationGridIcon icon, Cell cell) { }

    protected virtual void OnDetachIcon(FormationGridIcon icon) { }

    public virtual void Invalidate(bool all = false) { }

    private List<FormationGridIcon> _icons = new List<FormationGridIcon>();
}
