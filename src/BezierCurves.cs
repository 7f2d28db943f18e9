/*
 * Evaluates quadratic and cubic Bezier curves and their derivatives in Bernstein form, and draws
 * them as editor gizmos. Each GizmoDraw samples its own Interp to draw the curve as straight
 * segments (vel sets how many, 20 here), then draws the control legs in red and, in blue, the
 * tangent from Velocity at parameter t.
 */
using UnityEngine;

public static class QuadBez {
    public static Vector3 Interp(Vector3 st, Vector3 en, Vector3 ctrl, float t)
    {
        float oneMinusT = 1 - t;
        // The weights (1-t)², 2(1-t)t and t² sum to 1, so t=0 gives st and t=1 gives en; e.g. st
        // (0,0,0), ctrl (1,1,0), en (2,0,0) at t=0.5 give (1,0.5,0).
        return oneMinusT * oneMinusT * st + 2 * oneMinusT * t * ctrl + t * t * en;
    }
    public static Vector3 Velocity(Vector3 st, Vector3 en, Vector3 ctrl, float t)
    {
        // Derivative of Interp with respect to t, expanded as a line in t; the same example at
        // t=0.5 gives (2,0,0).
        return (2 * st - 4 * ctrl + 2 * en) * t + 2 * ctrl - 2 * st;
    }
    public static void GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl, float t) {
        int vel = 20;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(st, ctrl);
        Gizmos.DrawLine(ctrl, en);
        Gizmos.color = Color.white;
        Vector3 currentPos = st;
        for (int z = 1; z <= vel; z++)
        {
            float perc = z / (float)vel;
            Vector3 nextPos = QuadBez.Interp(st, en, ctrl, perc);
            Gizmos.DrawLine(nextPos, currentPos);
            currentPos = nextPos;
            
        }
        Gizmos.color = Color.blue;
        Vector3 velocityPos = QuadBez.Interp(st, en, ctrl, t);
        Gizmos.DrawLine(velocityPos, velocityPos + Velocity(st, en, ctrl, t));
    }
}

public static class CubicBez {
    public static Vector3 Interp(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t)
    {
        float oneMinusT = 1 - t;
        return oneMinusT * oneMinusT * oneMinusT * st + 3 * oneMinusT * oneMinusT * t * ctrl1 + 3 * oneMinusT * t * t * ctrl2 + t * t * t * en;
    }
    public static Vector3 Velocity(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t)
    {
        // Derivative of the cubic Interp collected by powers of t; at t=0 it reduces to
        // 3(ctrl1-st) and at t=1 to 3(en-ctrl2).
        return (-3 * st + 9 * ctrl1 - 9 * ctrl2 + 3 * en) * t * t + (6 * st - 12 * ctrl1 + 6 * ctrl2) * t - 3 * st + 3 * ctrl1;
    }
    public static void GizmoDraw(Vector3 st, Vector3 en, Vector3 ctrl1, Vector3 ctrl2, float t) {
        int vel = 20;
        Gizmos.color = Color.red;
        Gizmos.DrawLine(st, ctrl1);
        Gizmos.DrawLine(ctrl2, en);
        Gizmos.color = Color.white;
        Vector3 currentPos = st;
        for (int z = 1; z <= vel; z++)
        {
            float perc = z / (float)vel;
            Vector3 nextPos = CubicBez.Interp(st, en, ctrl1, ctrl2, perc);
            Gizmos.DrawLine(nextPos, currentPos);
            currentPos = nextPos;
        }
        Gizmos.color = Color.blue;
        Vector3 velocityPos = CubicBez.Interp(st, en, ctrl1, ctrl2, t);
        Gizmos.DrawLine(velocityPos, velocityPos + Velocity(st, en, ctrl1, ctrl2, t));
    }
}
