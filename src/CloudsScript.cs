/*
 * Spawns a set number of clouds with random positions, sizes, materials and drift speeds, then
 * slides each one sideways every frame and wraps it to the opposite edge.
 */
using UnityEngine;

public class CloudsScript : MonoBehaviour
{
	//GameObject
	public GameObject cloudGO;
	public Material[] cloudMats;
	private GameObject[] clouds;
	private float[] cloudsSpeed;
	//Integer
	public int maxClouds;
	//Vectors
	public Vector2 rangeClouds;
	public Vector2 sizeClouds;
	//Floats
	public float cloudsZ;
	
	void Start () 
	{
		// Both arrays are filled together, so clouds[i] moves at cloudsSpeed[i].
		clouds = new GameObject[maxClouds];
		cloudsSpeed = new float[maxClouds];
		for(int i = 0; i < maxClouds; i++)
		{
			GameObject cloud = Instantiate(cloudGO, new Vector3(Random.Range(-rangeClouds.x,rangeClouds.x), Random.Range(-rangeClouds.y, rangeClouds.y), cloudsZ + Random.Range(-20f,20f)), Quaternion.Euler(90,-180,0)) as GameObject;
			// Each axis varies by up to a fifth: a sizeClouds.x of 10 gives widths from 8 to 12.
			cloud.transform.localScale = new Vector3(sizeClouds.x + Random.Range(-sizeClouds.x/5, sizeClouds.x/5), 1, sizeClouds.y + Random.Range(-sizeClouds.y/5, sizeClouds.y/5));
			cloud.renderer.material = cloudMats[Random.Range(0,cloudMats.Length)];
			clouds[i] = cloud;
			cloudsSpeed[i] = Random.Range(-5f,5f);
		}
	}
	
	void Update () 
	{

		for(int i = 0; i < maxClouds; i++)
		{
			clouds[i].transform.position += Vector3.right * cloudsSpeed[i] * Time.deltaTime;
			if(clouds[i].transform.position.x < -rangeClouds.x)
			{
				// Shifting by twice the range keeps the overshoot: with a range of 50, an x of -51
				// becomes 49.
				clouds[i].transform.position += Vector3.right * 2 * rangeClouds.x;
			}
			if(clouds[i].transform.position.x > rangeClouds.x)
			{
				clouds[i].transform.position -= Vector3.right * 2 * rangeClouds.x;
			}
		}
		
	}
}
