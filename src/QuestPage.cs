/*
 * Holds one mercenary's starting setup, filled only by the static factory from a LitJson object;
 * because the setters are private, values cannot be changed from outside the class after parsing.
 */
using UnityEngine;
using System;
using Core;

[Serializable]
public class FirstGameMercInfo
{
    public int ID { get; private set; }	
    public int RaceType { get; private set; }	
    public int RaceGrade { get; private set; }
    public int Level { get; private set; }
    public int PosX { get; private set; }	
    public int PosY { get; private set; }	
    public bool IsWakeUp { get; private set; }	
    public bool IsLeader { get; private set; }

    /// <summary>
    /// Missing keys fall back to 0 through OptInt, and a flag is true only when its value is
    /// exactly 1, so 2 or -1 read as false.
    /// </summary>
    public static FirstGameMercInfo Create(LitJson.JsonData json)
    {
        FirstGameMercInfo info = new FirstGameMercInfo()
        {
            ID = json.OptInt("ID", 0),
            RaceType = json.OptInt("RaceType", 0),
            RaceGrade = json.OptInt("RaceGrade", 0),
            Level = json.OptInt("Level", 0),
            PosX = json.OptInt("PosX", 0),
            PosY = json.OptInt("Posy", 0),
            IsWakeUp = json.OptInt("IsWakeUp", 0) == 1 ? true : false,
            IsLeader = json.OptInt("IsLeader", 0) == 1 ? true : false,
        };
        return info;
    }
}
