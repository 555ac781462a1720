/*
 * Bridge that stays asleep until something wakes its rigidbody. It is then spun around z by a
 * constant torque until its angle enters 160–200 degrees, where the angle is set to 201 and its
 * velocities are zeroed.
 */
using UnityEngine;

public class HingeBridge : MonoBehaviour
{
    Vector3 startPos;
	
    void Start () 
    {
        rigidbody.Sleep();
	}

    void Update()
    {
        if (!rigidbody.IsSleeping())
        {
            Vector3 angle = transform.eulerAngles;
            if (200f >= angle.z && angle.z >= 160f)
            {
                angle.z = 201f;
                transform.eulerAngles = angle;
                rigidbody.angularVelocity = Vector3.zero;
                rigidbody.velocity = Vector3.zero;
            }
            else
            {
                rigidbody.AddRelativeTorque(new Vector3(0, 0, 3), ForceMode.Acceleration);
            }
        }
    }
}
