/*
 * Shows a monster's two type icons and, when a name label is wired, its name, all from a race type
 * and a role type. The MonsterInfo overload only forwards the info's race and role into the
 * numeric overload, which does the work. Offering races, identified by race type, get two fixed
 * material icons. Other races look up race info in the balance monster parameters. The first icon
 * then comes from the battle type and the second from the magic attribute type.
 */
using UnityEngine;
using Core;

public class MonsterAttrTypeInfoWidget : MonoBehaviour
{
    public UISprite PrimaryAttack;  //일반 공격 타입
    public UISprite MagicAttr;  //마법 공격 타입

    //monsterInfo가 없을 수 있으니 NULL을 허용하는것으로 만들었습니다.
    public UILabel MonsterName; 

    /// <summary>
    /// Reads monsterInfo without a null check, so callers must pass a non-null info; use the
    /// numeric overload when only the type numbers are known.
    /// </summary>
    public void Set(MonsterInfo monsterInfo)
    {
        Set(monsterInfo.raceType, monsterInfo.roleType);
    }

    //정보가 없는상태에서 시리얼로 정보를 넣고 싶은데 MonsterInfo는 DB정보가 있어서
    //직접 숫자로 넣을수 있게 추가했습니다.
    public void Set(int raceType, int roleType)
    {
        //Material 몬스터는 고정 자원 아이콘으로 보여준다.
        if (MonsterRaceTypeUtil.IsOfferingMob(raceType))
        {
            // Both icons are turned on in either branch before any sprite is chosen.
            PrimaryAttack.gameObject.SetActive(true);
            MagicAttr.gameObject.SetActive(true);

            PrimaryAttack.spriteName = "Icon_Material_Offering";
            MagicAttr.spriteName = "Icon_Material_All";
        }
        else
        {
            PrimaryAttack.gameObject.SetActive(true);
            MagicAttr.gameObject.SetActive(true);

            // If the race is not found, the early return below leaves both icons active with
            // whatever sprites they held before, and the name label is not updated.
            var parm = BalanceManager.getMonsterParameter();
            var raceInfo = parm.findRaceInfo(raceType);
            if (raceInfo == null)
            {
                return;
            }

            //제물 몬스터는 고정 자원 아이콘으로 보여준다.
            if (raceInfo.isOffering)
            {
                PrimaryAttack.spriteName = "Icon_Material_Offering";
            }
            else
            {
                // Battle types not listed below leave the first icon's sprite as it was.
                switch ((MonsterBattleType)raceInfo.battleType)
                {
                    case MonsterBattleType.Tanker_Physical:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Shield";	//방패
                            break;
                        }
                    case MonsterBattleType.Tanker_Magic:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Discus";	//원반
                            break;
                        }
                    case MonsterBattleType.Dealer_Physical_Melee:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Sword";	//칼
                            break;
                        }
                    case MonsterBattleType.Dealer_Physical_Range:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Arrow";	//화살
                            break;
                        }
                    case MonsterBattleType.Dealer_Magic:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Staff";	//지팡이
                            break;
                        }
                    case MonsterBattleType.Supporter_Physical_Melee:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Support_Close";	//양손 근접
                            break;
                        }
                    case MonsterBattleType.Supporter_Physical_Range:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Support_Long";	//양손 원거리
                            break;
                        }
                    case MonsterBattleType.Supporter_Magic:
                        {
                            PrimaryAttack.spriteName = "Icon_Material_Heal";  //Heal
                            break;
                        }
                }
            }
            // The second icon is set for every found race that reaches this branch, whatever its
            // battle type.
            MagicAttr.spriteName = MonsterDescTool.GetMagicAttrIconName(raceInfo.magicAttrType);
        }

        // The name label is optional and is filled in both branches, but not after the early
        // return above.
        if (MonsterName != null)
        {
            MonsterName.text = MonsterDescTool.getName(raceType);
        }
    }
}
