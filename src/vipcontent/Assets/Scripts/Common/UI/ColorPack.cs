using UnityEngine;
using Core;

// UI에서 쓰는 색 모음
public class ColorPack
{
    private static ColorPack _instance;

    public static ColorPack Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ColorPack();
            }
            return _instance;
        }
    }

    public static readonly Color32 GoodResultColor = new Color32(0x6a, 0xff, 0x3c, 0xff);     // 좋아진 결과
    public static readonly Color32 BadResultColor = new Color32(0xff, 0x4b, 0x3c, 0xff);      // 나빠진 결과
    public static readonly string GoodResultColorHex = ColorToHex(GoodResultColor);
    public static readonly string BadResultColorHex = ColorToHex(BadResultColor);

    // 아이템 등급 색
    public Color normalItem = new Color32(0xff, 0xff, 0xff, 0xff);
    public Color magicItem = new Color32(0x4b, 0x9b, 0xff, 0xff);
    public Color purpleItem = new Color32(0xb4, 0x5a, 0xff, 0xff);
    public Color rareItem = new Color32(0xff, 0xdc, 0x3c, 0xff);
    public Color legendItem = new Color32(0xff, 0x8c, 0x1e, 0xff);

    // 수치 등급 색 (낮음 -> 높음)
    public Color[] gradeColors = new Color[] {
        new Color32(0xff, 0xff, 0xff, 0xff),
        new Color32(0x6a, 0xff, 0x3c, 0xff),
        new Color32(0x4b, 0x9b, 0xff, 0xff),
        new Color32(0xb4, 0x5a, 0xff, 0xff),
        new Color32(0xff, 0x8c, 0x1e, 0xff),
    };

    // 등급 색을 매길 때의 최대값 (MonsterDescTool.getMaxAbility와 같다)
    const int MaxHp = 1000;
    const int MaxBattlePower = 9999;

    public static string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    public static Color HexToColor(string hex)
    {
        return UIUtil.HexToColor(hex);
    }

    // ratio: 0 ~ 1
    public Color GetColor(float ratio)
    {
        int index = Mathf.Clamp((int)(ratio * gradeColors.Length), 0, gradeColors.Length - 1);
        return gradeColors[index];
    }

    public Color GetColor(int value, int maxValue)
    {
        return GetColor((float)value / maxValue);
    }

    public Color GetColorByIndex(int index)
    {
        return gradeColors[Mathf.Clamp(index, 0, gradeColors.Length - 1)];
    }

    public Color GetHpColor(int maxHp)
    {
        return GetColor(maxHp, MaxHp);
    }

    public Color GetBattlePowerColor(int battlePower)
    {
        return GetColor(battlePower, MaxBattlePower);
    }

    public Color GetItemColor(int grade)
    {
        if (grade >= (int)ItemGradeType.G5) return legendItem;
        if (grade == (int)ItemGradeType.G4) return rareItem;
        if (grade == (int)ItemGradeType.G3) return purpleItem;
        if (grade == (int)ItemGradeType.G2) return magicItem;
        return normalItem;
    }

    // 마법 속성의 색 (hex)
    public string GetMagicAttrColor(int magicAttrType)
    {
        Color32 color = new Color32(0xff, 0xff, 0xff, 0xff);
        if ((magicAttrType & (int)MonsterMagicAttrType.Lightning) > 0)  color = new Color32(0xff, 0xf0, 0x3c, 0xff);
        else if ((magicAttrType & (int)MonsterMagicAttrType.Fire) > 0)  color = new Color32(0xff, 0x4b, 0x3c, 0xff);
        else if ((magicAttrType & (int)MonsterMagicAttrType.Posion) > 0) color = new Color32(0x6a, 0xff, 0x3c, 0xff);
        else if ((magicAttrType & (int)MonsterMagicAttrType.Ice) > 0)   color = new Color32(0x5a, 0xdc, 0xff, 0xff);
        else if ((magicAttrType & (int)MonsterMagicAttrType.Holy) > 0)  color = new Color32(0xff, 0xff, 0xc8, 0xff);
        else if ((magicAttrType & (int)MonsterMagicAttrType.Dark) > 0)  color = new Color32(0xb4, 0x5a, 0xff, 0xff);
        return ColorToHex(color);
    }
}
