/*
 * Checks each weapon's firing against the example Host. A test builds a fresh Host, which clears
 * the static scene, changes a field or two, then feeds frames through Run and counts clones with
 * Spawned. Calls to Run on one host continue the same clock. AssertNear compares each component to
 * three decimals, so float rounding in rotations doesn't fail a test.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test lays out the example's scene from nothing and runs frames of 0.1 s through the engine
/// stand-in. fireDelay is 0.25 s, so a weapon is first ready in the third frame.
/// </summary>
public class WeaponTests
{
  private static void Run(Host host, string frames)
  {
    foreach (char input in frames)
      host.Frame(input);
  }

  private static GameObject[] Spawned(string name)
  {
    // Matching on "(Clone)" leaves the prefabs out; destroyed objects have already left the scene.
    return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.name == name).ToArray();
  }

  private static void AssertNear(Vector3 expected, Vector3 actual)
  {
    Assert.Equal(expected.x, actual.x, 3);
    Assert.Equal(expected.y, actual.y, 3);
    Assert.Equal(expected.z, actual.z, 3);
  }

  [Fact]
  public void PistolFiresOneBulletAPress()
  {
    Host host = new Host("Pistol");
    Pistol pistol = (Pistol) host.weapon;
    pistol.fireSpread = 0f;
    WeaponTests.Run(host, "...X");
    GameObject bullet = Assert.Single(WeaponTests.Spawned("Bullet(Clone)"));
    WeaponTests.AssertNear(pistol.shotPoint.position, bullet.transform.position);
    // Bullet mass is 1 and the copied velocity is zero, so an impulse of forward times fireForce
    // gives exactly this velocity.
    WeaponTests.AssertNear(pistol.transform.forward * pistol.fireForce, bullet.rigidbody.velocity);
    Assert.Single(WeaponTests.Spawned("Flash(Clone)"));
    Assert.Single(pistol.audio.played);
    // A press 0.2 s after the shot is dropped, and holding on past the delay fires nothing.
    WeaponTests.Run(host, ".XX");
    Assert.Single(WeaponTests.Spawned("Bullet(Clone)"));
    // The press in frame 9, at 0.9 s, comes 0.5 s after the first shot and fires.
    WeaponTests.Run(host, ".X");
    Assert.Equal(2, WeaponTests.Spawned("Bullet(Clone)").Length);
  }

  [Fact]
  public void ShotgunFiresAVolleyUnderOneCooldown()
  {
    Host host = new Host("Shotgun");
    Shotgun shotgun = (Shotgun) host.weapon;
    // The second press, at 0.6 s, falls 0.2 s after the volley, inside the delay.
    WeaponTests.Run(host, "...X.X");
    Assert.Equal(shotgun.bulletsPerShot, WeaponTests.Spawned("Bullet(Clone)").Length);
    // With no shot point the whole volley and its flashes come out at the fallback point.
    shotgun.shotPoint = null;
    WeaponTests.Run(host, ".X");
    Assert.Equal(shotgun.bulletsPerShot * 2, WeaponTests.Spawned("Bullet(Clone)").Length);
    GameObject[] flashes = WeaponTests.Spawned("Flash(Clone)");
    // Five, not ten, so the first volley's flashes must be gone by frame 8.
    Assert.Equal(shotgun.bulletsPerShot, flashes.Length);
    Transform gun = shotgun.transform;
    // For this gun the fallback works out to about (3.45, 0.19, -2.50).
    WeaponTests.AssertNear(gun.position + gun.forward + gun.right - gun.up, flashes[0].transform.position);
  }

  [Theory]
  [InlineData("Machinegun")]
  [InlineData("Machinegun2")]
  public void MachinegunFiresOncePerDelayWhileHeld(string weapon)
  {
    Host host = new Host(weapon);
    // Held from 0.4 s to 1.0 s; with the delay counted from each shot, shots land in frames 4, 7
    // and 10.
    WeaponTests.Run(host, "...XXXXXXX");
    Assert.Equal(3, WeaponTests.Spawned("Bullet(Clone)").Length);
    Assert.Empty(host.weapon.audio.played);
    Assert.Equal(3, host.soundPlayer.audio.played.Count);
    Assert.All(host.soundPlayer.audio.played, clip => Assert.Contains(clip, host.soundPlayer.clips));
  }

  [Fact]
  public void BotMachinegunFiresByItself()
  {
    Host host = new Host("BotMachinegun");
    BotMachinegun bot = (BotMachinegun) host.weapon;
    bot.shotPoint = null;
    WeaponTests.Run(host, ".........");
    GameObject[] bullets = WeaponTests.Spawned("Bullet(Clone)");
    Assert.Equal(3, bullets.Length);
    Transform gun = bot.transform;
    WeaponTests.AssertNear(gun.position + gun.forward + gun.right - gun.up, bullets[0].transform.position);
  }

  [Fact]
  public void StaffHoldsTheOrbUntilRelease()
  {
    Host host = new Host("Staff");
    Staff staff = (Staff) host.weapon;
    staff.fireSpread = 0f;
    WeaponTests.Run(host, "...X");
    GameObject orb = Assert.Single(WeaponTests.Spawned("Orb(Clone)"));
    Assert.Same(staff.shotPoint, orb.transform.parent);
    WeaponTests.AssertNear(staff.shotPoint.position, orb.transform.position);
    // The prefab's kinematic body is copied into the clone, and AddForce ignores a kinematic body.
    WeaponTests.AssertNear(new Vector3(), orb.rigidbody.velocity);
    WeaponTests.Run(host, ".");
    Assert.Null(orb.transform.parent);
    WeaponTests.AssertNear(staff.transform.forward * staff.fireForce, orb.rigidbody.velocity);
    // A press too early makes no orb, and its release leaves the flying one alone.
    WeaponTests.Run(host, "XX.");
    Assert.Single(WeaponTests.Spawned("Orb(Clone)"));
    WeaponTests.AssertNear(staff.transform.forward * staff.fireForce, orb.rigidbody.velocity);
  }

  [Fact]
  public void StaffTakesTheMouseOverTheButton()
  {
    Host host = new Host("Staff");
    // Set after the constructor, whose Clear would reset it.
    Input.mousePresent = true;
    WeaponTests.Run(host, "...X.");
    Assert.Empty(WeaponTests.Spawned("Orb(Clone)"));
    WeaponTests.Run(host, "M");
    GameObject orb = Assert.Single(WeaponTests.Spawned("Orb(Clone)"));
    WeaponTests.Run(host, ".");
    Assert.Null(orb.transform.parent);
    // Spread stays at 2 here, so only a non-zero z is checked, not the exact vector.
    Assert.NotEqual(0f, orb.rigidbody.velocity.z);
  }

  [Fact]
  public void SmartButtonGivesOneStateAFrame()
  {
    Host host = new Host("Pistol");
    // Select is lazy: the frames run only as ToArray pulls each state, in order.
    SmartButton.ButtonState[] states = "XX..".Select(input =>
    {
      host.Frame(input);
      return host.button.buttonState;
    }).ToArray();
    // Frame 3 sees Stay and no hold, giving Up; frame 4 sees Up, which counts as not held, giving
    // None.
    Assert.Equal(new[] { SmartButton.ButtonState.Down, SmartButton.ButtonState.Stay, SmartButton.ButtonState.Up, SmartButton.ButtonState.None }, states);
  }

  [Fact]
  public void MissingSoundsSkipOnlyTheSound()
  {
    Host host = new Host("Pistol");
    Pistol pistol = (Pistol) host.weapon;
    pistol.shotClips = new AudioClip[0];
    WeaponTests.Run(host, "...X");
    Assert.Single(WeaponTests.Spawned("Bullet(Clone)"));
    Assert.Empty(pistol.audio.played);
    SoundPlayer.PlaySound("no such clip");
    Assert.Empty(host.soundPlayer.audio.played);
  }
}
