using System;
using UnityEngine;

/// <summary>
/// Put once in the scene beside an AudioSource: PlaySound plays one of the game's clips by its
/// name.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
  public AudioClip[] clips;
  private static SoundPlayer instance;

  private void Awake()
  {
    SoundPlayer.instance = this;
  }

  /// <summary>
  /// A name that no clip has plays nothing.
  /// </summary>
  public static void PlaySound(string name)
  {
    foreach (AudioClip clip in SoundPlayer.instance.clips)
    {
      if (clip.name == name)
      {
        SoundPlayer.instance.audio.PlayOneShot(clip);
        return;
      }
    }
  }
}
