/*
 * Each fact starts from the intro that the GameTest constructor reaches and drives the game with
 * text commands through Run. It advances time with Program.Frames, with the input held or
 * released, and uses Until to wait for a condition within a frame budget. It then asserts on the
 * state of the scene, rider, board, controller, camera, ads and pools. Most play facts call Play
 * to reach Normal and StopTidalWave so that the tidal wave cannot end the run while the rider is
 * steered into a case.
 */
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

/// <summary>One test for each of the game's jobs, through the scenes and commands of the example.</summary>
public class JobTests : GameTest
{
  /// <summary>
  /// Runs no command at all, so it checks only what the constructor's Program.Start leaves behind:
  /// both config singletons are set and the game scene has settled in IntroOnStart.
  /// </summary>
  [Fact]
  public void Start_ConfigSceneLoadsGameSceneWhichMovesFromSetupToIntro()
  {
    Assert.True(ConfigCommonScript.instance != null);
    Assert.True(AdControllerScript.instance != null);
    Assert.Equal(GameSceneScript.EState.IntroOnStart, Scene.GetState());
  }

  [Fact]
  public void TapToStart_CameraEasesToPlayAndCountdownWaitsForTutorial()
  {
    // The first tap leaves the intro for Start and shows the tutorial, which holds the countdown
    // back.
    Run("tap");
    Assert.Equal(GameSceneScript.EState.Start, Scene.GetState());
    Assert.True(Controller.IsTutorialDisplayed());
    // The intro size is kept so the camera ease can be measured. After 120 frames the size must
    // have grown by at least 1 but still fall short of cameraSizeEasy, and the state must still be
    // Start.
    float introSize = Scene.gameCamera.size;

    Run("wait:120");
    Assert.Equal(GameSceneScript.EState.Start, Scene.GetState());
    Assert.InRange(Scene.gameCamera.size, introSize + 1, Scene.cameraSizeEasy - 0.01f);

    // The second tap hides the tutorial. The countdown is then bracketed: still Start after 50
    // frames and Normal after 62, which is the wait Play uses.
    Run("tap");
    Assert.False(Controller.IsTutorialDisplayed());
    Run("wait:50");
    Assert.Equal(GameSceneScript.EState.Start, Scene.GetState());
    Run("wait:12");
    Assert.Equal(GameSceneScript.EState.Normal, Scene.GetState());
    Assert.Equal(BobScript.EState.Standing, Bob.GetState());
  }

  [Fact]
  public void Surf_HoldingDrivesTheBoardAndTheScoreIsTheDistance()
  {
    // Sixty frames with the input held must leave the rider paddling or surfing, the board effect
    // and surf sound running, and the board past z = 2.
    Play();
    StopTidalWave();
    Program.Frames(60, true);

    Assert.Contains(Bob.GetState(), new[] { BobScript.EState.Paddling, BobScript.EState.Surfing });
    Assert.True(Playing(Board.GetComponentInChildren<EffectControllerScript>(true)));
    Assert.True(Board.surfSound.isPlaying && Board.surfSound.volume > 0);
    Assert.True(Board.transform.position.z > 2);
    // The score is the board's z rounded down, so a board at z = 5.7 scores 5.
    Assert.Equal(Mathf.FloorToInt(Board.transform.position.z), Scene.Score());
    Assert.True(Scene.Difficulty() > 0);

    // Two released frames are enough to bring the rider back to Standing and stop the board
    // effect.
    Program.Frames(2, false);
    Assert.Equal(BobScript.EState.Standing, Bob.GetState());
    Assert.False(Playing(Board.GetComponentInChildren<EffectControllerScript>(true)));
  }

  [Fact]
  public void AirAndLoop_AFullFlipPaysALoopTokenAndLandingSplashes()
  {
    Play();
    StopTidalWave();
    // Board and rider are lifted 30 together, so the board is in the air within 20 frames and one
    // released frame later the rider is Jumping.
    Board.transform.position += Vector3.up * 30;
    Bob.transform.position += Vector3.up * 30;
    Assert.True(Until(() => Board.GetState() == SurfboardScript.EState.InAir, 20));
    Program.Frames(1, false);
    Assert.Equal(BobScript.EState.Jumping, Bob.GetState());

    // Holding the input in the air must pay a token within 150 frames, labelled LOOP, with exactly
    // one token pop and one collectible effect taken from their pools.
    Assert.True(Until(() => Controller.tokens > 0, 150, true));
    Assert.Equal("+1 LOOP", Controller.awardLabel.text);
    Assert.Single(Scene.tokenPool.GetAllActiveObjectsList());
    Assert.Single(Scene.collectibleEffectPool.GetAllActiveObjectsList());

    // After landing, the splash plays, and 60 frames later the collectible effect has gone back to
    // its pool.
    Assert.True(Until(() => Board.GetState() == SurfboardScript.EState.OnWater, 200));
    Assert.True(Playing(Board.splashEffect));
    Program.Frames(60, false);
    Assert.Empty(Scene.collectibleEffectPool.GetAllActiveObjectsList());
  }

