/*
 * Callback type that takes a Path and the current position and returns an array of Vector3 points.
 */
using UnityEngine;
using Pathfinding;

public delegate Vector3[] GetNextTargetDelegate(Path p, Vector3 currentPosition);
