/*
 * Sways every child of this object sideways with a sine wave and yaws it to follow the wave's
 * slope, with neighbouring children a quarter cycle apart. The sway decays exponentially while the
 * body's angular speed stays below clothSimulationBodyMinMagnitude and stops once it falls to a
 * tenth; spinning the body again restores it.
 */
using UnityEngine;

public class ClothSimulation : MonoBehaviour
{
    public Rigidbody body;
    private int childsCount;
    private Transform[] childsTransform;
    /// <summary>
    /// Rest x of each child, so each frame's offset is added to it rather than piling up.
    /// </summary>
    private float[] childsStartPositionX;

    public float clothSimulationBodyMinMagnitude = 0.1f;
    public float clothLoseEnergySpeed = 0.5f;

    public float clothAmplitude = 0.07f;
    public float clothFrequency = 10f;

    private float lose_time;
    private float lose_time_velue;


    // Use this for initialization
    void Start()
    {
        lose_time_velue = 1f;
        childsCount = transform.childCount;
        childsTransform = new Transform[childsCount];
        childsStartPositionX = new float[childsCount];
        for (int i = 0; i < childsCount; i++)
        {
            childsTransform[i] = transform.GetChild(i);
            childsStartPositionX[i] = childsTransform[i].localPosition.x;
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool body_angular = body.rigidbody.angularVelocity.magnitude < clothSimulationBodyMinMagnitude;
        if (body_angular) 
        {
            // Energy loss stops once the animation has stopped, leaving lose_time near ln 10,
            // about 2.3; with clothLoseEnergySpeed 0.5 that takes some 4.6 seconds of calm.
            if (lose_time_velue > 0.1f)
            {
                lose_time += clothLoseEnergySpeed * Time.deltaTime;
            }
        } 
        else 
        {
            // The amplitude returns gradually, because lose_time moves 10% toward zero per frame,
            // and setting lose_time_velue to 1 reopens the gate below.
            lose_time = Mathf.Lerp(lose_time, 0, 0.1f);
            lose_time_velue = 1;
        }

        // Animate Cloth
        if (lose_time_velue > 0.1f)
        {
            AnimationCloth();
        }    
    }

    void AnimationCloth()
    {
        for (int i = 0; i < childsCount; i++)
        {
            Transform child = childsTransform[i];
            lose_time_velue = Mathf.Exp(-lose_time);
            float z = child.localPosition.z;
            float y = child.localPosition.y;
            
            float x = childsStartPositionX[i] + clothAmplitude * lose_time_velue * Mathf.Sin(Mathf.PI / 2 *i + clothFrequency * Time.fixedTime);
            // Yaw is the arctangent of the scaled cosine, which is the slope of the sine used for
            // x, turned into degrees.
            float rY = Mathf.Atan(clothAmplitude * lose_time_velue * Mathf.Cos(Mathf.PI / 2 *i + clothFrequency * Time.fixedTime)) * Mathf.Rad2Deg;
            
            child.localPosition = new Vector3(x, y, z);
            child.localRotation = Quaternion.Euler(0, rY, 0);
        }
    }
}
