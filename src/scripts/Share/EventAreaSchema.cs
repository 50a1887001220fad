/*
 * Serializable per-area event progress: battle count, event id and last event date.
 */
using UnityEngine;

[System.Serializable]
public class EventAreaSchema
{
    public int areaId;
    public int battleCount;
    public string eventId;
    public long lastEventDate;
}
