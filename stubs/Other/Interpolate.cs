// Stand-in for the Interpolate easing script (Unify Community wiki): ease functions and an ease enumerator over Vector3 advanced by the frame time.
using System.Collections;
using UnityEngine;

public static class Interpolate
{
    // KillStreakEffect's ease fields are set in its prefab; without it they hold the first value.
    public enum EaseType { Linear }

    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        return Linear;
    }

    static float Linear(float start, float distance, float elapsedTime, float duration)
    {
        return start + distance * Mathf.Clamp01(elapsedTime / duration);
    }

    // Yields the eased value once a frame, from start at the first step to end after duration seconds.
    public static IEnumerator NewEase(Function ease, Vector3 start, Vector3 end, float duration)
    {
        Vector3 distance = end - start;
        for (float elapsed = 0f; elapsed < duration; elapsed += Time.deltaTime)
            yield return new Vector3(ease(start.x, distance.x, elapsed, duration), ease(start.y, distance.y, elapsed, duration), ease(start.z, distance.z, elapsed, duration));
        yield return end;
    }
}
