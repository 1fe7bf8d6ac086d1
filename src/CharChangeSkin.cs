/*
 * Reskins a character. ChangeSkin puts one hero material from the shared ObjectsHolder on child
 * renderers, and ChangeZombiSkin puts a given material on them. ChangeSkinPlayer parses a
 * caret-separated string into a material index and head, body and leg items. It attaches those
 * items to bones of the skeleton. Items from its previous call are destroyed first, and it relies
 * on ChangeSkin to load the ObjectsHolder.
 */
using UnityEngine;

public class CharChangeSkin : MonoBehaviour {
    /// <summary>
    /// Found by tag on the first ChangeSkin call and reused afterwards.
    /// </summary>
    private ObjectsHolderScript OH;
    /// <summary>
    /// Item instances from the last ChangeSkinPlayer call, kept so the next call can destroy them.
    /// </summary>
    GameObject headGO; 
    GameObject bodyGO;
    GameObject legsGO1;
    GameObject legsGO2;

    void ChangeSkin(int numSkin)
    {
        if (OH == null)
        {
            OH = GameObject.FindGameObjectWithTag("ObjectsHolder").GetComponent<ObjectsHolderScript>();
        }

        // Clamps the index into the skin array; for example, with 5 skins, 7 becomes 4 and -2
        // becomes 0.
        if (numSkin < 0) numSkin = 0;
        if (numSkin >= OH.heroSkins.Length) numSkin = OH.heroSkins.Length - 1;

        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            // Renderers named ChatMessage or PointsText keep their own material.
            if (renderers[i].gameObject.name != "ChatMessage" && renderers[i].gameObject.name != "PointsText")
            {
                renderers[i].material = OH.heroSkins[numSkin];
            }
            
        }
    }

    void ChangeZombiSkin(Material mat)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            // Only the renderer named Object006 keeps its material.
            if (renderers[i].gameObject.name != "Object006")
            {
                renderers[i].material = mat;
            }
        }
    }

    void ChangeSkinPlayer(string skinStr)
    {
        if (headGO != null) Destroy(headGO);
        if (bodyGO != null) Destroy(bodyGO);
        if (legsGO1 != null) Destroy(legsGO1);
        if (legsGO2 != null) Destroy(legsGO2);

        // Expects four integers as skin^head^body^legs; for example, "2^0^1^3" gives skin 2, head
        // item 0, body item 1 and legs item 3; unlike the skin, item indices are not clamped.
        string[] tempStrArr =  skinStr.Split(new char[] { '^' });

        // Runs before the item lookups because it is where OH is loaded on first use.
        ChangeSkin(System.Convert.ToInt32(tempStrArr[0]));

        //голова
        int tempHeadSkin = System.Convert.ToInt32(tempStrArr[1]);
        // A null entry means no item is attached for that slot.
        if (OH.itemsHeadGO[tempHeadSkin] != null)
        {
            headGO = Instantiate(OH.itemsHeadGO[tempHeadSkin], Vector3.zero, Quaternion.identity) as GameObject;
            // Resetting local position and rotation after parenting puts the item exactly on the
            // head nub bone.
            headGO.transform.parent = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck/Bip001 Head/Bip001 HeadNub");
            headGO.transform.localPosition = Vector3.zero;
            headGO.transform.localRotation = Quaternion.identity;
        }

        //туловище
        int tempBodySkin = System.Convert.ToInt32(tempStrArr[2]);
        if(OH.itemsBodyGO[tempBodySkin] != null)
        {
            bodyGO = Instantiate(OH.itemsBodyGO[tempBodySkin], Vector3.zero, Quaternion.identity) as GameObject;
            bodyGO.transform.parent = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Spine2/Bip001 Neck");
            bodyGO.transform.localPosition = Vector3.zero;
            bodyGO.transform.localRotation = Quaternion.identity;
        }

        //ноги
        int tempLegsSkin = System.Convert.ToInt32(tempStrArr[3]);
        if (OH.itemsLegsGO[tempLegsSkin] != null)
        {
            legsGO1 = Instantiate(OH.itemsLegsGO[tempLegsSkin], Vector3.zero, Quaternion.identity) as GameObject;
            legsGO1.transform.parent = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot");
            legsGO1.transform.localPosition = Vector3.zero;
            legsGO1.transform.localRotation = Quaternion.identity;

             // The same leg item is instanced a second time for the left foot.
             legsGO2 = Instantiate(OH.itemsLegsGO[tempLegsSkin], Vector3.zero, Quaternion.identity) as GameObject;
            legsGO2.transform.parent = transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot");
            legsGO2.transform.localPosition = Vector3.zero;
            legsGO2.transform.localRotation = Quaternion.identity;
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
