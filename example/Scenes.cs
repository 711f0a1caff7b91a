using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The two scenes, built in code where Unity would load its scene files. Prefabs sit under an
/// inactive holder; art (clips, sprites, materials) is blank placeholders.
/// </summary>
public static class Scenes
{
  public static void Register()
  {
    SceneManager.RegisterScene("ConfigScene", BuildConfigScene);
    SceneManager.RegisterScene("GameScene", BuildGameScene);
  }

  static void BuildConfigScene()
  {
    GameObject config = new GameObject("Config");
    config.AddComponent<ConfigCommonScript>();
    config.AddComponent<SaveDataScript>();
    config.AddComponent<DramemexConfigControllerScript>();
    config.AddComponent<FlurryControllerScript>();
    config.AddComponent<AudioSource>();
    config.AddComponent<SFXControllerScript>();
    config.AddComponent<AdControllerScript>();
  }

  static void BuildGameScene()
  {
    Transform prefabs = Make("Prefabs", null, Vector3.zero).transform;
    prefabs.gameObject.SetActive(false);

    // The board rests on the wave collision object, whose box top is half a unit above the sea.
    GameObject board = Make("Surfboard", null, new Vector3(0, 0.6f, 0));
    Rigidbody boardBody = board.AddComponent<Rigidbody>();
    boardBody.drag = 0.5f;
    board.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 3);
    SurfboardScript surfboard = board.AddComponent<SurfboardScript>();
    surfboard.surfSound = board.AddComponent<AudioSource>();
    surfboard.acceleration = 16;
    surfboard.drag = 3;
    surfboard.minSpeed = 3;
    surfboard.surfboard = Make("Model", board.transform, Vector3.zero);
    surfboard.surfboard.AddComponent<MeshRenderer>().sharedMaterial = new Material();
    surfboard.riderPosition = Make("RiderPosition", board.transform, Vector3.up);
    Effect<EffectControllerScript>("Foam", board.transform, false);
    surfboard.splashEffect = Effect<EffectControllerScript>("BoardSplash", null, true);
    surfboard.jumpSound = new AudioClip();
    surfboard.splashSound = new AudioClip[] { new AudioClip(), new AudioClip() };

    GameObject waveCollision = Make("WaveCollision", null, Vector3.zero);
    waveCollision.AddComponent<Rigidbody>().useGravity = false;
    waveCollision.AddComponent<BoxCollider>().size = new Vector3(2, 1, 2);
    surfboard.waveCollision = waveCollision.AddComponent<WaveCollisionObjectScript>();
    surfboard.waveCollision.trackObject = board;

    BobScript bob = BuildRider(boardBody, surfboard);

    GameObject shark = Make("Shark", null, new Vector3(0, 0, -10));
    SharkBehaviourScript sharkScript = shark.AddComponent<SharkBehaviourScript>();
    sharkScript.chaseSpeed = 4;
    sharkScript.sharkSound = new AudioClip();
    sharkScript.sharkBite = new AudioClip();
    Make("SharkModel", shark.transform, Vector3.zero).AddComponent<Animator>();

    GameObject waveMesh = Make("WaveMesh", null, Vector3.zero);
    waveMesh.AddComponent<MeshFilter>();
    waveMesh.AddComponent<MeshRenderer>().sharedMaterial = new Material();
    WaveMeshScript waveMeshScript = waveMesh.AddComponent<WaveMeshScript>();
    waveMeshScript.trackObject = board;

    WaveGeneratorScript waveGenerator = Make("WaveGenerator", null, Vector3.zero).AddComponent<WaveGeneratorScript>();
    waveGenerator.advancingWaves = new WaveScript[] { Wave("AdvancingWave", prefabs, WaveScript.EType.Advancing, 20, 1.5f, 2.5f, 6, 9) };
    // A trough coming towards the rider, so obstacles have water to spawn in.
    waveGenerator.retreatingWaves = new WaveScript[] { Wave("RetreatingWave", prefabs, WaveScript.EType.Retreating, 16, -1.5f, -2.5f, -2, -3) };
    // The tidal wave ends where the board starts, and moves faster than the board's least speed.
    WaveScript tidalWave = Wave("TidalWave", null, WaveScript.EType.Tidal, 16, 5, 5, 6, 9);
    tidalWave.transform.position = new Vector3(0, 0, -16);

