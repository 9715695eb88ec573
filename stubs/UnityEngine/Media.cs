// Stand-in for Unity's rendering, sound and animation components (UnityEngine: Camera, Renderer, MeshRenderer,
// SkinnedMeshRenderer, Material, Texture2D, Sprite, TextMesh, AudioSource, AudioClip, AudioListener, Animator,
// ParticleSystem, Gizmos). Nothing is drawn or heard: they keep what they were told; a played sound prints a line.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;

        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = { new Material() };

        public Material material
        {
            // Returns the Material object itself, so a change reaches any renderer given the same
            // Material. Unity gives the renderer its own copy on first access.
            get => materials[0];
            set => materials[0] = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        /// <summary>
        /// Weights are kept for indexes 0 to 15 whatever the mesh. In Unity, the mesh sets how many
        /// blend shapes there are.
        /// </summary>
        readonly float[] blendShapes = new float[16];

        public void SetBlendShapeWeight(int index, float value) => blendShapes[index] = value;

        public float GetBlendShapeWeight(int index) => blendShapes[index];
    }

    public class Camera : Behaviour
    {
        public float[] layerCullDistances { get; set; } = new float[32];
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Print(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot, float volumeScale) => Print(oneShot);

        static void Print(AudioClip sound)
        {
            if (sound != null && AudioListener.volume > 0)
            {
                Host.Out.WriteLine("sound: " + sound.name);
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var ch in name)
                {
                    hash = (hash ^ ch) * 16777619;
                }

                return hash;
            }
        }

        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetInteger(int id, int value) => parameters[id] = value;
        public void SetTrigger(int id) => parameters[id] = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        // Gizmos are drawn in the editor only; a player draws nothing.
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
