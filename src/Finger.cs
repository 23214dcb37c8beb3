/*
 * A plain pair of float x and y values with no behavior.
 */
using UnityEngine;

public struct Finger {
	public float x;
	public float y;
}