  [Fact]
  public void Wipeout_RiderThrownFromUpturnedBoardSwimsBackAndClimbsOn()
  {
    Play();
    StopTidalWave();
    // An upside-down board throws the rider on the next frame, and the rider has no SpringJoint
    // while thrown.
    Board.transform.rotation = Quaternion.Euler(180, 0, 0);
    Program.Frames(1, false);
    Assert.Equal(BobScript.EState.Thrown, Bob.GetState());
    Assert.True(Bob.GetComponent<SpringJoint>() == null);

    // Within 120 frames the rider is swimming, with the splash playing and the swim prompt shown.
    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Swimming, 120));
    Assert.True(Playing(Bob.splashEffect));
    Assert.True(Bob.swimPrompt.activeSelf);

    // With the rider 3 ahead of the board, after 10 frames the swim effect must face along its
    // faceWorldVector. A dot product above 0.999 means the two directions agree.
    PutRiderAhead(3);
    Program.Frames(10, false);
    Assert.True(Vector3.Dot(Bob.swimEffect.transform.forward, Bob.swimEffect.GetComponent<FaceObjectScript>().faceWorldVector) > 0.999f);
    // The z gap is measured before one tap. Thirty frames later it must have shrunk by more than
    // 0.3, so a tap swims the rider toward the board.
    float gap = Bob.transform.position.z - Board.transform.position.z;
    Run("tap");
    Program.Frames(30, false);
    Assert.True(Bob.transform.position.z - Board.transform.position.z < gap - 0.3f);

    // Up to ten taps, 10 frames apart, stopping once the rider leaves Swimming. Within 60 more
    // frames the rider stands again with the SpringJoint back and the board upright.
    for (int taps = 0; taps < 10 && Bob.GetState() == BobScript.EState.Swimming; taps++)
      Run("tap", "wait:10");
    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Standing, 60));
    Assert.True(Bob.GetComponent<SpringJoint>() != null);
    Assert.True(Board.transform.up.y > 0);
  }

  [Fact]
  public void Shark_ChasesASwimmingRiderAndBitesWithinReach()
  {
    Play();
    StopTidalWave();
    Board.transform.rotation = Quaternion.Euler(180, 0, 0);
    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Swimming, 120));
    // Six ahead of the board, the shark must chase before it can bite. Within 600 frames the rider
    // is dead with the shark less than 2 away.
    PutRiderAhead(6);

    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Dead, 600));
    Assert.True((Scene.shark.transform.position - Bob.transform.position).magnitude < 2);
    // The scene reaches End one frame after the death.
    Program.Frames(1, false);
    Assert.Equal(GameSceneScript.EState.End, Scene.GetState());
  }

  [Fact]
  public void TidalWave_RiderWhoFallsBehindDiesAndATapStartsOver()
  {
    // Without StopTidalWave and with no input, the tidal wave catches the idle rider within 600
    // frames. At the end the rider's TidalWaveTValue is below 0.5 and time runs at a tenth.
    Play();
    Assert.True(Until(() => Scene.GetState() == GameSceneScript.EState.End, 600));
    Assert.Equal(BobScript.EState.Dead, Bob.GetState());
    Assert.True(Scene.waveGenerator.TidalWaveTValue(Bob.transform.position) < 0.5f);
    Assert.Equal(0.1f, Time.timeScale);

    // A tap from End returns to Intro with full time scale and the rider in Warmup, and a further
    // tap starts again.
    Run("tap");
    Assert.Equal(GameSceneScript.EState.Intro, Scene.GetState());
    Assert.Equal(1.0f, Time.timeScale);
    Assert.Equal(BobScript.EState.Warmup, Bob.GetState());
    Run("tap");
    Assert.Equal(GameSceneScript.EState.Start, Scene.GetState());
  }

  [Fact]
  public void Obstacles_SpawnAheadInWaterAndRidingThroughTheirTokenPaysABonus()
  {
    Play();
    StopTidalWave();
    // Uses the first obstacle pool of the first generator found. Exactly one obstacle is active at
    // the start of play, more than 20 ahead of the rider and below y = 0.
    ObjectPoolScript pool = Object.FindObjectsOfType<ObstacleGeneratorScript>()[0].obstaclePools[0];
    GameObject obstacle = pool.GetAllActiveObjectsList().Single();
    Assert.True(obstacle.transform.position.z > Bob.transform.position.z + 20);
    Assert.True(obstacle.transform.position.y < 0);

    // Riding with the input held reaches it within 300 frames. Its token pays with a BONUS label
    // and the obstacle is deactivated.
    Assert.True(Until(() => Controller.tokens > 0, 300, true));
    Assert.Equal("+1 BONUS", Controller.awardLabel.text);
    Assert.False(obstacle.activeSelf);

    // Once a new obstacle is active, one moved 100 ahead of the rider is gone from the active list
    // after a single frame.
    Assert.True(Until(() => pool.GetAllActiveObjectsList().Count > 0, 300));
    GameObject far = pool.GetAllActiveObjectsList()[0];
    far.transform.position = Bob.transform.position + Vector3.forward * 100;
    Program.Frames(1, false);
    Assert.DoesNotContain(far, pool.GetAllActiveObjectsList());
  }

  [Fact]
  public void Waves_GeneratorKeepsOneOfEachAndTheMeshAndCollisionFollowTheSurface()
  {
    // The move into the intro resets the waves, and the retreating one comes back a frame later.
    Program.Frames(1, false);
    // Exactly one wave of each of the three types exists after that frame.
    WaveGeneratorScript generator = Scene.waveGenerator;
    Assert.Single(generator.waves, w => w.type == WaveScript.EType.Advancing);
    Assert.Single(generator.waves, w => w.type == WaveScript.EType.Retreating);
    Assert.Single(generator.waves, w => w.type == WaveScript.EType.Tidal);

    WaveScript retreating = generator.waves.Single(w => w.type == WaveScript.EType.Retreating);
    float retreatingZ = retreating.transform.position.z;
    WaveScript advancing = generator.waves.Single(w => w.type == WaveScript.EType.Advancing);
    // Moving the advancing wave 200 ahead removes it on the next frame. Unity's equality makes a
    // destroyed component compare equal to null.
    advancing.SetPosition(Vector3.forward * 200);
    Program.Frames(1, false);
    Assert.True(advancing == null);
    Assert.DoesNotContain(generator.waves, w => w.type == WaveScript.EType.Advancing);
    // The replacement is awaited for timeBetweenWaves seconds at 60 frames a second, so a value of
    // 2 waits 120 frames.
    Program.Frames((int)(generator.timeBetweenWaves * 60), false);
    Assert.Single(generator.waves, w => w.type == WaveScript.EType.Advancing);
    // Waves only move in play.
    Assert.Equal(retreatingZ, retreating.transform.position.z);

    // Into the trough ahead, where the sea is below zero.
    Board.transform.position = new Vector3(0, 0.6f, 26);
    // After 30 frames the board's wave collision object sits in the trough below -0.5, matching
    // GetHeightAtPosition to 3 decimals.
    Program.Frames(30, false);
    Vector3 collision = Board.waveCollision.transform.position;
    Assert.True(collision.y < -0.5f);
    Assert.Equal(generator.GetHeightAtPosition(collision), collision.y, 3);
    Mesh mesh = Scene.waveMesh.GetComponent<MeshFilter>().mesh;
    // Vertex i*3+1 is read as a top vertex for i = 0, 50 and 75. Its world spot for the height
    // lookup is the local vertex plus the mesh object's position, while its local y is what must
    // equal the surface height.
    foreach (int i in new[] { 0, 50, 75 })
    {
      Vector3 top = mesh.vertices[i * 3 + 1] + Scene.waveMesh.transform.position;
      Assert.Equal(generator.GetHeightAtPosition(top), mesh.vertices[i * 3 + 1].y, 3);
    }
  }

  [Fact]
  public void Track_SectionsAreKeptAroundTheBoard()
  {
    // Sections the pool had no object for are made once objects come back.
    TrackGeneratorScript track = Scene.backgroundGenerator;
    ObjectPoolScript pool = track.objectPool;
    // Gives the z of each active section in sorted order, so two windows compare as plain arrays.
    float[] Sections()
    {
      return pool.GetAllActiveObjectsList().Select(s => s.transform.position.z).OrderBy(s => s).ToArray();
    }
    Program.Frames(1, false);
    float[] window = Sections();
    track.Reset();
    // With poolSize - 1 objects held after Reset, only one is free, so a pool of 8 leaves 7 held.
    // Releasing them lets the next frame rebuild exactly the window saved before Reset.
    GameObject[] held = Enumerable.Range(1, pool.poolSize - 1).Select(i => pool.GetFreeObject(false)).ToArray();
    Program.Frames(1, false);
    System.Array.ForEach(held, pool.ReleaseObject);
    Program.Frames(1, false);
    Assert.Equal(window, Sections());

    Play();
    StopTidalWave();
    // After 150 held frames the board is past three spacings. One section must lie within half a
    // spacing plus 0.5 of it, and all must lie from sectionsBehind+1 spacings behind to
    // sectionsAhead+2 ahead. With spacing 10, 2 behind and 3 ahead at z = 45, that range is 15 to
    // 95.
    Program.Frames(150, true);
    float z = Board.transform.position.z;
    Assert.True(z > 3 * track.spacing);

    float[] sections = Sections();
    Assert.Contains(sections, s => Mathf.Abs(s - z) <= track.spacing * 0.5f + 0.5f);
    Assert.All(sections, s => Assert.InRange(s, z - (track.sectionsBehind + 1) * track.spacing, z + (track.sectionsAhead + 2) * track.spacing));
  }

  [Fact]
  public void Camera_FollowsTheBoardAndEasesToThePlayOffset()
  {
    CameraScript camera = Scene.gameCamera;
    // In the intro the camera's z is the board's z plus introCameraOffset.z.
    Assert.Equal(Board.transform.position.z + Scene.introCameraOffset.z, camera.transform.position.z, 3);

    Play();
    // In play the offset has eased from the intro offset toward originalOffsetToObject: it is now
    // nearer to it than the intro offset was.
    Vector3 offset = camera.offsetToObject;
    Assert.True((offset - camera.originalOffsetToObject).magnitude < (Scene.introCameraOffset - camera.originalOffsetToObject).magnitude);
    Program.Frames(60, true);
    // After 60 held frames the camera follows at the board's z plus its current offset, to one
    // decimal.
    Assert.Equal(Board.transform.position.z + camera.offsetToObject.z, camera.transform.position.z, 1);
  }

  [Fact]
  public void Outfits_ShopItemSetsSkinHairAndBoard()
  {
    // shopitem3 selects index 2 of both texture arrays and the Hair3 child, so item n maps to
    // index n - 1.
    Run("outfit:shopitem3");
    Assert.Same(Scene.outfitTextures[2].texture, Bob.GetComponentInChildren<SkinnedMeshRenderer>(true).material.mainTexture);
    Assert.Same(Scene.surfboardTextures[2].texture, Board.GetComponentInChildren<MeshRenderer>(true).material.mainTexture);
    Assert.Equal("Hair3", Bob.hairNode.transform.GetChild(0).gameObject.name);
  }

  [Fact]
  public void Ads_BannerInterstitialAndVideosForTokensOrContinue()
  {
    AdControllerScript ads = AdControllerScript.instance;
    // Banner display follows HZBannerAd.showing. The interstitial call returns true and writes its
    // name to the console, which Logged captures.
    ads.EnableBannerAds(true);
    Assert.True(HZBannerAd.showing);
    ads.EnableBannerAds(false);
    Assert.False(HZBannerAd.showing);
    Assert.Contains("DisplayInterstitialAd", Logged(() => Assert.True(ads.DisplayInterstitialAd())));

    // Starting from zero tokens, a tokens video pays exactly rewardForVideoAd.
    Assert.True(ads.VideoAdReady());
    Run("video:tokens");
    Assert.Equal(ConfigCommonScript.instance.rewardForVideoAd, Controller.tokens);

    Play();
    Assert.True(Until(() => Scene.GetState() == GameSceneScript.EState.End, 600));
    Assert.True(ads.VideoAdReady());
    // From End, a continue video returns the scene to Normal at full time scale with the rider
    // climbing. It also sets the tidal wave's TidalWaveTValue at the rider to 1, and the rider
    // stands within 30 frames.
    Run("video:continue");
    Assert.Equal(GameSceneScript.EState.Normal, Scene.GetState());
    Assert.Equal(BobScript.EState.Climb, Bob.GetState());
    Assert.Equal(1.0f, Time.timeScale);
    Assert.True(Scene.waveGenerator.TidalWaveTValue(Bob.transform.position) == 1);
    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Standing, 30));
  }

  [Fact]
  public void AlertPanel_FadesInCallsBackOnceAndFadesOut()
  {
    AlertPanelScript alert = AlertPanelScript.instance;
    int ticks = 0;
    // With a null cross callback, only the tick button is shown.
    alert.Alert("Title", "Text", () => ticks++, null);
    Assert.True(alert.tickButton.activeSelf);
    Assert.False(alert.crossButton.activeSelf);

    // Within 90 frames the panel is fully on at alpha 1. A second OnTick does not call back again,
    // so ticks stays at 1.
    Assert.True(Until(() => alert.state == AlertPanelScript.EState.On, 90));
    Assert.Equal(1.0f, alert.GetComponent<UIPanel>().alpha);
    alert.OnTick();
    alert.OnTick();
    Assert.Equal(1, ticks);

    // The panel then fades off and deactivates its own object.
    Assert.True(Until(() => alert.state == AlertPanelScript.EState.Off, 90));
    Assert.False(alert.gameObject.activeSelf);

    // An alert opened from a button's callback fades in.
    alert.Alert("Title", "Text", null, () => alert.Alert("Next", "Text", () => ticks++, null));
    Assert.True(Until(() => alert.state == AlertPanelScript.EState.On, 90));
    // The cross callback opens a second alert while the first closes, and the panel still reaches
    // On showing the new title.
    alert.OnCross();
    Assert.True(Until(() => alert.state == AlertPanelScript.EState.On, 90));
    Assert.Equal("Next", alert.title.text);
  }

  [Fact]
  public void AnimationEventSounds_PlayThroughTheSoundController()
  {
    // PlaySound sends the clip to the config object's AudioSource as a one-shot, while a null clip
    // adds nothing.
    AudioSource speaker = ConfigCommonScript.instance.GetComponent<AudioSource>();
    AudioClip clip = new AudioClip();
    AnimatorAudioController events = Bob.GetComponent<AnimatorAudioController>();
    events.PlaySound(clip);
    Assert.Same(clip, speaker.oneShots.Last());

    int played = speaker.oneShots.Count;
    events.PlaySound(null);
    Assert.Equal(played, speaker.oneShots.Count);
  }

  [Fact]
  public void CubeDebris_BorrowsAChildShrinksItAndGivesItBack()
  {
    ObjectPoolScript pool = Scene.cubeDebrisPool;
    // A pooled debris object borrows a piece that sits under another parent with a non-unit local
    // position and scale.
    CubeDebrisScript debris = pool.GetFreeObject(false).GetComponent<CubeDebrisScript>();
    GameObject owner = new GameObject("Wall");
    GameObject piece = new GameObject("Piece");
    piece.transform.SetParent(owner.transform, false);
    piece.transform.localPosition = new Vector3(1, 2, 3);
    piece.transform.localScale = Vector3.one * 2;
    int finished = 0;

    // Reset, SetPool and then SetChild. After SetChild the piece is parented under the debris.
    debris.Reset();
    debris.SetPool(pool);
    debris.SetChild(piece, owner, () => finished++);
    Assert.Same(debris.transform, piece.transform.parent);
    // After 75 frames the piece has shrunk. When the callback fires once, the piece is back under
    // its owner with its position and scale restored, and the debris is inactive and out of the
    // pool's active list.
    Program.Frames(75, false);
    Assert.True(piece.transform.localScale.x < 2);

    Assert.True(Until(() => finished == 1, 60));
    Assert.Same(owner.transform, piece.transform.parent);
    Assert.Equal(new Vector3(1, 2, 3), piece.transform.localPosition);
    Assert.Equal(Vector3.one * 2, piece.transform.localScale);
    Assert.DoesNotContain(debris.gameObject, pool.GetAllActiveObjectsList());
    Assert.False(debris.gameObject.activeSelf);
  }
}
