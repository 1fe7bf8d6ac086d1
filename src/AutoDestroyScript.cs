using UnityEngine;

public class AutoDestroyScript : MonoBehaviour {
    public float timeToDestroy = 1.0f;

	// Use this for initialization
	void Start () {
        // Destruction is scheduled once, timeToDestroy seconds after Start.
        Destroy(gameObject, timeToDestroy);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    

}
