/*
 * Costume slots numbered from zero; Max equals the slot count, five.
 */
using UnityEngine;

public enum CostumeType
{
    Costume01 = 0,
    Costume02,
    Costume03,
    Costume04,
    Costume05,
    Max
}
