using UnityEngine;

public class TrackScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Assigns the shared material so all tracks use one material instance.
		GetComponent<MeshRenderer>().sharedMaterial = GameSceneScript.instance.terrainMaterial;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
