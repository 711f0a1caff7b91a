/*
 * Keeps the set of live waves and combines them into one height field. Start collects every
 * WaveScript already in the scene. Each frame, waves beyond cullSafeDistance ahead of or behind
 * bob are destroyed. When the spawn timer runs out, an advancing wave is spawned behind bob, or a
 * retreating one ahead of him, if none of that type remains. GetHeightAtPosition sums ordinary
 * waves, multiplies in multiplier waves and blends the tidal wave on top; the slope query builds
 * on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveGeneratorScript : MonoBehaviour
{
	/// <summary>
	/// Created in Awake and filled in Start; every wave the generator spawns or culls is added or
	/// removed here.
	/// </summary>
	public List<WaveScript> waves
	{
		get;
		private set;
	}
	public WaveScript[] advancingWaves;
	public WaveScript[] retreatingWaves;

	private float waveGenTimer;
	public float spawnSafeDistance = 20.0f;
	public float cullSafeDistance = 25.0f;
	public float timeBetweenWaves = 3.0f;

	void Awake()
	{
		waves = new List<WaveScript>();
	}

	void Start()
	{
		WaveScript[] foundWaves = FindObjectsOfType<WaveScript>();
		waves.AddRange(foundWaves);
	}

	void Update()
	{
		CheckForCullingWaves();

		int numAdvancing = 0;
		int numRetreating = 0;
		// Tidal waves are not counted, so they never trigger or block spawning.
		foreach (WaveScript ws in waves)
		{
			switch (ws.type)
			{
				case WaveScript.EType.Advancing:
					numAdvancing++;
					break;
				case WaveScript.EType.Retreating:
					numRetreating++;
					break;
			}
		}

		waveGenTimer += Time.deltaTime;
		// The timer resets even when nothing spawns, so a culled wave can wait up to a full
		// interval before it is replaced.
		if (waveGenTimer >= timeBetweenWaves)
		{
			waveGenTimer = 0f;
			if (numAdvancing < 1)
			{
				GenerateAdvancingWave();
			}
			if (numRetreating < 1)
			{
				GenerateRetreatingWave();
			}
		}
	}

	private void CheckForCullingWaves()
	{
		// Iterates backwards so removing an entry does not skip the next one.
		for (int waveIdx = waves.Count - 1; waveIdx >= 0; waveIdx--)
		{
			WaveScript ws = waves[waveIdx];
			switch (ws.type)
			{
				case WaveScript.EType.Advancing:
				case WaveScript.EType.Retreating:
					// With bob at z 100, cullSafeDistance 25 and waveLengthEasy 10, a wave is
					// culled above z 125 or below z 65.
					if (ws.transform.position.z > GameSceneScript.instance.bob.transform.position.z + cullSafeDistance ||
					    ws.transform.position.z < GameSceneScript.instance.bob.transform.position.z - cullSafeDistance - ws.waveLengthEasy)
					{
						waves.Remove(ws);
						Destroy(ws.gameObject);
					}
					break;
			}
		}
	}

	private void GenerateAdvancingWave()
	{
		if (advancingWaves.Length <= 0) return;

		WaveScript chosenNewWavePrefab = advancingWaves[Random.Range(0, advancingWaves.Length)];
		GameObject newWaveInstance = Instantiate(chosenNewWavePrefab.gameObject);
		WaveScript newWaveScript = newWaveInstance.GetComponent<WaveScript>();
		// The wave is reset and parented before SetPosition places it.
		newWaveScript.Reset();
		newWaveScript.transform.SetParent (transform);
		waves.Add(newWaveScript);

		// With bob at z 100, length 10 and spawnSafeDistance 20, the wave starts at z 70, just
		// inside the cull limit of 65.
		Vector3 pos = new Vector3(0.0f, 0.0f, GameSceneScript.instance.bob.transform.position.z - newWaveScript.waveLengthEasy - spawnSafeDistance);
		newWaveScript.SetPosition(pos);
	}

	private void GenerateRetreatingWave()
	{
		if (retreatingWaves.Length <= 0) return;
		
		WaveScript chosenNewWavePrefab = retreatingWaves[Random.Range(0, retreatingWaves.Length)];
		GameObject newWaveInstance = Instantiate(chosenNewWavePrefab.gameObject);
		WaveScript newWaveScript = newWaveInstance.GetComponent<WaveScript>();
		newWaveScript.Reset();
		newWaveScript.transform.SetParent (transform);
		waves.Add(newWaveScript);

		// Spawning at bob z + 20 stays inside the forward cull limit of bob z + 25.
		Vector3 pos = new Vector3(0.0f, 0.0f, GameSceneScript.instance.bob.transform.position.z + spawnSafeDistance);
		newWaveScript.SetPosition(pos);
	}

	public float TidalWaveTValue(Vector3 position)
	{
		// InverseLerp clamps, giving 0 at or behind the tidal wave's z and 1 at or beyond z plus
		// its length; halfway gives 0.5.
		return Mathf.InverseLerp(GameSceneScript.instance.tidalWave.transform.position.z, 
		                         GameSceneScript.instance.tidalWave.transform.position.z + GameSceneScript.instance.tidalWave.waveLengthEasy, 
		                         position.z);
	}

	public float GetCurrent()
	{
		// Starting at 0 and taking the minimum means only negative wave speeds count, so the
		// result is never above 0.
		float current = 0f;
		foreach (WaveScript ws in waves)
		{
			if (ws.type == WaveScript.EType.Advancing)
			{
				float wsCurrent = Mathf.Lerp(ws.waveSpeedEasy, ws.waveSpeedHard, GameSceneScript.instance.Difficulty());
				current = Mathf.Min(current, wsCurrent);
			}
		}
		return current;
	}

	public float GetHeightAtPosition(Vector3 position)
	{
		float height = 0.0f;
		float multiHeight = 1.0f;
		float tidalHeight = 0.0f;
		float tidalMaxHeight = 0.0f;
		foreach (WaveScript ws in waves)
		{
			if (ws.type == WaveScript.EType.Tidal)
			{
				// If several tidal waves exist, the last one in the list wins.
				tidalHeight = ws.GetHeightAtPosition(position);
				tidalMaxHeight = ws.waveHeightEasy;
			}
			else if (ws.multiplierWave)
			{
				multiHeight *= ws.GetHeightAtPosition(position);
			}
			else
			{
				height += ws.GetHeightAtPosition(position);
			}
		}

		// A tidal height of 3 against a maximum of 6 halves the other waves and adds 3; at full
		// tidal height the other waves vanish.
		if (tidalHeight != 0.0f)
		{
			// blend the tidal wave in
			float tidalT = tidalHeight/tidalMaxHeight;
			return (1.0f - tidalT)*(height*multiHeight) + tidalHeight;
		}
		else
		{
			return height*multiHeight;
		}
	}

	// returns the angle in degrees
	// waveVector is the normalised vector describing the direction of the wave
	// if out waveHeight is wanting to be used then withDirection should be the normalised direction
	// that the object in question is traveling in
	public float GetWaveAngle(Vector3 position, float testLength, out Vector3 waveVector)
	{
		float height0 = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(position);
		float height1 = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(position + new Vector3(0.0f, 0.0f, testLength));
		Vector3 p1 = new Vector3(position.x, height0, position.z);
		Vector3 p2 = new Vector3(position.x, height1, position.z + testLength);
		waveVector = (p2 - p1).normalized;
		// The angle is positive when the surface drops ahead along +z.
		return Mathf.Rad2Deg*Mathf.Atan2(height0 - height1, testLength);
	}

	public void Reset()
	{
		for (int waveIdx = waves.Count - 1; waveIdx >= 0; waveIdx--)
		{
			WaveScript ws = waves[waveIdx];
			// Only advancing and tidal waves survive a reset; every other wave is destroyed.
			if (ws.type != WaveScript.EType.Advancing && ws.type != WaveScript.EType.Tidal)
			{
				waves.Remove(ws);
				Destroy(ws.gameObject);
			}
		}

		// reset the remaining waves
		foreach (WaveScript ws in waves)
		{
			ws.Reset();
		}

		// Setting the timer to a full interval makes the next Update spawn any missing wave type
		// at once.
		waveGenTimer = timeBetweenWaves;
	}

	public float MaxWaveHeight()
	{
		float amp = 0.0f;
		foreach (WaveScript ws in waves)
		{
			if (ws.type == WaveScript.EType.Advancing)
			{
				// Sums the difficulty-scaled heights of advancing waves only.
				amp += Mathf.Lerp(ws.waveHeightEasy, ws.waveHeightHard, GameSceneScript.instance.Difficulty());
			}
		}
		return amp;
	}
}
