// Stand-in for the Unity engine's audio, animation, camera, rendering and particle types
// (UnityEngine, UnityEngine.Rendering). Nothing is drawn or heard: each keeps the plain state that
// the game sets and reads. Art in the scenes is blank placeholders.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
  public class AudioClip : Object
  {
  }

  public class AudioSource : Behaviour
  {
    public float volume = 1;

    public bool isPlaying { get; private set; }

    /// <summary>The clips played once, for the host to read, since nothing is heard here.</summary>
    public readonly List<AudioClip> oneShots = new List<AudioClip>();

    public void Play() { isPlaying = true; }

    public void Stop() { isPlaying = false; }

    public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); }
  }

  public static class AudioListener
  {
    public static bool pause;
  }

  public class Animator : Behaviour
  {
    readonly HashSet<string> triggers = new HashSet<string>();

    public void SetTrigger(string name) { triggers.Add(name); }

    public void ResetTrigger(string name) { triggers.Remove(name); }
  }

  public enum DepthTextureMode
  {
    None = 0,
    Depth = 1
  }

  public class Camera : Behaviour
  {
    public float orthographicSize = 5;
    public DepthTextureMode depthTextureMode;
  }

  public class Texture : Object
  {
  }

  public class Texture2D : Texture
  {
    public Texture2D(int width, int height) { }
  }

  public class Sprite : Object
  {
    public Texture2D texture;
  }

  public class Material : Object
  {
    public Texture mainTexture;

    public Material() { }

    public Material(Material source) { mainTexture = source.mainTexture; }
  }

  public class Renderer : Component
  {
    Material ownMaterial;

    public Material sharedMaterial;
    public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

    /// <summary>As Unity: the first use makes this renderer its own copy of the shared material.</summary>
    public Material material
    {
      get
      {
        if (ownMaterial == null)
          sharedMaterial = ownMaterial = new Material(sharedMaterial);
        return ownMaterial;
      }
    }
  }

  public class MeshRenderer : Renderer
  {
  }

  public class SkinnedMeshRenderer : Renderer
  {
  }

  public class Mesh : Object
  {
    public Vector3[] vertices;
    public Vector2[] uv;
    public int[] triangles;
    public Vector3[] normals;

    public void RecalculateNormals() { }

    public void RecalculateBounds() { }
  }

  public class MeshFilter : Component
  {
    public Mesh mesh;
  }

  public class ParticleSystem : Component
  {
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; }

    public void Stop() { isPlaying = false; }
  }
}

namespace UnityEngine.Rendering
{
  public enum ShadowCastingMode
  {
    Off,
    On,
    TwoSided
  }
}
