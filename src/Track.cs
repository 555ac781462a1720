/*
 * Tags an object with a wheel number, -1 by default.
 */
using UnityEngine;

public class Track : MonoBehaviour
{
    public int WheelNumber = -1;
}
