/*
 * Names four axe states: Idle, Launching, Stuck and Returning.
 */
using UnityEngine;

public enum AxeState {
	Idle,
	Launching,
	Stuck,
	Returning
}
