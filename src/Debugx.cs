/*
 * Passes a message and its context object straight on to Debug.Log.
 */
using UnityEngine;

public static class Debugx {
	public static void Log(object message, Object context) {
		Debug.Log(message, context);
	}
}
