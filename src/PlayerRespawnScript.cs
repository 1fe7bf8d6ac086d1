using UnityEngine;

public class PlayerRespawnScript : MonoBehaviour {
	/// <summary>
	/// 0 is player spawn, 1 enemy spawn, 2 and above are checkpoints.
	/// </summary>
	public int typePoint;//спавн игрока 0 или противника 1, или пункт контроля 2,3,4,5,6...
	public Vector2 editorCoords;
	
	void SetPointType(int _type){
		typePoint = _type;
	}
	
	/// <summary>
	/// Position stored for the level editor, set by message.
	/// </summary>
	void SetEditorPos(Vector2 _pos){
		editorCoords = _pos;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void EditorDelete(){
		Destroy(gameObject);
	}
}
