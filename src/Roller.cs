/*
 * Spins a roller about its local x at the speed the track moves. After the first frame ends, it
 * takes its radius as the distance to upperTrackPoint and scales the motor's angular velocity by
 * the motor wheel radius over that radius.
 */
using UnityEngine;
using System.Collections;

public class Roller : MonoBehaviour
{

    public WheelJoint MotorWheel;
    [SerializeField] private Transform upperTrackPoint;

    private Transform _transform;
    private Transform _parent;

    public TracksController tracksController;
    private TracksController _tracksController;

    [System.NonSerialized]
    public float Radius = 0.3f;
    private float factor = 1;

    void Awake()
    {
        _transform = transform;
        _parent = transform.parent;
        _tracksController = tracksController;
    }

    void OnEnable()
    {
        StartCoroutine(SetRadius());     
    }

    System.Collections.IEnumerator SetRadius()
    {
        yield return new WaitForEndOfFrame();

        Radius = Vector3.Distance(transform.position, upperTrackPoint.position);
        // A motor wheel of radius 0.5 and a roller of 0.25 give factor 2; factor stays 1 until
        // this runs.
        factor = MotorWheel.Radius / Radius;
    }
    // Update is called once per frame
    void Update()
    {
        _transform.Rotate(Vector3.right, Mathf.Rad2Deg * Vector3.Dot(factor * _tracksController.MotorAngularVelocity, _parent.right) * Time.deltaTime);
    }
}
