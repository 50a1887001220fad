/*
 * Static math helpers for gameplay: angle clamping, rotation about the Y axis, quadratic Bezier
 * points, easing curves, and circle tests that use only the XZ plane and ignore height.
 */
using System;
using UnityEngine;

public class MathHelper {

    /// <summary>
    /// Shifts the angle by at most one turn before clamping, so -370 becomes -10 and is then
    /// clamped to min..max.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {

        if ( angle < -360 ) angle += 360;
        if ( angle > 360 ) angle -= 360;
        return Mathf.Clamp( angle, min, max );
    }

    /// <summary>
    /// Rotates in the XZ plane about the Y axis and keeps y. At angle 90, sin is 1 and cos is 0, so
    /// (1,0,0) becomes (0,0,-1).
    /// </summary>
    public static Vector3 RotateVector(Vector3 v, float angle) {

        Vector3 rv = new Vector3();
        var sin = Mathf.Sin( Mathf.Deg2Rad * angle );
        var cos = Mathf.Cos( Mathf.Deg2Rad * angle );
        var x = v.x;
        var z = v.z;
        rv.x = cos * x + sin * z;
        rv.z = cos * z - sin * x;
        rv.y = v.y;

        return rv;
    }

    /// <summary>
    /// Quadratic Bezier: ratio 0 gives start, 1 gives end, and 0.5 gives 0.25*start + 0.5*control +
    /// 0.25*end.
    /// </summary>
    public static Vector3 Spline(Vector3 start, Vector3 end, Vector3 control, float ratio) {

        float t = ratio; // for convenience
        float tt = t * t;
        float rt = 1- t;
        float rtrt = rt * rt;
        Vector3 bezier = new Vector3();
        bezier.x = start.x * rtrt + 2 * control.x * rt * t + end.x * tt;
        bezier.y = start.y * rtrt + 2 * control.y * rt * t + end.y * tt;
        bezier.z = start.z * rtrt + 2 * control.z * rt * t + end.z * tt;

        return bezier;
    }

    /// <summary>
    /// Maps 0 to 0 and 1 to 1 along a quarter sine wave.
    /// </summary>
    public static float EaseOut(float val) { return Mathf.Sin(Mathf.PI * 0.5f * val); }
    /// <summary>
    /// Four parabola segments, each scaled by 121/16 (7.5625). At the first boundary
    /// 7.5625*0.363636^2 is about 1, and at val 1 the result is 7.5625*0.04545^2 + 63/64, also
    /// about 1.
    /// </summary>
    public static float BounceLogic(float val) {
        
        if( val < 0.363636f ) {

            val =  (121f / 16) * val * val;

        } else if( val < 0.727272f ) {
            
            float num = val - 0.545454f;
            val = num;
            val = (121f / 16) * num * val + (3f / 4);

        } else if( val < 0.90909f ) {

            float num = val - 0.818181f;
            val = num;
            val = (121f / 16) * num * val + (15f / 16);

        } else {

            float num = val - 0.9545454f;
            val = num;
            val = (121f / 16) * num * val + (63f / 64);

        }
        return val;
    }

    /// <summary>
    /// Uses a strict less-than, so a point exactly on the edge counts as outside.
    /// </summary>
    public static bool IsInsideCircle( Vector3 circlePos, float circleRad, Vector3 checkPoint ) {
        if (Math.Sqrt(Math.Pow(circlePos.x - checkPoint.x, 2) + Math.Pow(circlePos.z - checkPoint.z, 2)) < circleRad) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Projects the centre onto the segment and clamps t to 0..1 so the nearest point stays between
    /// the ends. A zero-length segment tests lineStart.
    /// </summary>
    public static bool IsIntersectingCircle(Vector3 circlePos, float circleRad, Vector3 lineStart, Vector3 lineEnd) {
        float dx = lineEnd.x - lineStart.x;
        float dz = lineEnd.z - lineStart.z;
        float lenSq = dx * dx + dz * dz;
        float t = lenSq > 0 ? ((circlePos.x - lineStart.x) * dx + (circlePos.z - lineStart.z) * dz) / lenSq : 0f;
        t = Mathf.Clamp01(t);
        Vector3 closest = new Vector3(lineStart.x + t * dx, lineStart.y, lineStart.z + t * dz);
        if (IsInsideCircle(circlePos, circleRad, closest)) {
            return true;
        }
        return false;
    }
}
