/*
 * Spawns pooled obstacles ahead of Bob and releases those that drift too far from him along z.
 * Each frame it counts the active obstacles across every pool and culls distant ones. It then
 * stops if the count is at the cap or the game is not in Normal. A spawn must also be at least a
 * minimum z distance past the last spawn and over water below height zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleGeneratorScript : MonoBehaviour
{
    public int maxObstacles = 1;
    public ObjectPoolScript[] obstaclePools;
    public float spawnSafeDistance;
    public float cullSafeDistance;
    public float minDistanceBetweenObstacles;
    
    /// <summary>
    /// The z value of this position gates spacing. It starts at the generator's own position and is
    /// restored there by Reset.
    /// </summary>
    private Vector3 lastSpawnPos;

    // Use this for initialization
    void Start()
    {
        lastSpawnPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
		int total = 0;
        foreach (ObjectPoolScript pool in obstaclePools)
        {
			// The total is taken before culling, so an obstacle culled this frame still counts
			// toward the cap until the next frame.
			total += pool.GetAllActiveObjectsList().Count;
        }
		CullObstacles();
		if(total >= maxObstacles)
        {
            return;
        }
		if(GameSceneScript.instance.GetState() != GameSceneScript.EState.Normal)
		{
			return;
		}

        
        Vector3 spawnPos = GameSceneScript.instance.bob.transform.position + (Vector3.forward * spawnSafeDistance);

        //don't spawn if we're too close to the last one
        if(spawnPos.z - lastSpawnPos.z < minDistanceBetweenObstacles)
        {
            return;
        }
            
        float waveHeight = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(spawnPos);

        //only spawn in the water for now
        if (waveHeight < 0)
        {
            // The x coordinate is fixed at 0, and y is the sampled wave height.
            SpawnObstacle(new Vector3(0, waveHeight, GameSceneScript.instance.bob.transform.position.z + spawnSafeDistance));
        }

    }

    private void SpawnObstacle(Vector3 position)
    {
        if(obstaclePools.Length <= 0)
        {
            return;
        }

        // The integer Random.Range excludes its upper bound, so each pool index from 0 to Length -
        // 1 can be picked.
        ObjectPoolScript pool = obstaclePools[UnityEngine.Random.Range(0, obstaclePools.Length)];

        GameObject instance = pool.GetFreeObject(false);
        // When the chosen pool has no free object nothing spawns, and lastSpawnPos keeps its old
        // value.
        if (!instance)
        {
            return;
        }
        ObstacleScript obstacle = instance.GetComponent<ObstacleScript>();
        obstacle.Reset(pool);
        if (obstacle.waterBased)
        {
            instance.transform.position = position;
        }
        else
        {
            // An obstacle that is not water based is lifted by twice the maximum wave height above
            // the spawn point.
            instance.transform.position = position + (Vector3.up * GameSceneScript.instance.waveGenerator.MaxWaveHeight() * 2f); //send it sky high
        }
        // The placed position is recorded. Lifting only changes y, so the spacing check still
        // compares the spawn z.
        lastSpawnPos = instance.transform.position;
    }

    private void CullObstacles()
    {
        foreach (ObjectPoolScript pool in obstaclePools)
        {
            List<GameObject> activeObjectsList = pool.GetAllActiveObjectsList();
            // Iterating backwards keeps the remaining indices valid if releasing removes entries
            // from the returned list.
            for (int i = activeObjectsList.Count - 1; i >= 0; i--)
            {
                GameObject obstacle = activeObjectsList[i];
                // The absolute z distance is used, so obstacles too far ahead of Bob are culled as
                // well as those behind him.
                if (Mathf.Abs(obstacle.transform.position.z - GameSceneScript.instance.bob.transform.position.z) > cullSafeDistance)
                {
                    pool.ReleaseObject(obstacle);
                }
            }
        }
    }

    public void Reset()
    {
        foreach (ObjectPoolScript pool in obstaclePools)
        {
            pool.ReleaseAllObjects();
        }
        lastSpawnPos = transform.position;
    }

}
