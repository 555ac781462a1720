using UnityEngine;

[AddComponentMenu("Tracked Machines/Wheel Joint")]
[RequireComponent(typeof(HingeJoint))]
public class WheelJoint : MonoBehaviour
{
    public TankController Controller;

    [System.NonSerialized]
    public float Radius = 0.5f;

    void Awake()
    {
        Radius = GetComponent<SphereCollider>().radius;
    }

    void OnEnable()
    {
        // The controller skips entries listed twice, so each enable may hand it on again.
        Controller.WheelsCollider.Add(GetComponent<Collider>());
    }

    void Update()
    {
        // Drives the hinge motor from the controller's throttle, speed and force.
        hingeJoint.useMotor = true;
        hingeJoint.motor = new JointMotor()
        {
            targetVelocity = Controller.Vertical * Controller.Velocity,
            force = Controller.MotorForce
        };
    }
}
