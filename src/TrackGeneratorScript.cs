using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps pooled track sections spaced along Z around each tracked object, releasing those out of
/// range.
/// </summary>
public class TrackGeneratorScript : MonoBehaviour
{
	public float spacing = 4.0f;
	public int sectionsBehind = 1;
	public int sectionsAhead = 2;
	public ObjectPoolScript objectPool;
	public GameObject[] trackObjects;

	private List<GameObject> trackList;
	private int maxSectionCreated;

	// Use this for initialization
	void Awake () 
	{
	}

	void Start()
	{
		trackList = new List<GameObject>(trackObjects.Length*sectionsBehind*sectionsAhead);
	}

	// Update is called once per frame
	void Update () 
	{
		int minSection = int.MaxValue;
		int maxSection = 0;

		// find the min and max for all trackObjects we need. far fewer comparisons
		// than finding it for every section we currently have
		foreach (GameObject t in trackObjects)
		{
			float fDiff = t.transform.position.z - transform.position.z;
			// Section index relative to this generator, never below 0; e.g. fDiff 10, spacing 4,
			// behind 1 gives 2 - 1 = 1.
			int sectionMin = Mathf.Max(Mathf.RoundToInt(fDiff/spacing) - sectionsBehind, 0);
			minSection = Mathf.Min(sectionMin, minSection);
			// Window covers sectionsBehind + sectionsAhead + 1 sections past sectionMin; e.g. 1 +
			// 1 + 2 + 1 gives 5.
			maxSection = Mathf.Max(sectionMin + sectionsBehind + sectionsAhead + 1, maxSection);
		}

		// first go backwards and release all sections that are out of range
		for (int i = trackList.Count - 1; i >= 0; i--)
		{
			GameObject go = trackList[i];
			int section = Mathf.RoundToInt((go.transform.position.z - transform.position.z)/spacing);
			if (section < minSection || section > maxSection)
			{
				objectPool.ReleaseObject(go);
				trackList.Remove(go);
			}
		}

		// now go forwards and make all new sections we need, starting from where we left off
		for (int i = Mathf.Max(minSection, maxSectionCreated); i < maxSection; i++)
		{
			GameObject go = objectPool.GetFreeObject(false);
			// A null from an empty pool just leaves that section missing this frame.
			if (go != null)
			{
				go.transform.position = transform.position + new Vector3(0, 0, i*spacing);
				maxSectionCreated = i + 1;
				trackList.Add(go);
			}
		}
	}

	public void Reset()
	{
		objectPool.ReleaseAllObjects();
		trackList.Clear();
		maxSectionCreated = 0;
	}
}
