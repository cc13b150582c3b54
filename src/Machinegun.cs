/*
 * Player-held automatic gun. Update counts time toward fireDelay and calls Fire on every frame
 * that fireButton reports Down or Stay, so holding the button gives one shot per delay period.
 * Each shot spawns a bullet with random spread and gives it an impulse. It can also show a short
 * muzzle flash and passes a random clip's name to SoundPlayer.
 */
using System;
using UnityEngine;

public class Machinegun : MonoBehaviour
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
    if ((double) this.timer >= (double) this.fireDelay)
      this.readyToFire = true;
    // Other button states don't fire, but the timer keeps counting, so after a pause the first
    // press shoots at once.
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
    // Float Random.Range includes both ends: fireSpread 2 gives offsets from -2 to 2 degrees.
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
    // Roll is set to zero, so the bullet does not copy the gun's own roll.
    Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, 0.0f);
    GameObject bullet = (GameObject) UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation);
    // Impulse mode adds fireForce divided by the bullet's mass to its velocity: fireForce 20 on
    // mass 0.5 gives 40 units per second.
    bullet.rigidbody.AddForce(bullet.transform.forward * this.fireForce, ForceMode.Impulse);
    if (this.shotFlash)
      UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.flash, position, Quaternion.identity), 0.02f);
    if (this.shotClips.Length <= 0)
      return;
    AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
    if (!audioClip)
      return;
    SoundPlayer.PlaySound(audioClip.name);
  }
}
