/*
 * Draws a line from its spawn point to the point passed to SetBulletTrace, then fades the tint
 * alpha linearly to zero over lifeTime, when the object is destroyed.
 */
using UnityEngine;

public class BulletTraceScript : MonoBehaviour {
    public float lifeTime = 0.5f;
    private float startTime;
    private Color startColor;

    private void SetBulletTrace(Vector3 secondPos)
    {
        LineRenderer lr = gameObject.GetComponent<LineRenderer>();
        lr.SetPosition(0, transform.position + Vector3.zero);
        lr.SetPosition(1, secondPos);
    }

	void Start () {
        startTime = Time.time;
        Destroy(gameObject, lifeTime);

        startColor = renderer.material.GetColor("_TintColor");

        
	}
	
	// Update is called once per frame
	void Update () {

        float colorT = (Time.time - startTime) / lifeTime;
        
        // colorT runs from 0 to 1 over lifeTime; with lifeTime 0.5, at 0.25 s alpha is half the
        // starting alpha.
        renderer.material.SetColor("_TintColor", new Color(startColor.r, startColor.g, startColor.b, startColor.a * (1.0f - colorT) ));       
	}
}
