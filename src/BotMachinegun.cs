/*
 * Fires automatically, with no input: each frame adds the frame time to a timer and, once it
 * reaches fireDelay, spawns a bullet with random pitch and yaw spread, pushes it forward with an
 * impulse and plays a random clip from shotClips through the object's AudioSource. Start caches
 * the transform that Fire reads.
 */
using System;
using UnityEngine;

public class BotMachinegun : MonoBehaviour
{
  public GameObject bulletPrefab;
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
    // The timer is reset to zero on each shot. With fireDelay 0.2 at 50 frames per second, shots
    // come about ten frames apart, and fireDelay 0 fires every frame.
    if ((double) this.timer >= (double) this.fireDelay)
      this.readyToFire = true;
    if (!this.readyToFire)
      return;
    this.Fire();
  }

  protected virtual void Fire()
  {
    if (!this.readyToFire)
      return;
    this.readyToFire = false;
    this.timer = 0.0f;
    // Float Random.Range includes both ends, so fireSpread 5 gives a pitch offset from -5 to 5
    // degrees.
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
      // With no shot point, the muzzle is one unit forward, one right and one down from the
      // object, so (1, -1, 1) at the origin with no rotation.
      position = tform.position + tform.forward + tform.right - tform.up;
    }
    Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, 0.0f);
    GameObject bullet = (GameObject) UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation);
    bullet.rigidbody.AddForce(bullet.transform.forward * this.fireForce, ForceMode.Impulse);
    if (this.shotClips.Length <= 0)
      return;
    AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
    if (!audioClip)
      return;
    this.audio.PlayOneShot(audioClip);
  }
}