    GameObject trackSection = Make("TrackSection", prefabs, Vector3.zero);
    trackSection.AddComponent<MeshRenderer>();
    trackSection.AddComponent<TrackScript>();
    TrackGeneratorScript track = Make("TrackGenerator", null, Vector3.zero).AddComponent<TrackGeneratorScript>();
    track.objectPool = Pool("TrackPool", trackSection, 8);
    track.trackObjects = new GameObject[] { board };

    GameObject obstacle = Make("Obstacle", prefabs, Vector3.zero);
    obstacle.AddComponent<BoxCollider>();
    obstacle.AddComponent<ObstacleScript>();
    GameObject token = Make("Token", obstacle.transform, new Vector3(0, 1.5f, 0));
    token.AddComponent<MeshRenderer>();
    BoxCollider tokenTrigger = token.AddComponent<BoxCollider>();
    tokenTrigger.size = new Vector3(2, 6, 2);
    tokenTrigger.isTrigger = true;
    token.AddComponent<CollectibleTokenScript>();
    ObstacleGeneratorScript obstacles = Make("ObstacleGenerator", null, Vector3.zero).AddComponent<ObstacleGeneratorScript>();
    obstacles.maxObstacles = 2;
    obstacles.obstaclePools = new ObjectPoolScript[] { Pool("ObstaclePool", obstacle, 3) };
    obstacles.spawnSafeDistance = 24;
    obstacles.cullSafeDistance = 30;
    obstacles.minDistanceBetweenObstacles = 10;

    GameObject debris = Make("CubeDebris", prefabs, Vector3.zero);
    debris.AddComponent<Rigidbody>();
    debris.AddComponent<CubeDebrisScript>();
    GameObject tokenPop = Make("TokenPop", prefabs, Vector3.zero);
    tokenPop.AddComponent<Rigidbody>();
    GameObject tokenModel = Make("TokenModel", tokenPop.transform, Vector3.zero);
    tokenModel.AddComponent<MeshRenderer>();
    tokenPop.AddComponent<CubeDebrisScript>().child = tokenModel;
    GameObject collectibleEffect = Effect<OneShotEffectScript>("CollectibleEffect", prefabs, false).gameObject;

    GameObject cameraObject = Make("Camera", null, new Vector3(0, 8, -25));
    cameraObject.AddComponent<Camera>().orthographicSize = 21;
    CameraScript gameCamera = cameraObject.AddComponent<CameraScript>();
    gameCamera.objectToTrack = board;
    cameraObject.AddComponent<EnableCameraDepthInForward>();

    GameObject controller = Make("GameController", null, Vector3.zero);
    GameControllerScript controllerScript = controller.AddComponent<GameControllerScript>();
    controllerScript.tutorial = Make("Tutorial", controller.transform, Vector3.zero).AddComponent<UI2DSprite>();
    controllerScript.tutorial.gameObject.SetActive(false);
    controllerScript.awardLabel = Make("AwardLabel", controller.transform, Vector3.zero).AddComponent<UILabel>();

    GameObject alert = Make("AlertPanel", null, Vector3.zero);
    alert.AddComponent<UIPanel>();
    AlertPanelScript alertScript = alert.AddComponent<AlertPanelScript>();
    alertScript.title = Make("Title", alert.transform, Vector3.zero).AddComponent<UILabel>();
    alertScript.description = Make("Description", alert.transform, Vector3.zero).AddComponent<UILabel>();
    alertScript.tickButton = Make("Tick", alert.transform, Vector3.zero);
    alertScript.crossButton = Make("Cross", alert.transform, Vector3.zero);

