using UnityEngine;

public class RigidBodyLock : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Rigidbody[] rigidbodys = GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rb in rigidbodys)
		{
			// Every child body stays at its Z position and may turn only about Z.
			rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
