// Stand-in of Unity's components and assets, not Unity: no renderer, physics or sound device is rebuilt;
// each records what it is told, the camera maps screen points and the raycast finds the piece under them.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;

        public Ray(Vector3 origin)
        {
            this.origin = origin;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Collider : Component { }

    public class Camera : Component
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            // Returns the first active object's camera whatever its tag; Unity returns only an
            // enabled camera tagged MainCamera.
            get { return EngineHost.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        // An orthographic camera looking along +z.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // Always orthographic and unrotated here; Unity follows the camera's projection and
            // rotation.
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + (pos.x - Screen.width / 2f) * unit, p.y + (pos.y - Screen.height / 2f) * unit, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(Screen.width / 2f + (pos.x - p.x) / unit, Screen.height / 2f + (pos.y - p.y) / unit, 0);
        }
    }

    public static class Physics
    {
        // Hits the nearest active object whose 1x1 collider lies around the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Treats every collider as a 1x1 square around its position and ignores the ray's
            // direction; Unity tests the collider's real shape along the ray.
            hitInfo = new RaycastHit();
            Collider nearest = EngineHost.Objects
                .Where(o => o.activeInHierarchy && o.GetComponent<Collider>() != null)
                .Where(o => Math.Abs(o.transform.position.x - ray.origin.x) <= 0.5f && Math.Abs(o.transform.position.y - ray.origin.y) <= 0.5f && o.transform.position.z >= ray.origin.z)
                .OrderBy(o => o.transform.position.z)
                .Select(o => o.GetComponent<Collider>()).FirstOrDefault();
            hitInfo.collider = nearest;
            return nearest != null;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component Clone()
        {
            Renderer copy = (Renderer)base.Clone();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Reads only the size from the PNG header.
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24)
                return false;
            // Reads only width and height and fails only on data under 24 bytes, while Unity
            // decodes the pixels and returns false on data it cannot read.
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        // Reads Resources/<path>.png beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (typeof(T) != typeof(Texture2D) || !File.Exists(file))
                return null;
            Texture2D texture = new Texture2D(0, 0);
            texture.LoadImage(File.ReadAllBytes(file));
            return texture as T;
        }
    }

    public class Animator : Component
    {
        public string playedState { get; private set; }

        public void Play(string stateName)
        {
            playedState = stateName;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume;
        public float pitch;
        public bool loop;
        public bool mute;
        public int timesPlayed { get; private set; }

        public void Play()
        {
            timesPlayed++;
            EngineHost.played.Add(this);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 force { get; private set; }

        public void AddForce(Vector2 force)
        {
            // Only sums the forces; unlike Unity, nothing moves.
            this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text = "";
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    // Stand-in of the Unity Ads service, not rebuilt: always ready, shows nothing but a line,
    // and reports that a rewarded ad ran to its end.
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show(string placementId)
        {
            Console.WriteLine("[ad: " + placementId + "]");
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Show(placementId);
            showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
