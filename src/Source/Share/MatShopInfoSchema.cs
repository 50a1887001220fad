/*
 * Serializable record pairing an item type with how many were bought.
 */
using System;

[System.Serializable]
public class MatShopInfoSchema
{
    public int itemType;
    public int itemBought;
}
