/*
 * Names the two amount units as integer codes 1 and 2.
 */
using UnityEngine;

namespace Core {
    public static class AmountType {
        public const int POINT = 1;
        public const int PERCENT = 2;
    }
}//end of namespace
