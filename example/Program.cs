using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the host's part for one weapon on the engine stand-in: lays out the scene as the editor
/// would, then runs frames of 0.1 s, holding the fire button or the mouse button as it is told.
/// </summary>
public class Host
{
  public static readonly string[] weapons = { "Pistol", "Shotgun", "Machinegun", "Machinegun2", "BotMachinegun", "Staff" };
  public readonly SmartButton button;
  public readonly SoundPlayer soundPlayer;
  public readonly MonoBehaviour weapon;
  private bool buttonHeld;

  public Host(string weaponName)
  {
    // Scene and time are static, so without this each new Host, as each test makes, would inherit
    // the previous one's objects and timers.
    PlayerLoop.Clear();
    // A fixed seed makes any spread drawn through Random repeat from run to run.
    UnityEngine.Random.seed = 7;
    this.button = new GameObject("FireButton").AddComponent<SmartButton>();
    AudioClip[] clips = { new AudioClip { name = "shot1" }, new AudioClip { name = "shot2" } };
    GameObject sounds = new GameObject("Sounds");
    sounds.AddComponent<AudioSource>();
    this.soundPlayer = sounds.AddComponent<SoundPlayer>();
    this.soundPlayer.clips = clips;
    bool staff = weaponName == "Staff";
    GameObject bulletPrefab = new GameObject(staff ? "Orb" : "Bullet");
    bulletPrefab.AddComponent<Rigidbody>().isKinematic = staff;
    if (staff)
      bulletPrefab.AddComponent<MagicBall>();
    GameObject gun = new GameObject(weaponName);
    gun.transform.position = new Vector3(2f, 1f, -3f);
    gun.transform.rotation = Quaternion.Euler(-10f, 30f, 0f);
    GameObject shotPoint = new GameObject("ShotPoint");
    // Child positions don't follow the parent here, so this one is set directly. Forward is about
    // (0.49, 0.17, 0.85), which puts the shot point at about (2.74, 1.26, -1.72).
    shotPoint.transform.position = gun.transform.position + gun.transform.forward * 1.5f;
    shotPoint.transform.rotation = gun.transform.rotation;
    shotPoint.transform.parent = gun.transform;
    gun.AddComponent<AudioSource>();
    // The weapon's Awake runs inside AddComponent, before the fields below are set; Start waits
    // for the first frame.
    this.weapon = (MonoBehaviour) gun.AddComponent(typeof(SmartButton).Assembly.GetType(weaponName));
    Dictionary<string, object> inspector = new Dictionary<string, object>
    {
      { "fireButton", this.button },
      { "bulletPrefab", bulletPrefab },
      { "shotFlash", true },
      { "flash", new GameObject("Flash") },
      { "shotPoint", shotPoint.transform },
      { "fireForce", 20f },
      { "fireDelay", 0.25f },
      { "fireSpread", 2f },
      { "bulletsPerShot", 5 },
      { "shotClips", clips },
    };
    // A weapon without a public field for some key just skips that key.
    foreach (KeyValuePair<string, object> field in inspector)
      this.weapon.GetType().GetField(field.Key)?.SetValue(this.weapon, field.Value);
  }

  /// <summary>
  /// Runs one frame: X holds the fire button, M the mouse button, anything else holds nothing.
  /// </summary>
  public void Frame(char input)
  {
    bool held = input == 'X';
    // Sent only on a change, one message per press or release; SmartButton keeps the hold between
    // frames.
    if (held != this.buttonHeld)
      this.button.gameObject.SendMessage(held ? "OnMouseDown" : "OnMouseUp");
    this.buttonHeld = held;
    Input.mouseButtonHeld = input == 'M';
    PlayerLoop.Frame(0.1f);
  }

  public static int Main(string[] args)
  {
    if (args.Length == 0 || Array.IndexOf(Host.weapons, args[0]) < 0)
    {
      Console.Error.WriteLine("usage: dotnet run --project example -- WEAPON FRAMES");
      Console.Error.WriteLine("  WEAPON: " + string.Join(", ", Host.weapons));
      Console.Error.WriteLine("  FRAMES: a character a frame of 0.1 s: X the fire button held, M the mouse button held, . nothing");
      return 2;
    }
    string frames = args.Length > 1 ? args[1] : "";
    Host host = new Host(args[0]);
    // Set after the constructor, whose Clear resets it, and before any frame.
    Input.mousePresent = frames.Contains('M');
    // A baseline, so the constructor's objects don't show as new in frame 1.
    Dictionary<GameObject, string> seen = Host.Describe();
    for (int index = 0; index < frames.Length; ++index)
    {
      TextWriter console = Console.Out;
      StringWriter sounds = new StringWriter();
      // AudioSource prints sounds during the frame; capturing them puts them after the frame's
      // header.
      Console.SetOut(sounds);
      host.Frame(frames[index]);
      Console.SetOut(console);
      Console.WriteLine("frame " + (index + 1) + ": button " + host.button.buttonState);
      Console.Write(sounds);
      Dictionary<GameObject, string> now = Host.Describe();
      foreach (KeyValuePair<GameObject, string> pair in now)
      {
        string before;
        if (!seen.TryGetValue(pair.Key, out before))
          Console.WriteLine("  + " + pair.Value);
        else if (before != pair.Value)
          Console.WriteLine("  ~ " + pair.Value);
      }
      // A removed object has already left the scene, so only its name is left to print.
      foreach (GameObject gone in seen.Keys.Where(o => !now.ContainsKey(o)))
        Console.WriteLine("  - " + gone.name);
      seen = now;
    }
    return 0;
  }

  private static Dictionary<GameObject, string> Describe()
  {
    Dictionary<GameObject, string> descriptions = new Dictionary<GameObject, string>();
    foreach (GameObject item in UnityEngine.Object.FindObjectsOfType<GameObject>())
    {
      Transform tform = item.transform;
      // Vectors print at two decimals, so a change smaller than that shows no ~ line.
      string text = item.name + " at " + tform.position + " forward " + tform.forward;
      if ((bool) (UnityEngine.Object) item.rigidbody)
        text += " velocity " + item.rigidbody.velocity + " parent " + ((bool) (UnityEngine.Object) tform.parent ? tform.parent.gameObject.name : "none");
      descriptions[item] = text;
    }
    return descriptions;
  }
}
