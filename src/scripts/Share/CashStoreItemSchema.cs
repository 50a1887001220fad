/// <summary>
/// Serializable cash-store product: its ids, amount with percent bonus, duration and rate, monster
/// grade range, roulette type and a price in each currency.
/// </summary>
[System.Serializable]
public class CashStoreItemSchema
{
    public string productId;
    public string productType;
    public int amount;

    public int bonus; // % 단위

    public int duration;

    public int rate; // % 단위
    public int type;
    public int monsterGradeMin;
    public int monsterGradeMax;
    public int rouletteType;

    public int priceGold;
    public int priceCrystal;
    public int priceHonorPoint;
    public int priceGuildCoin;
    public float priceCash;
    public int eRatio;
    public int isDouble;
}
