/*
 * Tracks a target's x and y in LateUpdate while following, keeping the camera's own z, and
 * switches the culling mask when following starts or stops.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {
    private Camera mainCamera;
    private bool follow = false;
    private Transform target;

	// Use this for initialization
	void Start () {
        mainCamera = GetComponent<Camera>();
	}

    void LateUpdate()
    {
        if (follow && target != null)
        {
            transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
        }
            
    }

    private void StartFollow(Transform _target)
    {
        follow = true;
        target = _target;

        // StartFollow can arrive before Start has run, so the camera is fetched here if still
        // missing.
        if (mainCamera == null)
        {
            mainCamera = GetComponent<Camera>();
        }

        // Layers 0 to 7 and 9 to 12 are drawn while following, hiding layer 8; StopFollow restores
        // layers 0 to 12.
        mainCamera.cullingMask = ( (1 << 8) - 1 | 1 << 9 | 1 << 10 | 1 << 11 | 1 << 12 );       
    }

    private void StopFollow()
    {
        follow = false;
        mainCamera.cullingMask = ((1 << 13) - 1);
    }
}
