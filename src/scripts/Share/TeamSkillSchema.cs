/*
 * Serializable team skill whose type and level sit in ObscuredInt fields behind int properties.
 * Both start at 0.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class TeamSkillSchema
{
    private ObscuredInt _skillType;
    private ObscuredInt _level;

    public TeamSkillSchema()
    {
        skillType = 0;
        level = 0;
    }

    public int skillType
    {
        get { return _skillType; }
        set { _skillType = value; }
    }

    public int level
    {
        get { return _level; }
        set { _level = value; }
    }
}
