/*
 * Numbers guild marks 1 through 25 implicitly, counting up from Mark_Start = 1.
 */
namespace Core {
    public enum GuildDefaultMarkType
    {
        Mark_Start = 1,
   
        Mark_1 = Mark_Start,

        Mark_2,

        Mark_3,

        Mark_4,

        Mark_5,

        Mark_6,

        Mark_7,

        Mark_8,

        Mark_9,

        Mark_10,

        Mark_11,

        Mark_12,

        Mark_13,

        Mark_14,

        Mark_15,

        Mark_16,

        Mark_17,

        Mark_18,

        Mark_19,

        Mark_20,

        Mark_21,

        Mark_22,

        Mark_23,

        Mark_24,

        Mark_25,

        /// <summary>
        /// Mark_End aliases Mark_25, so a loop from Mark_Start to Mark_End inclusive visits all 25
        /// marks.
        /// </summary>
        Mark_End = Mark_25,
    }   
}
