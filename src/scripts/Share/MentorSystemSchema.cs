/*
 * Serializable record holding a mentee's name.
 */
using UnityEngine;

[System.Serializable]
public class MenteeSchema
{
    public string name;
}
