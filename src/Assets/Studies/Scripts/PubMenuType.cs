/*
 * Pub menu tabs: Recruit is zero and Sell is one.
 */
using UnityEngine;

public enum PubMenuType
{
    Recruit,
    Sell,
}
