using UnityEngine;

/// <summary>
/// Shakes the camera while enabled: each frame the camera is moved by a new random offset of up to
/// amplitude, after its own movement; disabling takes the last offset back.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public float amplitude = 0.1f;

    private Vector3 offset = Vector3.zero;

    private void LateUpdate()
    {
        Vector3 next = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), 0);
        transform.position = transform.position - offset + next;
        offset = next;
    }

    private void OnDisable()
    {
        transform.position = transform.position - offset;
        offset = Vector3.zero;
    }
}
