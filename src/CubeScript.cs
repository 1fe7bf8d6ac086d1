/*
 * Configures one cube tile: picks its material from the ObjectsHolder sets and stores its initial
 * position and type. Trigger and delete events go to its parent. Init loads the holder lazily, so
 * ChangeMat and ChangeTypeObjMat work even before Start.
 */
using UnityEngine;

public class CubeScript : MonoBehaviour {
    private bool initialized = false;

    public int currentMat = 0;
    private ObjectsHolderScript OH;
    public Vector2 initPos = Vector2.zero;
    /// <summary>
    /// The inline comment lists type 1 as map, 2 as player and 3 as bot.
    /// </summary>
    public int typeObject = 0;//1 - map, 2 - player, 3 - bot

    public void ChangeMat(int newMat)
    {
        Init();

        // Indices 0 to 20 use cubeMat, 21 to 41 cube2x2Mat, and 42 to 62 cube4x4Mat; for example,
        // 45 gives t = 2 and cube4x4Mat[3], and values outside 0 to 62 change nothing.
        int t = Mathf.FloorToInt(newMat / 21f);

        if (t == 0)
        {
            currentMat = newMat;
            renderer.material = OH.cubeMat[currentMat];
        } 
        if (t == 1)
        {
            currentMat = newMat;
            renderer.material = OH.cube2x2Mat[currentMat - 21];
        }
        if (t == 2)
        {
            currentMat = newMat;
            renderer.material = OH.cube4x4Mat[currentMat - 42];
        }     
    }

    public void ChangeTypeObjMat(int newTypeObj)
    {
        Init();

        // Out-of-range types leave the material unchanged.
        if (newTypeObj < 0 || newTypeObj >= OH.typeObjMat.Length ) return;
        renderer.material = OH.typeObjMat[newTypeObj];
    }

    public void SetInitPos(Vector2 _initPos)
    {
        initPos = _initPos;
    }

    public void SetType(int type)
    {
        typeObject = type;
    }

    void Init()
    {
        if (initialized) return;

        OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();

        initialized = true;
    }

    public void EditorDelete()
    {
        transform.parent.gameObject.SendMessage("EditorDelete");       
    }

    // Use this for initialization
    void Start ()
    {
        Init();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    
    void OnTriggerEnter(Collider other)
    {
        // Forwards the trigger collider to the parent as TriggerEnter, and OnTriggerExit likewise
        // sends TriggerExit.
        transform.parent.gameObject.SendMessage("TriggerEnter", other);
    }

    void OnTriggerExit(Collider other)
    {
        transform.parent.gameObject.SendMessage("TriggerExit", other);
    }
}
