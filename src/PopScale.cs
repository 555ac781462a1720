using UnityEngine;

public class PopScale : MonoBehaviour {
    public float minScale = 1f;
    public float maxScale = 2f;
    public float speed = 1f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.localScale = Vector3.one * (
            (
            Mathf.Cos(Time.timeSinceLevelLoad * speed) +
            1
            ) / 2 * (maxScale - minScale) + minScale
            );
	}
}
