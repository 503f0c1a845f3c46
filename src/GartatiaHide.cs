/*
 * A MonoBehaviour whose OnEnable handler does nothing.
 */
using UnityEngine;

public class GartatiaHide : MonoBehaviour {

	void OnEnable () {
	}
}
