using UnityEngine;

public class AnimObjectScript : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Hands editor deletion to the parent; this object must have one.
    /// </summary>
    public void EditorDelete()
    {
        transform.parent.SendMessage("EditorDelete");
    }
}
