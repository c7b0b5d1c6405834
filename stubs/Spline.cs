// Stand-in for the SuperSplines Spline component: the path runs through the child transforms in child order
// (world positions) along straight segments. Parameters t are 0..1 by arc length.
using UnityEngine;

public class Spline : MonoBehaviour
{
    public float Length
    {
        get
        {
            float len = 0;
            for (int i = 1; i < transform.childCount; i++)
                len += (node(i) - node(i - 1)).magnitude;
            return len;
        }
    }

    public Vector3 GetPositionOnSpline(float param)
    {
        int n = transform.childCount;
        float rest = Mathf.Clamp01(param) * Length;
        for (int i = 1; i < n; i++)
        {
            Vector3 a = node(i - 1), b = node(i);
            float seg = (b - a).magnitude;
            if (rest <= seg && seg > 0)
                return Vector3.Lerp(a, b, rest / seg);
            rest -= seg;
        }
        return node(n - 1);
    }

    /// The t of the point of the path nearest to p, measured in the x-y plane.
    public float GetClosestPoint(Vector3 point)
    {
        float total = Length, along = 0, best = 0, bestDist = float.MaxValue;
        for (int i = 1; i < transform.childCount; i++)
        {
            Vector3 a = node(i - 1), b = node(i);
            float dx = b.x - a.x, dy = b.y - a.y, seg2 = dx * dx + dy * dy;
            float k = seg2 > 0 ? Mathf.Clamp01(((point.x - a.x) * dx + (point.y - a.y) * dy) / seg2) : 0;
            float ex = a.x + dx * k - point.x, ey = a.y + dy * k - point.y, dist = ex * ex + ey * ey;
            float seg = (b - a).magnitude;
            if (dist < bestDist)
            {
                bestDist = dist;
                best = along + k * seg;
            }
            along += seg;
        }
        return total > 0 ? best / total : 0;
    }

    private Vector3 node(int i) => transform.GetChild(i).position;
}
