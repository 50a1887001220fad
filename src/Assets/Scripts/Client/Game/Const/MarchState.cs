namespace Core
{
    ///<summary>
    ///미션(출병)상태.
    ///</summary>
    public enum MarchState
    {
        /// <summary>
        /// None is 0, so a default value is neither marching nor waiting.
        /// </summary>
        None = 0,               //없음
        Marching = 1,           //행군중
        Waiting = 2,            //행군 대기중
    }
}
