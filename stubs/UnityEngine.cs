// A stand-in for the Unity engine, the scripts' host, which can't run here. It holds only what the
// scripts in src/ call, in Unity 4's API, and what the host's part needs to run frames and see the
// scene: no physics beyond AddForce, no drawing, no real sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    internal bool destroyed;

    public string name { get; set; }

    /// <summary>False for null and for a destroyed object.</summary>
    public static implicit operator bool(Object exists)
    {
      return exists != null && !exists.destroyed;
    }

    /// <summary>A copy of a GameObject with a copy of each of its components, with no parent.</summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      GameObject source = (GameObject) original;
      GameObject copy = new GameObject(source.name + "(Clone)");
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      foreach (Component component in source.components.Where(c => !(c is Transform)))
        copy.Add((Component) component.MemberwiseClone());
      return copy;
    }

    /// <summary>The object is gone t seconds of game time later.</summary>
    public static void Destroy(Object obj, float t)
    {
      PlayerLoop.doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
      return PlayerLoop.scene.OfType<T>().ToArray();
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
      this.name = name;
      PlayerLoop.scene.Add(this);
      this.Add(new Transform());
    }

    public Transform transform => (Transform) this.components[0];

    public Rigidbody rigidbody => this.GetComponent<Rigidbody>();

    public T GetComponent<T>() where T : Component
    {
      return this.components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component
    {
      return (T) this.AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
      return this.Add((Component) Activator.CreateInstance(type));
    }

    /// <summary>Calls the method of that name on each of its behaviours that has one.</summary>
    public void SendMessage(string methodName)
    {
      foreach (MonoBehaviour behaviour in this.components.OfType<MonoBehaviour>().ToList())
        behaviour.Call(methodName);
    }

    internal Component Add(Component component)
    {
      component.gameObject = this;
      this.components.Add(component);
      PlayerLoop.scene.Add(component);
      MonoBehaviour behaviour = component as MonoBehaviour;
      if (behaviour != null)
      {
        behaviour.started = false;
        behaviour.Call("Awake");
      }
      return component;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }

    public Transform transform => this.gameObject.transform;

    public Rigidbody rigidbody => this.gameObject.rigidbody;

    public AudioSource audio => this.GetComponent<AudioSource>();

    public T GetComponent<T>() where T : Component
    {
      return this.gameObject.GetComponent<T>();
    }
  }

  /// <summary>A script; the engine calls its Awake, Start and Update by name, as Unity does.</summary>
  public class MonoBehaviour : Component
  {
    internal bool started;

    internal void Call(string methodName)
    {
      MethodInfo method = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method != null)
        method.Invoke(this, null);
    }
  }

  public class Transform : Component
  {
    public Vector3 position { get; set; }

    public Quaternion rotation { get; set; }

    public Transform parent { get; set; }

    public Vector3 eulerAngles => this.rotation.eulerAngles;

    public Vector3 forward => this.rotation * new Vector3(0f, 0f, 1f);

    public Vector3 right => this.rotation * new Vector3(1f, 0f, 0f);

    public Vector3 up => this.rotation * new Vector3(0f, 1f, 0f);
  }

  public enum ForceMode
  {
    Impulse,
  }

  public class Rigidbody : Component
  {
    public float mass = 1f;
    public bool isKinematic;
    public Vector3 velocity;

    /// <summary>An impulse changes the velocity by force / mass; a kinematic body takes no force.</summary>
    public void AddForce(Vector3 force, ForceMode mode)
    {
      if (this.isKinematic)
        return;
      this.velocity = this.velocity + force * (1f / this.mass);
    }
  }

  public class AudioClip : Object
  {
  }

  /// <summary>Stands in for the speaker: prints each clip it plays and keeps it for tests to read.</summary>
  public class AudioSource : Component
  {
    public readonly List<AudioClip> played = new List<AudioClip>();

    public void PlayOneShot(AudioClip clip)
    {
      Console.WriteLine("  sound " + clip.name + " from " + this.gameObject.name);
      this.played.Add(clip);
    }
  }

  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString()
    {
      return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", this.x, this.y, this.z);
    }
  }

  /// <summary>
  /// A rotation, kept here as the Euler angles in degrees that it was made from and applied in
  /// Unity's order: z, then x, then y.
  /// </summary>
  public struct Quaternion
  {
    public Vector3 eulerAngles;

    public static Quaternion identity => new Quaternion();

    public static Quaternion Euler(float x, float y, float z)
    {
      return new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
      double degree = Math.PI / 180.0;
      double ax = rotation.eulerAngles.x * degree;
      double ay = rotation.eulerAngles.y * degree;
      double az = rotation.eulerAngles.z * degree;
      double x1 = point.x * Math.Cos(az) - point.y * Math.Sin(az);
      double y1 = point.x * Math.Sin(az) + point.y * Math.Cos(az);
      double y2 = y1 * Math.Cos(ax) - point.z * Math.Sin(ax);
      double z2 = y1 * Math.Sin(ax) + point.z * Math.Cos(ax);
      return new Vector3((float) (x1 * Math.Cos(ay) + z2 * Math.Sin(ay)), (float) y2, (float) (z2 * Math.Cos(ay) - x1 * Math.Sin(ay)));
    }
  }

  public static class Random
  {
    private static System.Random generator = new System.Random();

    public static int seed
    {
      set { Random.generator = new System.Random(value); }
    }

    /// <summary>Both ends included.</summary>
    public static float Range(float min, float max)
    {
      return min + (max - min) * (float) ((double) Random.generator.Next() / (int.MaxValue - 1));
    }

    /// <summary>The top left out.</summary>
    public static int Range(int min, int max)
    {
      return Random.generator.Next(min, max);
    }
  }

  public static class Time
  {
    public static float deltaTime { get; internal set; }

    public static float time { get; internal set; }
  }

  public static class Input
  {
    /// <summary>Set by the host's part.</summary>
    public static bool mousePresent { get; set; }

    /// <summary>Whether the mouse button is held, set by the host's part.</summary>
    public static bool mouseButtonHeld { get; set; }

    internal static bool heldLastFrame;

    public static bool GetMouseButtonDown(int button)
    {
      return button == 0 && Input.mouseButtonHeld && !Input.heldLastFrame;
    }

    public static bool GetMouseButtonUp(int button)
    {
      return button == 0 && !Input.mouseButtonHeld && Input.heldLastFrame;
    }
  }

  /// <summary>
  /// The engine's own part: runs frames and empties the scene. Static, like Unity's, so tests run
  /// one at a time.
  /// </summary>
  public static class PlayerLoop
  {
    internal static readonly List<Object> scene = new List<Object>();
    internal static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

    /// <summary>
    /// Runs one frame: Start once before a behaviour's first Update, then Update on each live
    /// behaviour in the order they were added, then ends what Destroy timed out.
    /// </summary>
    public static void Frame(float deltaTime)
    {
      Time.deltaTime = deltaTime;
      Time.time += deltaTime;
      foreach (MonoBehaviour behaviour in PlayerLoop.scene.OfType<MonoBehaviour>().ToList())
      {
        if (!behaviour.started)
        {
          behaviour.started = true;
          behaviour.Call("Start");
        }
        behaviour.Call("Update");
      }
      foreach (KeyValuePair<Object, float> pair in PlayerLoop.doomed.Where(p => p.Value <= Time.time).ToList())
      {
        PlayerLoop.doomed.Remove(pair);
        PlayerLoop.Remove(pair.Key);
      }
      Input.heldLastFrame = Input.mouseButtonHeld;
    }

    /// <summary>Empties the scene, so that each test starts from nothing.</summary>
    public static void Clear()
    {
      PlayerLoop.scene.Clear();
      PlayerLoop.doomed.Clear();
      Time.time = 0f;
      Input.mousePresent = false;
      Input.mouseButtonHeld = false;
      Input.heldLastFrame = false;
    }

    private static void Remove(Object obj)
    {
      obj.destroyed = true;
      PlayerLoop.scene.Remove(obj);
      GameObject gameObject = obj as GameObject;
      if (gameObject != null)
      {
        foreach (Component component in gameObject.components)
          PlayerLoop.Remove(component);
      }
    }
  }
}
