/*
 * Runs the game's phase state machine as a single shared instance and resets the scene's actors
 * between runs. Awake keeps the first instance and gives it its own terrain material; Start
 * collects the obstacle generators and enters Setup, and Update then runs the current state's
 * per-frame logic. SetState runs ExitState while the old state is still stored, then the new
 * state's entry code, and only then stores the new state. Other scripts read this instance for the
 * wave generator, Bob, the surfboard and the current state. It also launches pooled token debris
 * and maps shop item ids to outfit assets.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GameSceneScript : MonoBehaviour
{
	public enum EState
	{
		Invalid,
		Setup,
		IntroOnStart,
		Intro,
		Start,
		Normal,
		End
	}

	public enum EOutfit
	{
		Item1,
		Item2,
		Item3,
		Item4,
		Item5,
		Item6,
		Item7,
		Item8,
        Item9
	}

    public CameraScript gameCamera;
    public Sprite tutorialSprite;
    public SurfboardScript surfboard;
    public BobScript bob;
    public SharkBehaviourScript shark;
    public WaveMeshScript waveMesh;
    public WaveGeneratorScript waveGenerator;
    public WaveScript tidalWave;
    public TrackGeneratorScript backgroundGenerator;
    public ObjectPoolScript cubeDebrisPool;
    public ObjectPoolScript tokenPool;
    public ObjectPoolScript collectibleEffectPool;
    [Header("Audio")]
    [Header("Camera")]
    public float cameraSizeEasy = 21;
    public float cameraSizeHard = 28;
    public int maxDifficultDist = 500;
    public float colourGradFactor = 1f;
    public Vector3 introCameraOffset = new Vector3(13, 8, 1);
    public float introCameraSize = 10;

    public Sprite[] outfitTextures;
    public GameObject[] hair;
    public Material terrainMaterialSource;
    public Sprite[] surfboardTextures;

    /// <summary>
    /// Set to the first instance in Awake. Other scripts reach the scene through it, so it must be
    /// set before their first use.
    /// </summary>
    public static GameSceneScript instance { get; private set; }
    public Material terrainMaterial { get; private set; }

    private ObstacleGeneratorScript[] obstacleGenerators;
	private EState state;
	private int score;
	private float time;
    private float countdown;
    private bool firstPlay = true;

	void Awake () 
	{
        // A later copy destroys its own object and returns before it assigns anything, so the
        // first instance and its material stay in place.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        // Takes a copy of terrainMaterialSource, so changes made through terrainMaterial affect
        // the copy and not the source asset.
        terrainMaterial = new Material(terrainMaterialSource);
	}

	// Use this for initialization
	void Start () 
	{
        // Found once here. Reset only reaches generators that exist at this point.
        obstacleGenerators = FindObjectsOfType<ObstacleGeneratorScript>();
		SetState(EState.Setup);
    }


	
	// Update is called once per frame
	void Update () 
	{
		UpdateState();
	}

	/// <summary>
	/// ExitState must run before the assignment at the end, because it switches on the state being
	/// left.
	/// </summary>
	public void SetState(EState newState)
	{
		//clean up
		ExitState(newState);

		switch (newState)
		{
            case EState.Setup:
            {
                // Setup starts loading ConfigScene when no config instance exists, but it does not
                // return, so Reset still runs in this frame.
                if (ConfigCommonScript.instance == null)
                {
                    SceneManager.LoadSceneAsync("ConfigScene");
                }

                Reset();
                break;
            }
			case EState.IntroOnStart:
			case EState.Intro:
			{
                
				Reset ();
                // A single chained assignment gives the current and the desired camera offset the
                // same intro value.
                gameCamera.desiredOffsetToObject = gameCamera.offsetToObject = introCameraOffset;
                gameCamera.size = introCameraSize;               
				break;
			}
			case EState.Start:
            {
                score = 0;
                // This is one second of unpaused countdown. UpdateState only decreases it while no
                // tutorial is shown.
                countdown = 1;
                gameCamera.desiredOffsetToObject = gameCamera.originalOffsetToObject;
                gameCamera.desiredSize = cameraSizeEasy;
                // firstPlay is cleared before the tutorial is shown, so the tutorial appears at
                // most once for each instance of this script.
                if(firstPlay && tutorialSprite != null)
                {
                    firstPlay = false;
                    GameControllerScript.instance.DisplayTutorial(tutorialSprite);
                }
                break;
			}
			case EState.Normal:
			{
				surfboard.SetState(SurfboardScript.EState.OnWater);
                bob.SetState(BobScript.EState.Standing);
				break;
			}
			case EState.End:
			{
                // The slow time scale lasts until the End state is left, when ExitState sets the
                // scale back to 1.
                GameControllerScript.instance.SetTimeScale(0.1f);
				break;
			}
		}

		state = newState;
	}

	private void UpdateState()
	{
		switch (state)
		{
            case EState.Setup:
                break;
            case EState.IntroOnStart:
			case EState.Intro:
			break;
			case EState.Start:
			{
                // While the tutorial is displayed the countdown pauses. Once it reaches zero or
                // below, the game enters Normal.
                if (!GameControllerScript.instance.IsTutorialDisplayed())
                {
                    countdown -= Time.deltaTime;
                    if(countdown <= 0)
                    {
                        SetState(EState.Normal);
                    }
                }
                break;
			}
            case EState.Normal:
            {
                time += Time.deltaTime;
                // The score is the floor of the surfboard's z position. For example, z = 123.7
                // gives 123 and z = -0.5 gives -1.
                score = Mathf.FloorToInt(surfboard.transform.position.z);
                if (!GameControllerScript.instance.IsPaused())
                {
                    HandleInput();
                }
                // Bob's death is checked every frame in Normal, paused or not, and it moves the
                // game to End.
                if(bob.GetState() == BobScript.EState.Dead)
                {
                    SetState(EState.End);
                }
                break;
            }
			case EState.End:
			break;
		}
	}

    void UpdateTerrainMaterial()
    {
    }

    private void ExitState(EState nextState)
	{
		switch (state)
		{
			case EState.IntroOnStart:
			break;
			case EState.Normal:
			break;
			case EState.End:
                GameControllerScript.instance.SetTimeScale(1);
			break;
		}
	}

	private void HandleInput()
	{
		if (Input.GetMouseButtonDown(0))
		{

		}
	}

	public EState GetState()
	{
		return state;
	}

    /// <summary>
    /// The token award below is made even when the pool has no free object, so no debris is shown
    /// in that case.
    /// </summary>
    public void GenerateToken (Vector3 position, string text)
    {
        GameObject token = tokenPool.GetFreeObject(false);
        if (token != null)
        {
            CubeDebrisScript debris = token.GetComponent<CubeDebrisScript>();
            // Reset comes first: it returns any borrowed child, zeroes the velocity and picks a
            // new lifetime before the debris is moved and launched.
            debris.Reset();
            debris.transform.position = position;
            Vector3 forceDir = Vector3.up * 7f;
            Vector3 relativePos = Vector3.zero;
            debris.GetComponent<Rigidbody>().AddForceAtPosition(forceDir, relativePos, ForceMode.Impulse);
            // Once its lifetime runs out, the debris releases itself into the pool passed here.
            debris.SetPool(tokenPool);
        }
        GameControllerScript.instance.AwardTokens(1, text);
    }

    private void Reset()
    {
        time = 0;

        // Each active debris is reset before the pool is released, so any child it holds goes back
        // to its previous parent and its finished callback fires.
        List<GameObject> activeObjectsList = cubeDebrisPool.GetAllActiveObjectsList();
        foreach (GameObject obj in activeObjectsList)
        {
            obj.GetComponent<CubeDebrisScript>().Reset();
        }
        cubeDebrisPool.ReleaseAllObjects();

        score = 0;
        waveMesh.Reset();
        waveGenerator.Reset();
        foreach (ObstacleGeneratorScript generator in obstacleGenerators)
        {
            generator.Reset();
        }
        shark.Reset();
        backgroundGenerator.Reset();
        surfboard.Reset();
        bob.Reset();
        gameCamera.size = cameraSizeEasy;

    }

    public int Score()
    {
        return score;
    }

    public float GetGameTime()
    {
        return time;
    }

	/// <summary>
	/// A null, empty or unrecognised id falls back to Item1, the same outfit as "shopitem1".
	/// </summary>
	public void ShopItemActive(string itemID)
	{
		if (string.IsNullOrEmpty(itemID) || itemID.CompareTo("shopitem1") == 0)
		{
			SetOutfit(EOutfit.Item1);
		}
		else if (itemID.CompareTo("shopitem2") == 0)
		{
			SetOutfit(EOutfit.Item2);
		}
		else if (itemID.CompareTo("shopitem3") == 0)
		{
			SetOutfit(EOutfit.Item3);
		}
		else if (itemID.CompareTo("shopitem4") == 0)
		{
			SetOutfit(EOutfit.Item4);
		}
		else if (itemID.CompareTo("shopitem5") == 0)
		{
			SetOutfit(EOutfit.Item5);
		}
		else if (itemID.CompareTo("shopitem6") == 0)
		{
			SetOutfit(EOutfit.Item6);
		}
		else if (itemID.CompareTo("shopitem7") == 0)
		{
			SetOutfit(EOutfit.Item7);
		}
		else if (itemID.CompareTo("shopitem8") == 0)
		{
			SetOutfit(EOutfit.Item8);
		}
        else if (itemID.CompareTo("shopitem9") == 0)
        {
            SetOutfit(EOutfit.Item9);
        }
        else
		{
			SetOutfit(EOutfit.Item1);
		}
	}

	private void SetOutfit(EOutfit newOutfit)
	{
		// Each array is indexed by the enum's ordinal, and a short array or a null entry passes
		// null instead. For example, Item9 is index 8 and needs a length of at least 9.
		bob.SetOutfitTexture(outfitTextures.Length > (int)newOutfit && outfitTextures[(int)newOutfit] != null ? outfitTextures[(int)newOutfit] : null);
		bob.SetOutfitHair(hair.Length > (int)newOutfit && hair[(int)newOutfit] != null ? hair[(int)newOutfit] : null);
        surfboard.SetOutfitSurfboard(surfboardTextures.Length > (int)newOutfit && surfboardTextures[(int)newOutfit] != null ? surfboardTextures[(int)newOutfit] : null);
    }

	public bool IsGameOver()
	{
		return state == EState.End;
	}

	/// <summary>
	/// Maps distance score to a value from 0 to 1. For example, a score of 250 with
	/// maxDifficultDist 500 gives 0.5, any score of 500 or more gives 1, and a negative score gives
	/// 0.
	/// </summary>
	public float Difficulty()
	{
		return Mathf.Clamp((float)score / maxDifficultDist, 0, 1);
	}
}
