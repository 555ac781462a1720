/*
 * Keeps the camera at a fixed offset from its target, captured at Awake from where both sit in the
 * scene.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
    [SerializeField]
    Transform cameraTarget;

    Vector3 targetOffset;

    void Awake()
    {
        targetOffset = transform.position - cameraTarget.position;
    }

    void Update()
    {
        transform.position = cameraTarget.position + targetOffset;
    }
}
