/*
 * Semi-automatic gun. Update counts time toward fireDelay but fires only on the frame fireButton
 * reports Down, so each press gives at most one shot. A press that comes before the delay has
 * passed is dropped, not queued. Each shot spawns a bullet tilted by random spread that keeps the
 * gun's roll, gives it an impulse, optionally flashes, and plays a random clip through the
 * AudioSource.
 */
using System;
using UnityEngine;

public class Pistol : MonoBehaviour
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
    // Both ends are included: fireSpread 1 gives pitch and yaw offsets from -1 to 1 degrees.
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
    // The gun's own z angle is kept, so a rolled pistol fires a rolled bullet.
    Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, this.tform.eulerAngles.z);
    GameObject bullet = (GameObject) UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation);
    bullet.rigidbody.AddForce(bullet.transform.forward * this.fireForce, ForceMode.Impulse);
    if (this.shotFlash)
      UnityEngine.Object.Destroy(UnityEngine.Object.Instantiate(this.flash, position, Quaternion.identity), 0.02f);
    // An empty clip list only skips the sound, since the bullet has already been launched.
    if (this.shotClips.Length <= 0)
      return;
    AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
    if (!audioClip)
      return;
    this.audio.PlayOneShot(audioClip);
  }
}
