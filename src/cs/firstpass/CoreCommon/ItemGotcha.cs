using System.Collections.Generic;

namespace Core
{

// 아이템 뽑기 (설계도 뽑기 등).
public static class ItemGotcha
{
    // 뽑기 한 번의 후보 목록과 가격.
    public class RouletteInfo
    {
        public List <UnitInfo>	units = new List <UnitInfo>();
        public int				price;
    }
    
    // 후보 아이템과 뽑힐 확률(가중치).
    public class UnitInfo
    {
        public int	chance;
        public int	itemType;
    }
}
}