    // Made last: its Start resets everything above.
    GameSceneScript scene = Make("GameScene", null, Vector3.zero).AddComponent<GameSceneScript>();
    scene.gameCamera = gameCamera;
    scene.tutorialSprite = Blank();
    scene.surfboard = surfboard;
    scene.bob = bob;
    scene.shark = sharkScript;
    scene.waveMesh = waveMeshScript;
    scene.waveGenerator = waveGenerator;
    scene.tidalWave = tidalWave;
    scene.backgroundGenerator = track;
    scene.cubeDebrisPool = Pool("CubeDebrisPool", debris, 6);
    scene.tokenPool = Pool("TokenPool", tokenPop, 3);
    scene.collectibleEffectPool = Pool("CollectibleEffectPool", collectibleEffect, 3);
    scene.terrainMaterialSource = new Material();
    scene.outfitTextures = new Sprite[9];
    scene.surfboardTextures = new Sprite[9];
    scene.hair = new GameObject[9];
    for (int i = 0; i < 9; i++)
    {
      scene.outfitTextures[i] = Blank();
      scene.surfboardTextures[i] = Blank();
      scene.hair[i] = Make("Hair" + (i + 1), prefabs, Vector3.zero);
    }
  }

  static BobScript BuildRider(Rigidbody boardBody, SurfboardScript surfboard)
  {
    GameObject rider = Make("Bob", null, new Vector3(0, 1.6f, 0));
    rider.AddComponent<Rigidbody>().mass = 0.1f;
    rider.AddComponent<Animator>();
    SpringJoint joint = rider.AddComponent<SpringJoint>();
    joint.connectedBody = boardBody;
    joint.spring = 20;
    joint.damper = 1;
    joint.autoConfigureConnectedAnchor = false;
    joint.connectedAnchor = Vector3.up;
    BobScript bob = rider.AddComponent<BobScript>();
    rider.AddComponent<AnimatorAudioController>();
    bob.surfboard = surfboard;
    bob.bodyCollider = Make("Body", rider.transform, Vector3.zero).AddComponent<SphereCollider>();
    bob.bodyCollider.radius = 0.4f;
    FloaterScript floater = Make("Floater", rider.transform, Vector3.zero).AddComponent<FloaterScript>();
    floater.spring = 3;
    floater.waterDrag = new Vector3(0.1f, 0.1f, 0.1f);
    floater.positionalDrag = false;
    bob.model = Make("Model", rider.transform, Vector3.zero);
    bob.model.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material();
    bob.hairNode = Make("HairNode", bob.model.transform, Vector3.up);
    bob.splashEffect = Effect<EffectControllerScript>("RiderSplash", null, true);
    bob.swimEffect = Effect<EffectControllerScript>("SwimEffect", null, true);
    bob.swimPrompt = Make("SwimPrompt", null, Vector3.zero);
    bob.surferFailSound = new AudioClip();
    bob.jumpOnBoardSound = new AudioClip();
    bob.swimmingSound = new AudioClip();
    bob.splashSound = new AudioClip[] { new AudioClip(), new AudioClip() };
    bob.loopSound = new AudioClip();
    bob.thrownSound = new AudioClip();
    bob.tidalWaveSound = new AudioClip();
    return bob;
  }

  static GameObject Make(string name, Transform parent, Vector3 localPosition)
  {
    GameObject go = new GameObject(name);
    go.transform.SetParent(parent, false);
    go.transform.localPosition = localPosition;
    return go;
  }

  static T Effect<T>(string name, Transform parent, bool facing) where T : EffectControllerScript, new()
  {
    GameObject effect = Make(name, parent, Vector3.zero);
    if (facing)
      effect.AddComponent<FaceObjectScript>();
    Make("Particles", effect.transform, Vector3.zero).AddComponent<ParticleSystem>();
    return effect.AddComponent<T>();
  }

  static WaveScript Wave(string name, Transform parent, WaveScript.EType type, float length, float heightEasy, float heightHard, float speedEasy, float speedHard)
  {
    WaveScript wave = Make(name, parent, Vector3.zero).AddComponent<WaveScript>();
    wave.type = type;
    wave.waveLengthEasy = length;
    wave.waveHeightEasy = heightEasy;
    wave.waveHeightHard = heightHard;
    wave.waveSpeedEasy = speedEasy;
    wave.waveSpeedHard = speedHard;
    return wave;
  }

  static ObjectPoolScript Pool(string name, GameObject prefab, int size)
  {
    ObjectPoolScript pool = Make(name, null, Vector3.zero).AddComponent<ObjectPoolScript>();
    pool.prefab = prefab;
    pool.poolSize = size;
    return pool;
  }

  static Sprite Blank()
  {
    return new Sprite { texture = new Texture2D(1, 1) };
  }
}
