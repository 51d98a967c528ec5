/*
 * Evaluates a quadratic Bezier curve from a start point, an end point and a middle control point.
 * It can also derive a control point raised off the straight start–end line by a height vector.
 */
using UnityEngine;

public class Bezier {
    public Vector3 startNode;
    public Vector3 endNode;
    public Vector3 middleNode;

    /// <summary>
    /// The weight is clamped to 0..1, and each axis is (1-t)²·start + 2t(1-t)·middle + t²·end. For
    /// t = 0.5 that gives 0.25·start + 0.5·middle + 0.25·end, so t = 0 returns startNode and t = 1
    /// returns endNode.
    /// </summary>
    public Vector3 PointOnBezier(float bezierWeight) {
        bezierWeight = Mathf.Clamp01(bezierWeight);
        Vector3 vector = Vector3.zero;
        vector.x = startNode.x * (1f - bezierWeight) * (1f - bezierWeight) + endNode.x * bezierWeight *
                   bezierWeight + middleNode.x * 2f * bezierWeight * (1f - bezierWeight);
        vector.y = startNode.y * (1f - bezierWeight) * (1f - bezierWeight) + endNode.y * bezierWeight *
                   bezierWeight + middleNode.y * 2f * bezierWeight * (1f - bezierWeight);
        vector.z = startNode.z * (1f - bezierWeight) * (1f - bezierWeight) + endNode.z * bezierWeight *
                   bezierWeight + middleNode.z * 2f * bezierWeight * (1f - bezierWeight);
        return vector;
    }

    /// <summary>
    /// First finds the point at percent along the straight start–end segment; for example, 0.25
    /// gives 0.75·start + 0.25·end. It then offsets that point along height, scaled by |height|²
    /// divided by the distance from (that point minus height) to endNode.
    /// </summary>
    public Vector3 CouculateMiddle(Vector3 height, float percent) {
       percent = Mathf.Clamp01(percent);
       float anti = 1 - percent;
       Vector3 middle = new Vector3(startNode.x * anti + endNode.x * percent, startNode.y * anti + endNode.y *
           percent, startNode.z * anti + endNode.z * percent);
       Vector3 query = new Vector3(middle.x ,middle.y,middle.z) - height;
       float goal = height.magnitude * height.magnitude / Vector3.Distance(query, endNode);
       return new Vector3(middle.x + goal * height.x, middle.y + height.y * goal, middle.z + height.z * goal);
    }
}
