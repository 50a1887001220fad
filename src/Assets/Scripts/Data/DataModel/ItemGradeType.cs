namespace Core
{
    public enum ItemGradeType
    {
        None = 0,
        G1,
        G2,
        G3,
        G4,
        G5,
        G6,
        G7,

        /// <summary>
        /// Recycle equals G1 (1) and UncommonS equals G2 (2); G1..G7 are 1..7.
        /// </summary>
        Recycle = G1,       // 가장 낮은 등급
        UncommonS = G2
    }


}// end of namespace Core
