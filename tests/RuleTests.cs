/*
 * Each fact checks a rule or error path: loading the game scene alone, how wave heights combine,
 * an exhausted effect pool, reuse of a pooled token pop, the NoAds preference and a zero ad
 * interval, alert buttons pressed while fading, the shark's reach and an unknown shop item.
 */
using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
  [Fact]
  public void GameSceneStartedAloneLoadsConfigSceneAndComesBack()
  {
    // Engine.Clear drops what the constructor set up. One frame after loading GameScene alone, the
    // config exists but the game scene does not, and two frames later the game scene is back in
    // IntroOnStart.
    Engine.Clear();
    Scenes.Register();
    SceneManager.LoadScene("GameScene");
    Program.Frames(1, false);
    Assert.True(ConfigCommonScript.instance != null);
    Assert.True(GameSceneScript.instance == null);

    Program.Frames(2, false);
    Assert.Equal(GameSceneScript.EState.IntroOnStart, Scene.GetState());
  }

  [Fact]
  public void SurfaceHeight_WavesAddMultipliersScaleAndTheTidalWaveBlendsIn()
  {
    WaveGeneratorScript generator = Scene.waveGenerator;
    // With the list cleared, two plain waves of heights 1 and 2 at z = 0 sum to 3 at z = 5. A
    // multiplier wave of 0.5 then scales that sum to 1.5.
    generator.waves.Clear();
    Vector3 at = new Vector3(0, 0, 5);
    generator.waves.Add(Wave(WaveScript.EType.Advancing, false, 1, 0));
    generator.waves.Add(Wave(WaveScript.EType.Retreating, false, 2, 0));
    Assert.Equal(3, generator.GetHeightAtPosition(at), 4);

    generator.waves.Add(Wave(WaveScript.EType.Advancing, true, 0.5f, 0));
    Assert.Equal(1.5f, generator.GetHeightAtPosition(at), 4);

    // A tidal wave at half its height here takes half of the others' place.
    generator.waves.Add(Wave(WaveScript.EType.Tidal, false, 4, 5 - 10.0f / 6));
    // Traced: 0.5 of the others' 1.5 plus half the tidal height of 4 gives 0.75 + 2 = 2.75.
    Assert.Equal(0.5f * 1.5f + 2, generator.GetHeightAtPosition(at), 4);
  }

  /// <summary>
  /// Only the easy wave length is set, to 10, and both heights get the given value.
  /// </summary>
  static WaveScript Wave(WaveScript.EType type, bool multiplier, float height, float z)
  {
    WaveScript wave = new GameObject("Wave").AddComponent<WaveScript>();
    wave.type = type;
    wave.multiplierWave = multiplier;
    wave.waveLengthEasy = 10;
    wave.waveHeightEasy = wave.waveHeightHard = height;
    wave.SetPosition(new Vector3(0, 0, z));
    return wave;
  }

  [Fact]
  public void EmptyEffectPoolSkipsTheEffectButStillPaysTheLoop()
  {
    ObjectPoolScript effects = Scene.collectibleEffectPool;
    // Every object of the effect pool is taken, so the next request returns null. Loop must still
    // pay one token and set the LOOP label, and the active count stays at poolSize.
    for (int i = 0; i < effects.poolSize; i++)
      Assert.True(effects.GetFreeObject(false) != null);
    Assert.True(effects.GetFreeObject(false) == null);

    Bob.Loop();
    Assert.Equal(1, Controller.tokens);
    Assert.Equal("+1 LOOP", Controller.awardLabel.text);
    Assert.Equal(effects.poolSize, effects.GetAllActiveObjectsList().Count);
  }

  [Fact]
  public void TokenPopIsFullSizeOnEveryUse()
  {
    // The pop's child shrinks to zero by the time the pop deactivates. When the same pooled pop is
    // reused, two frames restore its full scale.
    Scene.GenerateToken(Vector3.zero, "LOOP");
    GameObject pop = Scene.tokenPool.GetAllActiveObjectsList()[0];
    Transform child = pop.GetComponent<CubeDebrisScript>().child.transform;
    Vector3 full = child.localScale;
    Assert.True(Until(() => !pop.activeSelf, 120));
    Assert.Equal(Vector3.zero, child.localScale);

    Scene.GenerateToken(Vector3.zero, "LOOP");
    Assert.Same(pop, Scene.tokenPool.GetAllActiveObjectsList()[0]);
    Program.Frames(2, false);
    Assert.Equal(full, child.localScale);
  }

  [Fact]
  public void NoAdsBoughtSuspendsAdsForGood()
  {
    Engine.Clear();
    // NoAds is set before Launch. After that, neither enabling banners nor lifting the suspension
    // shows a banner, and the interstitial returns true without logging.
    PlayerPrefs.SetInt("NoAds", 1);
    Program.Launch();
    AdControllerScript ads = AdControllerScript.instance;

    ads.EnableBannerAds(true);
    Assert.False(HZBannerAd.showing);
    ads.SuspendAllAdvertising(false);
    Assert.False(HZBannerAd.showing);
    Assert.DoesNotContain("DisplayInterstitialAd", Logged(() => Assert.True(ads.DisplayInterstitialAd())));
  }

  [Fact]
  public void AdIntervalZeroGivesNoAds()
  {
    // With adInterval 0, no video is ready, a tokens video pays nothing and the interstitial logs
    // nothing.
    DramemexConfigControllerScript.instance.adInterval = 0;
    AdControllerScript ads = AdControllerScript.instance;

    Assert.False(ads.VideoAdReady());
    Run("video:tokens");
    Assert.Equal(0, Controller.tokens);
    Assert.DoesNotContain("DisplayInterstitialAd", Logged(() => Assert.True(ads.DisplayInterstitialAd())));
  }

  [Fact]
  public void AlertButtonsDoNothingWhileFading()
  {
    AlertPanelScript alert = AlertPanelScript.instance;
    int calls = 0;
    alert.Alert("Title", "Text", () => calls++, () => calls++);
    // Ten frames into the fade-in, both buttons are ignored and the state stays FadeOn. Once On, a
    // cross starts the fade-off and a tick 10 frames later is ignored, so calls ends at 1.
    Program.Frames(10, false);
    alert.OnTick();
    alert.OnCross();
    Assert.Equal(0, calls);
    Assert.Equal(AlertPanelScript.EState.FadeOn, alert.state);

    Assert.True(Until(() => alert.state == AlertPanelScript.EState.On, 90));
    alert.OnCross();
    Program.Frames(10, false);
    alert.OnTick();
    Assert.Equal(1, calls);
    Assert.Equal(AlertPanelScript.EState.FadeOff, alert.state);
  }

  [Fact]
  public void SharkBitesOnlyWithinReachOfASwimmingRider()
  {
    Play();
    StopTidalWave();
    SharkBehaviourScript shark = Scene.shark;
    // With chaseSpeed 0 the shark stays where it is put. At 3 ahead it does not bite in 30 frames,
    // and at 1.5 ahead it kills the rider on the next frame.
    shark.chaseSpeed = 0;
    Board.transform.rotation = Quaternion.Euler(180, 0, 0);
    Assert.True(Until(() => Bob.GetState() == BobScript.EState.Swimming, 120));
    PutRiderAhead(6);
    Program.Frames(2, false);

    shark.transform.position = Bob.transform.position + Vector3.forward * 3;
    Program.Frames(30, false);
    Assert.Equal(BobScript.EState.Swimming, Bob.GetState());

    shark.transform.position = Bob.transform.position + Vector3.forward * 1.5f;
    Program.Frames(1, false);
    Assert.Equal(BobScript.EState.Dead, Bob.GetState());
  }

  [Fact]
  public void UnknownShopItemGivesTheFirstOutfit()
  {
    // An unknown item after shopitem5 falls back to the index 0 textures and a single Hair1 child,
    // so the earlier hair is replaced rather than added to.
    Run("outfit:shopitem5", "outfit:nosuchitem");
    Assert.Same(Scene.outfitTextures[0].texture, Bob.GetComponentInChildren<SkinnedMeshRenderer>(true).material.mainTexture);
    Assert.Same(Scene.surfboardTextures[0].texture, Board.GetComponentInChildren<MeshRenderer>(true).material.mainTexture);
    Assert.Equal(1, Bob.hairNode.transform.childCount);
    Assert.Equal("Hair1", Bob.hairNode.transform.GetChild(0).gameObject.name);
  }
}
