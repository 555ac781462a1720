using UnityEngine;
using System.Linq;

/// <summary>
/// The closed loop of a track through its nodes, and the links set along it.
/// </summary>
public class AnimationSpline
{
    Vector3[] points = new Vector3[0];
    float offset;

    public AnimationSpline(WrapMode wrapMode)
    {
    }

    public float CreateSpline(Transform[] nodes, bool closed, bool sort, bool drawLine, float distance)
    {
        points = nodes.OrderBy(node => node.name).Select(node => node.position).ToArray();

        float length = 0;
        for (int i = 0; i < points.Length; i++)
        {
            length += Vector3.Distance(points[i], points[(i + 1) % points.Length]);
        }
        return length;
    }

    public void AnimateTracks(Transform[] trackPoints, Transform[] tracks, float distance, bool reverse, int orient, float velocity, float length)
    {
        if (length <= 0)
            return;

        // The links move on by velocity each frame and keep distance apart.
        offset = Repeat(offset + velocity * Time.deltaTime, length);

        for (int i = 0; i < tracks.Length; i++)
        {
            float along = Repeat(offset + i * distance, length);
            int k = 0;
            while (along > Vector3.Distance(points[k], points[(k + 1) % points.Length]))
            {
                along -= Vector3.Distance(points[k], points[(k + 1) % points.Length]);
                k = (k + 1) % points.Length;
            }

            Vector3 direction = (points[(k + 1) % points.Length] - points[k]).normalized;
            tracks[i].position = points[k] + direction * along;
            // Turned along the loop; orient flips the link.
            tracks[i].rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + (orient < 0 ? 180 : 0));
        }
    }

    static float Repeat(float value, float length)
    {
        return ((value % length) + length) % length;
    }
}
