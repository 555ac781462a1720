/*
 * Returns a world point's coordinates along a transform's right, up and forward axes, ignoring its
 * scale.
 */
using UnityEngine;

public class VectorOperator {
 
    public static Vector3 localPosition(Transform Parent, Vector3 Child)
    {
        
        Vector3 globalVec = Child - Parent.position;

        return new Vector3(
            Vector3.Dot(globalVec, Parent.right),
            Vector3.Dot(globalVec, Parent.up),
            Vector3.Dot(globalVec, Parent.forward));
    }
}
