/*
 * At the end of its first frame, this object is detached from its parent.
 */
using UnityEngine;
using System.Collections;

public class BreakParent : MonoBehaviour 
{
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        transform.parent = null;
    }
}
