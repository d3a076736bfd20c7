/*
 * Turns a width and height into a whole-number ratio pair. Every overload searches for the
 * smallest multiplier m, starting at 1, for which ratio times m, rounded to two decimals, equals
 * the nearest integer, and returns that value with m; the debug overloads also log the result.
 */
using UnityEngine;
using System;

public static class AspectRatio {

	public static Vector2 GetAspectRatio(int x, int y) {
		// For 1920x1080 the ratio is 1.777..., and m from 1 to 8 gives values such as 1.78 or
		// 14.22 that are not whole, while m = 9 gives 16.00, returning (16, 9).
		float ratio = (float)x / (float)y;
		int modifier = 0;
		while (true) {
			modifier += 1;
			if (Math.Round(ratio * modifier, 2) == Mathf.RoundToInt(ratio * modifier)) {
				break;
			}
		}
		return new Vector2(
			(float)Math.Round(ratio * modifier, 2), modifier
		);
	}

	public static Vector2 GetAspectRatio(Vector2 xy) {
		float ratio = xy.x / xy.y;
		int modifier = 0;
		while (true) {
			modifier += 1;
			if (Math.Round(ratio * modifier, 2) == Mathf.RoundToInt(ratio * modifier)) {
				break;
			}
		}
		return new Vector2(
			(float)Math.Round(ratio * modifier, 2), modifier
		);
	}


	public static Vector2 GetAspectRatio(int x, int y, bool debug) {
		float ratio = (float)x / (float)y;
		int modifier = 0;
		while (true) {
			modifier += 1;
			if (Math.Round(ratio * modifier, 2) == Mathf.RoundToInt(ratio * modifier)) {
				break;
			}
		}
		if (debug) {
			Debug.Log(
				"Aspect ratio is " + ratio * modifier + ":" + modifier + " (Resolution: " + x + "x" + y + ")"
			);
		}
		return new Vector2(
			(float)Math.Round(ratio * modifier, 2), modifier
		);
	}

	public static Vector2 GetAspectRatio(Vector2 xy, bool debug) {
		float ratio = xy.x / xy.y;
		int modifier = 0;
		while (true) {
			modifier += 1;
			if (Math.Round(ratio * modifier, 2) == Mathf.RoundToInt(ratio * modifier)) {
				break;
			}
		}
		if (debug) {
			Debug.Log(
				"Aspect ratio is " + ratio * modifier + ":" + modifier + " (Resolution: " + xy.x + "x" + xy.y + ")"
			);
		}
		return new Vector2(
			(float)Math.Round(ratio * modifier, 2), modifier
		);
	}
}
