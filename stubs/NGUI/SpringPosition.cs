// Stand-in for NGUI's SpringPosition: eases the transform toward a target over frames
// (each frame covers 1 - exp(-strength * deltaTime) of the way), then stops and calls onFinished.
using System;
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace;
	public bool ignoreTimeScale;
	public OnFinished onFinished;

	float mThreshold;

	void Update()
	{
		Vector3 pos = worldSpace ? transform.position : transform.localPosition;
		if (mThreshold == 0f) mThreshold = Mathf.Max((target - pos).sqrMagnitude * 0.0001f, 1e-10f);
		float t = 1f - (float)Math.Exp(-strength * (ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime));
		pos = Vector3.Lerp(pos, target, t);
		bool done = (target - pos).sqrMagnitude <= mThreshold;
		if (done) pos = target;
		if (worldSpace) transform.position = pos;
		else transform.localPosition = pos;
		if (done)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>Starts (or retargets) the spring on go; a previous onFinished is dropped.</summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mThreshold = 0f;
		if (!sp.enabled) sp.enabled = true;
		return sp;
	}
}
