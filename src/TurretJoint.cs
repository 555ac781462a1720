/*
 * Steers the turret and the gun through the spring target angles of their hinge joints. Every
 * frame the turret target first turns against the hull's yaw. When the controller is the gunner,
 * its Horizontal and Vertical inputs then turn the turret further and raise or lower the gun. A
 * joint's spring is rewritten only when its target differs from the one already set.
 */
using UnityEngine;

[AddComponentMenu("Tracked Machines/Turret Joint")]
public class TurretJoint : MonoBehaviour
{
    public TankController Controller;
    private TankController _Controller;

    public Parameters TurretParameters;

    public Rigidbody TurretRigidbody;
    public Rigidbody GunRigidbody;

    float horizontal;
    float vertical;

    [System.NonSerialized]
    public float turretPosition;
    [System.NonSerialized]
    public float gunPosition;

    [System.Serializable]
    public class Parameters
    {
        public float TurretVelocity = 100;
        public float TurretSpringForce = 25;
        public float TurretDamper = 0.8f;

        public float GunVelocity = 200;
        public float GunSpringForce = 10;
        public float GunDamper = 0.9f;

        public float GunSpringMin = -10;
        public float GunSpringMax = 60;
    }
    void Awake()
    {
        _Controller = Controller;
    }

    void OnEnable()
    {
        SetTurretParameters();
        SetGunParameters();
    }


    void Update()
    {
        // Hull yaw of 0.5 rad/s is 28.6 degrees per second. Divided by TurretVelocity 100 it
        // becomes an input of -0.286, which getTurretPosition multiplies back to -28.6 degrees per
        // second, cancelling the yaw.
        turretPosition = getTurretPosition(-Mathf.Rad2Deg * Controller.Body.angularVelocity.y / TurretParameters.TurretVelocity);
        if (_Controller.military == Military.gunner)
        {
            horizontal = _Controller.Horizontal;
            vertical = _Controller.Vertical;

            // Input from the gunner adds to the turret target already moved for stabilization this
            // frame.
            turretPosition = getTurretPosition(horizontal);
            gunPosition = getGunPosition(vertical);
        }

        if (TurretRigidbody.hingeJoint.spring.targetPosition != turretPosition)
            setTurretPosition(turretPosition);

        if (GunRigidbody.hingeJoint.spring.targetPosition != gunPosition)
            setGunPosition(gunPosition);
        

    }


    void SetTurretParameters()
    {
        TurretRigidbody.hingeJoint.useSpring = true;
        // JointSpring is a struct, so a whole new value is assigned; changing a field on the
        // returned copy would not reach the joint.
        TurretRigidbody.hingeJoint.spring = new JointSpring()
        {
            spring = TurretParameters.TurretSpringForce,
            targetPosition = turretPosition,
            damper = TurretParameters.TurretDamper
        };
    }

    void SetGunParameters()
    {
        GunRigidbody.hingeJoint.useSpring = true;
        GunRigidbody.hingeJoint.spring = new JointSpring()
        {
            spring = TurretParameters.GunSpringForce,
            targetPosition = gunPosition,
            damper = TurretParameters.GunDamper
        };

        // The limits use the same bounds that getGunPosition clamps the target to.
        GunRigidbody.hingeJoint.useLimits = true;
        GunRigidbody.hingeJoint.limits = new JointLimits()
        {
            max = TurretParameters.GunSpringMax,
            min = TurretParameters.GunSpringMin
        };
    }

    public float getTurretPosition(float inputRotation)
    {
        turretPosition += inputRotation * TurretParameters.TurretVelocity * Time.deltaTime;
        // Past 360 degrees either way, the target snaps back to 0 rather than to the remainder.
        if (Mathf.Abs(turretPosition) > 360f)
            turretPosition = 0f;
        return turretPosition;
    }

    public float getGunPosition(float inputRotation)
    {
        gunPosition += inputRotation * TurretParameters.GunVelocity * Time.deltaTime;

        if (gunPosition > TurretParameters.GunSpringMax)
            gunPosition = TurretParameters.GunSpringMax;
        else if (gunPosition < TurretParameters.GunSpringMin)
            gunPosition = TurretParameters.GunSpringMin;

        return gunPosition;
    }

    public void setTurretPosition(float inputValue)
    {
        turretPosition = inputValue;
        SetTurretParameters();
    }

    public void setGunPosition(float inputValue)
    {
        gunPosition = inputValue;
        SetGunParameters();
    }


}
