/*
 * Fires a burst of pellets on each press. When fireButton reports Down and the delay has passed,
 * Fire spawns bulletsPerShot bullets in one frame. Each pellet gets its own random spread and an
 * impulse along its own forward. The ready flag and timer are cleared once for the whole burst.
 */
using System;
using UnityEngine;

public class Shotgun : MonoBehaviour
{
  public SmartButton fireButton;
  public GameObject bulletPrefab;
  public bool shotFlash;
  public GameObject flash;
  public Transform shotPoint;
  public float fireForce;
  public float fireDelay;
  public float fireSpread;
  public int bulletsPerShot;
  public AudioClip[] shotClips;
  private bool readyToFire;
  private float timer;
  private Transform tform;

  private void Start()
  {
    this.tform = this.transform;
  }

  private void Update()
  {
    this.timer += Time.deltaTime;
    if ((double) this.timer >= (double) this.fireDelay)
      this.readyToFire = true;
    if (this.fireButton.buttonState != SmartButton.ButtonState.Down)
      return;
    this.Fire();
  }

  private void Fire()
  {
    if (!this.readyToFire)
      return;
    this.readyToFire = false;
    this.timer = 0.0f;
    // With bulletsPerShot 0 or less no pellet spawns, yet the shot is still spent and the timer
    // restarts.
    for (int index = 0; index < this.bulletsPerShot; ++index)
    {
      float spreadX = UnityEngine.Random.Range(-this.fireSpread, this.fireSpread);
      // Yaw spread is twice the pitch spread: fireSpread 3 gives yaw from -6 to 6 and pitch from
      // -3 to 3 degrees.
      float spreadY = UnityEngine.Random.Range(-this.fireSpread * 2f, this.fireSpread * 2f);
      Vector3 position;
      if (this.shotPoint)
      {
        position = this.shotPoint.position;
      }
      else
      {
        Transform tform = this.tform;
        position = tform.position + tform.forward + tform.right - tform.up;
      }
      // All pellets start from the same point; only their rotations differ.
      Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, this.tform.eulerAngles.z);
      GameObject bullet = (GameObject) UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation);
      bullet.rigidbody.AddForce(bullet.transform.forward * this.fireForce, ForceMode.Impulse);
      // Flash and sound are inside the loop, so 6 pellets make 6 flashes and 6 one-shot clips.
      if (this.shotFlash)
        UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.flash, position, Quaternion.identity), 0.02f);
      if (this.shotClips.Length > 0)
      {
        AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
        if (audioClip)
          this.audio.PlayOneShot(audioClip);
      }
    }
  }
}
