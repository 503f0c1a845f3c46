/*
 * A MonoBehaviour that runs LuaWaitSeconds.CheckWait every fifth frame and, when asked, once at
 * the end of the current frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;

public class LuaWaitSecondsHelper : MonoBehaviour {
    void Update ()
    {
        // Because only frames whose count is divisible by 5 run the check, a wait can fire up to 4
        // frames after it expires.
        if (Time.frameCount % 5 != 0)
        {
            return;
        }
        LuaWaitSeconds.CheckWait();
    }
	
	public void CheckForEndOfFrame() {
		StartCoroutine(CheckEndOfFrame());
	}

	IEnumerator  CheckEndOfFrame() {
		yield return new WaitForEndOfFrame();
        LuaWaitSeconds.CheckWait();
	}
}
