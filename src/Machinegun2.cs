/*
 * Automatic gun driven by fireButton. While the button is Down or Stay and the timer has reached
 * fireDelay, Fire spawns a bullet at the shot point with random spread and launches it with an
 * impulse. It then optionally flashes and sends a random clip's name to SoundPlayer.
 */
using System;
using UnityEngine;

public class Machinegun2 : MonoBehaviour
{
  public SmartButton fireButton;
  public GameObject bulletPrefab;
  public bool shotFlash;
  public GameObject flash;
  public Transform shotPoint;
  public float fireForce;
  public float fireDelay;
  public float fireSpread;
  public AudioClip[] shotClips;
  protected bool readyToFire;
  protected float timer;
  private Transform tform;

  protected virtual void Start()
  {
    this.tform = this.transform;
  }

  protected virtual void Update()
  {
    this.timer += Time.deltaTime;
    // Fire resets the timer to zero rather than subtracting fireDelay, so time left over from the
    // last frame is dropped and shots come at most once per fireDelay.
    if ((double) this.timer >= (double) this.fireDelay)
      this.readyToFire = true;
    switch (this.fireButton.buttonState)
    {
      case SmartButton.ButtonState.Down:
        this.Fire();
        break;
      case SmartButton.ButtonState.Stay:
        this.Fire();
        break;
    }
  }

  protected virtual void Fire()
  {
    if (!this.readyToFire)
      return;
    this.readyToFire = false;
    this.timer = 0.0f;
    // Float Random.Range includes both ends: fireSpread 4 turns pitch and yaw each by up to 4
    // degrees either way.
    float spreadX = UnityEngine.Random.Range(-this.fireSpread, this.fireSpread);
    float spreadY = UnityEngine.Random.Range(-this.fireSpread, this.fireSpread);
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
    Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, 0.0f);
    GameObject bullet = (GameObject) UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation);
    bullet.rigidbody.AddForce(bullet.transform.forward * this.fireForce, ForceMode.Impulse);
    if (this.shotFlash)
      UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.flash, position, Quaternion.identity), 0.02f);
    if (this.shotClips.Length <= 0)
      return;
    // Integer Random.Range excludes the upper bound, so with three clips the index is 0, 1 or 2.
    AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
    if (!audioClip)
      return;
    SoundPlayer.PlaySound(audioClip.name);
  }
}
