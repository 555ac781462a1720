/*
 * Gathers the colliders under ColliderObjects and, once the first frame ends, stops each collider
 * in WheelsCollider from hitting the other wheels or those colliders. Each frame it scales the
 * drive velocity by the hull's pitch in the direction of travel, looks up MotorForce on
 * MotorForceCurve when _Velocity changes, and moves the rigidbody's centre of mass when Center
 * moves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Tracked Machines/Tank Controller")]
public class TankController : MonoBehaviour
{

    public Military military;
    float curentVelocity;

    [System.NonSerialized]
    public float MotorForce;
    public AnimationCurve MotorForceCurve;

    [System.NonSerialized]
    public float Vertical;
    [System.NonSerialized]
    public float Horizontal;
    [System.NonSerialized]
    public float WheelBreak;

    public GameObject[] ColliderObjects;
    [System.NonSerialized]
    public Collider[] Colliders;

    public Rigidbody Body;
    public Transform Center;

    public bool canRotateOnTheSpot;

    public float _Velocity = 200;
    [System.NonSerialized]
    public float Velocity = 100;

    [System.NonSerialized]
    public List<Collider> WheelsCollider = new List<Collider>(0);
    private Vector3 _Center = Vector3.zero;

    [SerializeField] private float maximumLiftAngle = 45;

    void OnEnable()
    {
        SetColliders();
        StartCoroutine(IgnoreCollision());     
    }

    void SetColliders()
    {
        var CollidersArray = new List<Collider>();

        foreach (var ColliderObject in ColliderObjects)
        {
            CollidersArray.AddRange(ColliderObject.GetComponentsInChildren<Collider>());
        }

        Colliders = CollidersArray.ToArray();
    }


    IEnumerator IgnoreCollision()
    {
        yield return new WaitForEndOfFrame();

        WheelsCollider.TrimExcess();

        for (int i = 0; i < WheelsCollider.Count; i++)
        {
            for (int j = i + 1; j < WheelsCollider.Count; j++)
            {
                // Skips a collider listed twice, so no pair is a collider with itself.
                if (WheelsCollider[i] != WheelsCollider[j])
                {
                    Physics.IgnoreCollision(WheelsCollider[i], WheelsCollider[j]);
                }
            }

            for (int j = 0; j < Colliders.Length; j++)
            {
                Physics.IgnoreCollision(WheelsCollider[i], Colliders[j]);
            }
        }

        yield return new WaitForEndOfFrame();
    }

    void Update()
    {
        maximumLiftAngle = Mathf.Clamp(maximumLiftAngle, 1, 60);
        float curentSpeedDirection = (Vertical >= 0) ? 1 : -1;

        float angleVelocity = Mathf.Rad2Deg * Vector3.Dot(Body.transform.forward, Vector3.up) * curentSpeedDirection;
        // Pitching 30 degrees up gives a dot of 0.5, which times 57.3 is about 28.6. With a 45
        // limit the factor is 0.36 + 0.3, so Velocity is about 0.66 of _Velocity; on level ground
        // it is 1.3.
        float factor = Mathf.Clamp01((maximumLiftAngle - angleVelocity) / (maximumLiftAngle)) + 0.3f;
        Velocity = factor*_Velocity;


        // curentVelocity holds the last seen _Velocity, so a clamp that changes _Velocity triggers
        // one more evaluation on the next frame.
        if (curentVelocity != _Velocity)
        {
            curentVelocity = _Velocity;           
            _Velocity = Mathf.Clamp(_Velocity, 60, 360);
            MotorForce = MotorForceCurve.Evaluate(Velocity);
           
        }

        // If Center is at local zero from the start, _Center already matches and the centre of
        // mass is left untouched.
        if (_Center != Center.localPosition)
        {
            _Center = Center.localPosition;
            Body.centerOfMass = VectorOperator.localPosition(Body.transform, Center.position);
        }

       
    }
}
