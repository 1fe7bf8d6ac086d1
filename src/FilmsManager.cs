using UnityEngine;

/// <summary>
/// Plays the menu's background film: a named scene runs for sceneLength seconds.
/// </summary>
public class FilmsManager : MonoBehaviour {
	public float sceneLength = 20f;
	public string playingScene = string.Empty;
	public bool isPlaying = false;
	float endSceneTime;
	
	public void PlayScene(string sceneName){
		playingScene = sceneName;
		isPlaying = true;
		endSceneTime = Time.time+sceneLength;
	}
	
	void Update(){
		if(isPlaying && Time.time > endSceneTime){
			isPlaying = false;
			playingScene = string.Empty;
		}
	}
}
