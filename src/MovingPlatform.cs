/*
 * Moves a transform back and forth between two points set relative to its starting position.
 * Platform.Update calls _Update each frame. The mover eases along the path over travelTime, snaps
 * to the end point, waits pauseTime, then reverses direction.
 */
using UnityEngine;

public class MovingPlatform : Platform {

  public Transform transformToMove;
  
  /// <summary>
  /// The x field of each vector belongs to the first end point and the y field to the second.
  /// </summary>
  public Vector2 xOffset = new Vector2(-1, 1);
  public Vector2 yOffset = new Vector2(-1, 1);
  public float travelTime = 2;
  public float pauseTime = 1;

  private Vector3 originalTargetTransformPosition;
  private Vector3 target1;
  private Vector3 target2;

  private Timer travelTimer = new Timer();
  private Timer pauseTimer = new Timer();
  private bool pausing;
  private bool forward = true;

  protected override void _Start() {
    if(transformToMove == null) {
      transformToMove = transform;
    }
  
    originalTargetTransformPosition = transformToMove.position;
  
    // Offsets apply in x and y only. With a start of (5,0,0) and the default offsets, target1 is
    // (4,-1,0) and target2 is (6,1,0).
    target1 = originalTargetTransformPosition + new Vector3(xOffset.x, yOffset.x);
    target2 = originalTargetTransformPosition + new Vector3(xOffset.y, yOffset.y);
    
    // The mover jumps to target1 at start and first travels toward target2.
    transformToMove.position = target1;
    
    travelTimer.SetInterval(travelTime);
    pauseTimer.SetInterval(pauseTime);
  }

  protected override void _Update() {
    if(!pausing) {
      Vector3 p1;
      Vector3 p2;
      if(forward) {
        p1 = target1;
        p2 = target2;
      }
      else {
        p1 = target2;
        p2 = target1;
      }
    
      // When the travel timer completes, the position snaps exactly to the end point, so easing
      // never leaves it short.
      if(travelTimer.Update()) {
        transformToMove.position = p2;
        pausing = true;
      }
      else {
        transformToMove.position = Vector3.Lerp(p1, p2, Mathfx.Hermite(0, 1, travelTimer.GetProgress()));
      }
    }
    else {
      // Direction flips only after the full pause has elapsed.
      if(pauseTimer.Update()) {
        pausing = false;
        forward = !forward;
      }
    }
  }
}
