namespace Core
{
    // 능력치 옵션 값 종류 (amountType)
    public enum AbilityOpType
    {
        Relative = (int)Constant.AbilityValType.Point,
    }
}
