using System;
using UnityEngine;

/// <summary>
/// Sits on Staff's orb prefab, whose rigidbody is kinematic so that the orb waits at the shot point
/// while it is held.
/// </summary>
public class MagicBall : MonoBehaviour
{
  /// <summary>
  /// Hands the orb to physics, so that the impulse Staff adds next moves it.
  /// </summary>
  public void Shot()
  {
    this.rigidbody.isKinematic = false;
  }
}
