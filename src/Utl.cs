using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: the player check, Bezier/segment crossings and throw prediction
/// </summary>
public static class Utl {
    /// <summary>
    /// Layer of the player's objects
    /// </summary>
    public const int PLAYER_LAYER = 10;

    public static bool IsPlayer(GameObject obj) {
        return obj.layer == PLAYER_LAYER;
    }

    /// <summary>
    /// Curve parameters t in [0,1] where the cubic Bezier a,b,c,d crosses the segment p1-p2
    /// </summary>
    public static List<float> BezierLineIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, Vector2 p1, Vector2 p2) {
        // The line is n.(P - p1) = 0; the curve in power form is A t^3 + B t^2 + C t + a.
        double nx = p1.y - p2.y, ny = p2.x - p1.x;
        double ca = nx * (-a.x + 3 * b.x - 3 * c.x + d.x) + ny * (-a.y + 3 * b.y - 3 * c.y + d.y);
        double cb = nx * (3 * a.x - 6 * b.x + 3 * c.x) + ny * (3 * a.y - 6 * b.y + 3 * c.y);
        double cc = nx * (3 * b.x - 3 * a.x) + ny * (3 * b.y - 3 * a.y);
        double cd = nx * (a.x - p1.x) + ny * (a.y - p1.y);

        List<float> result = new List<float>();
        double len2 = nx * nx + ny * ny;
        const double EPS = 1e-6;
        foreach (double root in SolveCubic(ca, cb, cc, cd)) {
            if (root < -EPS || root > 1 + EPS) {
                continue;
            }
            double t = Math.Min(1, Math.Max(0, root)), u = 1 - t;
            double px = u * u * u * a.x + 3 * u * u * t * b.x + 3 * u * t * t * c.x + t * t * t * d.x;
            double py = u * u * u * a.y + 3 * u * u * t * b.y + 3 * u * t * t * c.y + t * t * t * d.y;
            // Position along the segment: 0 at p1, 1 at p2.
            double s = ((px - p1.x) * ny - (py - p1.y) * nx) / len2;
            if (s < -EPS || s > 1 + EPS || result.Contains((float)t)) {
                continue;
            }
            result.Add((float)t);
        }
        result.Sort();
        return result;
    }

    /// <summary>
    /// Real roots of a t^3 + b t^2 + c t + d = 0, falling back to the quadratic or linear form
    /// when the leading terms vanish; none when every coefficient is zero
    /// </summary>
    static List<double> SolveCubic(double a, double b, double c, double d) {
        List<double> roots = new List<double>();
        double scale = Math.Max(Math.Max(Math.Abs(a), Math.Abs(b)), Math.Max(Math.Abs(c), Math.Abs(d)));
        if (scale == 0) {
            return roots;
        }
        a /= scale; b /= scale; c /= scale; d /= scale;
        const double TINY = 1e-9;
        if (Math.Abs(a) < TINY) {
            if (Math.Abs(b) < TINY) {
                if (Math.Abs(c) >= TINY) {
                    roots.Add(-d / c);
                }
                return roots;
            }
            double disc2 = c * c - 4 * b * d;
            if (disc2 >= 0) {
                double sq = Math.Sqrt(disc2);
                roots.Add((-c + sq) / (2 * b));
                roots.Add((-c - sq) / (2 * b));
            }
            return roots;
        }
        // Depressed cubic x^3 + p x + q = 0 with t = x - b / 3a.
        double shift = -b / (3 * a);
        double p = (3 * a * c - b * b) / (3 * a * a);
        double q = (2 * b * b * b - 9 * a * b * c + 27 * a * a * d) / (27 * a * a * a);
        double disc = q * q / 4 + p * p * p / 27;
        if (disc > 0) {
            double sq = Math.Sqrt(disc);
            roots.Add(Math.Cbrt(-q / 2 + sq) + Math.Cbrt(-q / 2 - sq) + shift);
        } else if (p == 0) {
            roots.Add(shift);
        } else {
            double r = 2 * Math.Sqrt(-p / 3);
            double phi = Math.Acos(Math.Max(-1, Math.Min(1, 3 * q / (p * r))));
            for (int k = 0; k < 3; k++) {
                roots.Add(r * Math.Cos((phi - 2 * Math.PI * k) / 3) + shift);
            }
        }
        return roots;
    }

    /// <summary>
    /// Steps along the ballistic path and returns the first time a circle of the given radius
    /// there overlaps the layer mask, else maxTime
    /// </summary>
    public static float DetermineCollisionTime(Vector2 pos, Vector2 vel, float gravityY, float maxTime, float step, float radius, int layerMask) {
        // A small margin keeps the last step when maxTime is a multiple of step.
        int steps = (int)Math.Floor(maxTime / step + 1e-4);
        for (int i = 1; i <= steps; i++) {
            float t = i * step;
            Vector2 p = pos + vel * t + new Vector2(0, 0.5f * gravityY * t * t);
            if (Physics2D.OverlapCircle(p, radius, layerMask) != null) {
                return t;
            }
        }
        return maxTime;
    }
}
