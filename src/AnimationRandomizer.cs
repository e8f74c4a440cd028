/*
 * Loops the object's default clip from a random start point at a random speed from 1 to 1.5.
 */
using UnityEngine;

public class AnimationRandomizer : MonoBehaviour {

	void Start () {
		AnimationState animState = animation[animation.clip.name];
		animState.wrapMode = WrapMode.Loop;
		animState.speed = Random.Range(1, 1.5f);
		animState.normalizedTime = Random.Range(0.0f, 1.0f);
	}
}
