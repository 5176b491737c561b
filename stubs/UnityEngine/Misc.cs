// Stand-in for Unity's smaller parts: Camera, Animation, assets, Resources, layers, Application, Network, attributes.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    public float fieldOfView = 60f, aspect = 1.6f, orthographicSize = 5f;
    public bool orthographic;
    public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

    // View size at depth z; the camera looks toward +z.
    Vector2 Span(float z) {
        float h = orthographic ? 2 * orthographicSize : 2 * z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        return new(h * aspect, h);
    }
    /// <summary>
    /// Unity projects through the camera's rotation and projection; this stub ignores rotation and
    /// measures the offset along the world axes, so it matches Unity only for a camera that is not
    /// rotated.
    /// </summary>
    public Vector3 WorldToViewportPoint(Vector3 position) {
        var d = position - transform.position;
        var s = Span(d.z);
        return new(0.5f + d.x / s.x, 0.5f + d.y / s.y, d.z);
    }
    public Vector3 ViewportToWorldPoint(Vector3 position) {
        var s = Span(position.z);
        return transform.position + new Vector3((position.x - 0.5f) * s.x, (position.y - 0.5f) * s.y, position.z);
    }
}

// Plays nothing; keeps which clip name is playing.
public class Animation : Behaviour
{
    public AnimationClip clip;
    public bool playAutomatically = true;
    string playing;
    public void Play() { if (clip != null) playing = clip.name; }
    public void Play(string animation) => playing = animation;
    public void Stop() => playing = null;
    public bool IsPlaying(string name) => playing != null && playing == name;
    void OnEnable() { if (playAutomatically && clip != null) Play(); }
}

public class AnimationClip : Object { }

public class Texture2D : Object { }

public class ParticleSystem : Component { public Color startColor = new(1, 1, 1); }

public class TextAsset : Object { public string text; }

public static class Resources
{
    // Reads Resources/<path>.* under the program's folder; TextAsset only.
    public static T Load<T>(string path) where T : Object {
        var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
        if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return null;
        var file = Directory.GetFiles(dir).OrderBy(f => f).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
        return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
    }
}

public struct LayerMask
{
    static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Floor" };
    public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
}

public static class Application { public static bool isPlaying => true; }

// No server here: neither server nor client; Instantiate is local.
public static class Network
{
    public static bool isServer => false;
    public static bool isClient => false;
    public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate(prefab, position, rotation);
}

public sealed class SerializeField : Attribute { }
public sealed class HideInInspector : Attribute { }
public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
