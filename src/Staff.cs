/*
 * Charge-and-release weapon. A press spawns an orb at the shot point and parents it there; the
 * press is the left mouse button when a mouse is present, otherwise fireButton Down. A release,
 * mouse up or fireButton Up, unparents the orb, calls Shot on its MagicBall, pushes it with an
 * impulse and plays a random clip. The held orb is kept in bullet between the two calls.
 */
using System;
using UnityEngine;

public class Staff : MonoBehaviour
{
  public SmartButton fireButton;
  public GameObject bulletPrefab;
  public Transform shotPoint;
  public float fireForce;
  public float fireDelay;
  public float fireSpread;
  public AudioClip[] shotClips;
  private bool readyToFire;
  private float timer;
  private GameObject bullet;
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
    // When a mouse is present, fireButton is not read at all.
    if (Input.mousePresent)
    {
      if (Input.GetMouseButtonDown(0))
        this.CreateBullet();
      if (!Input.GetMouseButtonUp(0))
        return;
      this.Fire();
    }
    else
    {
      switch (this.fireButton.buttonState)
      {
        case SmartButton.ButtonState.Down:
          this.CreateBullet();
          break;
        case SmartButton.ButtonState.Up:
          this.Fire();
          break;
      }
    }
  }

  private void Fire()
  {
    if (!this.readyToFire)
      return;
    // Readiness is spent here even when no orb is held, for instance when the press came before
    // the delay had passed.
    this.readyToFire = false;
    this.timer = 0.0f;
    if (this.bullet)
    {
      this.bullet.transform.parent = null;
      this.bullet.GetComponent<MagicBall>().Shot();
      // The force uses the orb's forward at release, which turned with the staff while the orb was
      // parented.
      this.bullet.rigidbody.AddForce(this.bullet.transform.forward * this.fireForce, ForceMode.Impulse);
      // Launched, the orb is no longer held, so a later release can't launch it again.
      this.bullet = null;
      if (this.shotClips.Length <= 0)
        return;
      AudioClip audioClip = this.shotClips[UnityEngine.Random.Range(0, this.shotClips.Length)];
      if (!audioClip)
        return;
      this.audio.PlayOneShot(audioClip);
    }
  }

  private void CreateBullet()
  {
    // CreateBullet leaves readyToFire set; Fire spends it on release.
    if (!this.readyToFire)
      return;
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
    Quaternion rotation = Quaternion.Euler(this.tform.eulerAngles.x + spreadX, this.tform.eulerAngles.y + spreadY, this.tform.eulerAngles.z);
    this.bullet = UnityEngine.Object.Instantiate(this.bulletPrefab, position, rotation) as GameObject;
    this.bullet.transform.parent = this.shotPoint;
  }
}
