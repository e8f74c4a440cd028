/*
 * Links a character's dialog to the player's presence in its trigger. Most NPCs register with
 * DialogManager as the active NPC while the player stands inside. An autoTrigger NPC instead
 * forces its dialog once, when the player comes within 1 unit horizontally.
 */
using UnityEngine;

public class NPC : Element {

  public Dialog dialog;

  public Vector3 positionOffset;
  public Vector3 cameraOffset;
  public float dialogScale = 0.5f;
  
  public bool autoTrigger;
  private bool isPlayerInFront;
  private Transform playerTransform;

	void Start () {
  }
	
	void Update () {
    // Clearing autoTrigger makes the forced dialog a one-time event. Later entries and exits then
    // use the active-NPC path.
    if(isPlayerInFront && autoTrigger) {
      if(Mathf.Abs(playerTransform.position.x - transform.position.x) < 1) {
        DialogManager.GetInstance().ForceNPCTrigger(this);
        autoTrigger = false;
      }
    }
  }

  void OnTriggerEnter(Collider other) {
    if(other.transform.tag == "Player") {
      if (!autoTrigger) {
        DialogManager.GetInstance().SetActiveNPC(this);
      }
      this.isPlayerInFront = true;
      this.playerTransform = other.transform;
    }
  }

  void OnTriggerExit(Collider other) {
    if(other.transform.tag == "Player") {
      if (!autoTrigger) {
        DialogManager.GetInstance().UnsetActiveNPC();
      }
      this.isPlayerInFront = false;
    }
  }
}
