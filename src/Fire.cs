/*
 * Pulses x and y scale together between 0.8 and 1.2 along a sine wave, at a random speed from 0.5
 * to 0.8 for each instance.
 */
using UnityEngine;

public class Fire : MonoBehaviour 
{
    float randSpeed;


    void Start()
    {
        randSpeed = Random.Range(0.5f, 0.8f);
    }

	void Update () 
    {
        Vector3 scale = transform.localScale;

        scale.x = 1 + Mathf.Sin(Time.time * randSpeed) * 0.2f;
        scale.y = 1 + Mathf.Sin(Time.time * randSpeed) * 0.2f;

        transform.localScale = scale;
	}
}
