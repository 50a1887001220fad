using UnityEngine;

[System.Serializable]
public class GameEventSchema
{
    public int gameEventId;
    public bool completed;
}
