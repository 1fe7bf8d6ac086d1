/*
 * Cycles the renderer's main texture through the frames array, one frame every frameTime seconds
 * from Start, and assigns the material only when the frame index changes.
 */
using UnityEngine;

public class AnimatedTextureScript : MonoBehaviour {
    public Texture[] frames;
    public float frameTime = 0.5f;
    private float timeBegin;
    private int lastFrame = -1;

    // Use this for initialization
    void Start () {
        timeBegin = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // For example, with frameTime 0.5 and 4 frames, 2.3 s gives floor(4.6) = 4, and 4 % 4
        // wraps to frame 0.
        int currFrame = Mathf.FloorToInt((Time.time - timeBegin) / frameTime) % frames.Length;
        if (lastFrame != currFrame)
        {
            renderer.material.mainTexture = frames[currFrame];
            lastFrame = currFrame;
        }
	}
}
