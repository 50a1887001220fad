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
        G7
    }


}// end of namespace Core
