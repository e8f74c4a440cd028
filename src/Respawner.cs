/*
 * Keeps a copy of a template element alive by cloning it again after it is used. The template
 * stays hidden and serves only as the source for clones.
 */
using UnityEngine;
using System.Collections;

public class Respawner : Element {
  
  public Element template;

  public float respawnTime = 2;

  private Element instance;

	void Start () {
    template.gameObject.SetActiveRecursively(false);
    Respawn();
	}

  /// <summary>
  /// Each clone copies the template's parent and local position, rotation and scale. It gets this
  /// respawner as its respawner and is activated only after that field is set.
  /// </summary>
  void Respawn() {
    GameObject g = (GameObject)Object.Instantiate(template.gameObject);
    g.transform.parent = template.transform.parent;
    g.transform.localPosition = template.transform.localPosition;
    g.transform.localRotation = template.transform.localRotation;
    g.transform.localScale = template.transform.localScale;
    instance = g.GetComponent<Element>();
    instance.respawner = this;
    g.SetActiveRecursively(true);
  }

  void Update () {
	}
  
  /// <summary>
  /// Each call schedules one new clone after respawnTime seconds, and the instance field then
  /// points at the newest clone.
  /// </summary>
  public void OnElementUsed() {
    StartCoroutine("_OnElementUsed");
  }
  
  IEnumerator _OnElementUsed() {
    yield return new WaitForSeconds(respawnTime);
    Respawn();
  }
}
