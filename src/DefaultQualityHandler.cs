/*
 * Reads and sets the engine's global quality level by passing straight through to Unity's
 * QualitySettings.
 */
using UnityEngine;

public class DefaultQualityHandler : IQualityHandler
{
    public void SetQualityLevel(int level)
    {
        QualitySettings.SetQualityLevel(level);
    }

    public int GetQualityLevel()
    {
        return QualitySettings.GetQualityLevel();
    }
}
