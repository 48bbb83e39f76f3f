// Stand-in for DOTween's path plug-in types (Path, PathOptions): a path through waypoints, linear or
// Catmull-Rom, walked at an even pace over the straight lengths between its points.
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        readonly PathType m_type;
        readonly Vector3[] m_points;
        readonly float[] m_lengths;
        readonly float m_total;

        /// <summary>Starts at `start` (point 0); a first waypoint equal to it is taken as the start itself.</summary>
        internal Path(PathType type, Vector3 start, Vector3[] waypoints)
        {
            m_type = type;
            int skip = waypoints.Length > 0 && waypoints[0] == start ? 1 : 0;
            m_points = new Vector3[waypoints.Length + 1 - skip];
            m_points[0] = start;
            for (int i = skip; i < waypoints.Length; i++) m_points[i + 1 - skip] = waypoints[i];
            m_lengths = new float[m_points.Length];
            for (int i = 1; i < m_points.Length; i++)
            {
                m_lengths[i] = Vector3.Distance(m_points[i - 1], m_points[i]);
                m_total += m_lengths[i];
            }
        }

        /// <summary>The point at progress p (0..1), and the index of the last waypoint reached.</summary>
        internal Vector3 Evaluate(float p, out int waypoint)
        {
            int last = m_points.Length - 1;
            p = Mathf.Clamp01(p);
            if (last == 0 || p >= 1f || m_total <= 0f)
            {
                waypoint = p >= 1f || m_total <= 0f ? last : 0;
                return m_points[waypoint];
            }
            float d = p * m_total;
            int i = 1;
            while (i < last && d > m_lengths[i])
            {
                d -= m_lengths[i];
                i++;
            }
            waypoint = i - 1;
            float u = m_lengths[i] > 0f ? d / m_lengths[i] : 1f;
            if (m_type == PathType.Linear) return Vector3.LerpUnclamped(m_points[i - 1], m_points[i], u);
            Vector3 p0 = m_points[Mathf.Max(i - 2, 0)], p1 = m_points[i - 1], p2 = m_points[i], p3 = m_points[Mathf.Min(i + 1, last)];
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u)
                + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }
    }
}
