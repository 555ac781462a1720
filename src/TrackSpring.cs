/*
 * Lifts this object above its start local position by an amount that follows Body's angular speed
 * and pulses with time.
 */
using UnityEngine;

public class TrackSpring : MonoBehaviour
{   
    public Rigidbody Body;
    private Rigidbody _Body;

    private Transform _transform;
    private float positionY;

    public float amplitude = 0.1f;
    public float magnitude = 10f;
    public float cycle;

    private Vector3 startLocalPosition = Vector3.zero;

    private float time;
    
    void Awake()
    {
        _Body = Body;
        _transform = transform;
    }

    void Start()
    {
        startLocalPosition = transform.localPosition;
    }
    
    void Update()
    {
        time += Time.deltaTime;

        if (time > 360)
        {
            time = 0;
        }
        
        float angleVelocity =  _Body.angularVelocity.magnitude;
        // Under a tenth of amplitude the lift is zero. With amplitude 0.1, a speed of 0.05 lifts
        // up to 0.05, and any speed above 0.1 is capped at 0.1.
        float maximus = (angleVelocity > 0.1f*amplitude) ? amplitude : 0f;

        positionY = Mathf.Clamp(angleVelocity, 0f, maximus) * Mathf.Abs(Mathf.Sin((cycle + magnitude*time) / Mathf.PI));
        _transform.localPosition = startLocalPosition + positionY * Vector3.up;
    }
}
