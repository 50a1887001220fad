/*
 * Animates a camera's normalized viewport rect toward a target over time, then removes itself.
 * Animate raises the camera's depth and starts the motion. Update steps each rect field toward the
 * target and undoes the depth change on arrival.
 */
using UnityEngine;

public class NormRectLerp : MonoBehaviour
{
    public Rect target;
    public float animTime;
    bool go = false;

    public void Animate()
    {
        camera.depth++; //Render over any other cameras
        go = true;
    }

    void Update()
    {
        if (go)
        {
            // The step size is deltaTime / animTime per frame, so a change of 1 takes animTime
            // seconds. For example, width 1 to 0.5 with animTime 0.5 takes 0.25 s.
            camera.rect = MoveTowards(camera.rect, target, UnityEngine.Time.deltaTime / animTime);

            // Mathf.MoveTowards lands exactly on the target, so exact equality eventually holds.
            if (camera.rect == target)
            {
                camera.depth--;
                Destroy(this);
            }
        }
    }

    Rect MoveTowards(Rect source, Rect dest, float maxDelta)
    {
        float x = Mathf.MoveTowards(source.x, dest.x, maxDelta);
        float y = Mathf.MoveTowards(source.y, dest.y, maxDelta);
        float w = Mathf.MoveTowards(source.width, dest.width, maxDelta);
        float h = Mathf.MoveTowards(source.height, dest.height,maxDelta);

        Rect returnvalue = new Rect(x, y, w, h);
        return returnvalue;
    }
}
