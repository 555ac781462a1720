/*
 * Each frame rebuilds an AnimationSpline through the nodes and moves count copies of trackPrefab
 * along it, at a speed taken from the motor rigidbody's spin. MotorAngularVelocity, which Roller
 * reads, is zeroed while the body is almost still, so tracks and rollers then stop even if the
 * motor turns.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class TracksController : MonoBehaviour 
{

    public Transform[] trackPoints;
    private Transform[] _trackPoints;

    public Transform[] nodes;
    private Transform[] _nodes;

    public  bool drawLine = true;

    public Rigidbody motor;
    private Rigidbody _motor;

    public WheelJoint MotorWheel;

    public float distance = 0.5f;
    private float motor_radius = 0.5f;

    public int orient = 1;

    float length;
    AnimationSpline trackSpline;

    public Transform trackPrefab;
    Transform[] tracks;
    public  int count = 70;

    [System.NonSerialized]    
    public float Velocity = 2.5f;
    [System.NonSerialized]    
    public Vector3 MotorAngularVelocity = Vector3.zero;

    public TankController Controller;
    private TankController _Controller;
    private Rigidbody _Body;

    void Awake()
    {
        // Sorting by name fixes the spline order regardless of the order set in the inspector;
        // _nodes is assigned afterwards, so it gets the sorted array.
        nodes = nodes.OrderBy(tran => tran.name).ToArray();
        _trackPoints = trackPoints;
        _nodes = nodes;
        _Controller = Controller;
        _Body = _Controller.Body;

        _motor = motor;
      
      
    }
     
    void OnEnable()
    {
        StartCoroutine(SetRadius());     
    }

    System.Collections.IEnumerator SetRadius()
    {
        yield return new WaitForEndOfFrame();

        // Until the frame ends, motor_radius keeps its default of 0.5.
        motor_radius = MotorWheel.Radius;
    }

    void Start()
    {
        trackSpline = new AnimationSpline(WrapMode.PingPong);

        tracks = new Transform[count];
        for(int i =0;i < count;i++)
        {
            tracks[i] = Instantiate(trackPrefab) as Transform;
            tracks[i].parent = transform;
        }
       
        for(int i =0;i < nodes.Length;i++)
        {
            if (nodes[i]!=null)
            {
                // Node objects keep their transforms as spline control points but lose their mesh,
                // so they stop being drawn.
                Destroy(nodes[i].GetComponent<MeshRenderer>());
                Destroy(nodes[i].GetComponent<MeshFilter>());
            }
        }
       

    }

    int TransformCompare(Transform a,Transform b)
    {
         return a.name.CompareTo(b.name);
    }

    void Update()
    {
        distance = Mathf.Clamp(distance, 0.1f, 1f);
        CreateSpline();
        AnimateTracks();
    }

    void CreateSpline()
    {
        length = trackSpline.CreateSpline(_nodes, true, true,drawLine,distance);
    }

	void AnimateTracks () 
    {
        float VelocityMin = (_Body.velocity.magnitude > 0.1) ? 1f : 0f;
        bamper = Mathf.Lerp(bamper, VelocityMin, 5 * Time.deltaTime);

        MotorAngularVelocity = VelocityMin * _motor.angularVelocity;
        // Track speed is the radius times the spin about this object's right axis, eased in at 15
        // per second. A spin of 4 rad/s with radius 0.5 aims at 2 units per second.
        Velocity = Mathf.Lerp(Velocity, motor_radius * Vector3.Dot(MotorAngularVelocity, transform.right), 15 * Time.deltaTime);
        trackSpline.AnimateTracks(_trackPoints, tracks, distance,false,orient,Velocity,length);
      
    }

    private float bamper = 1;
}
