using System;
using UnityEngine;

/// <summary>
/// The on-screen fire button. The engine's OnMouseDown and OnMouseUp (a touch comes as the same
/// messages) mark it held or released, and Update turns that into one state a frame.
/// </summary>
public class SmartButton : MonoBehaviour
{
  public SmartButton.ButtonState buttonState;
  private bool held;

  private void OnMouseDown()
  {
    this.held = true;
  }

  private void OnMouseUp()
  {
    this.held = false;
  }

  private void Update()
  {
    bool wasHeld = this.buttonState == SmartButton.ButtonState.Down || this.buttonState == SmartButton.ButtonState.Stay;
    if (this.held)
      this.buttonState = wasHeld ? SmartButton.ButtonState.Stay : SmartButton.ButtonState.Down;
    else
      this.buttonState = wasHeld ? SmartButton.ButtonState.Up : SmartButton.ButtonState.None;
  }

  public enum ButtonState
  {
    None,
    Down,
    Stay,
    Up,
  }
}
