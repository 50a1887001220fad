/*
 * Sets this object's sprite to a magic attribute icon, taking the attribute from the monster's
 * race when given a monster.
 */
using UnityEngine;
using Core;
public class MagicAttrIconWidget : MonoBehaviour
{
    private UISprite _sprite;

    public void Set(MonsterInfo info)
    {
        MonsterRaceInfo monsterRaceInfo = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
        if (monsterRaceInfo != null)
            Set(monsterRaceInfo.magicAttrType);
    }

    public void Set(int magicAttrType)
    {
        // The sprite is fetched once and cached; without one, nothing is set.
        if (_sprite == null)
            _sprite = GetComponent<UISprite>();
        if (_sprite == null)
            return;

        _sprite.spriteName = MonsterDescTool.GetMagicAttrIconName(magicAttrType);
    }
}
