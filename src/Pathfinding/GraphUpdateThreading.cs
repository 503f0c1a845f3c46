namespace Pathfinding {
	/// <summary>
	/// The three modes differ only in where the lock is created and released, which decides whether
	/// graph updates run while pathfinding threads are paused.
	/// </summary>
	public enum GraphUpdateThreading {
		/// <summary>Call GraphUpdateObject.Apply(IGraphUpdatable) from the Unity thread immediately</summary>
		UnityThread,

		/// <summary>Call GraphUpdateObject.Apply(IGraphUpdatable) from the Unity thread after pathfinding threads have been paused.
		/// Calls GraphUpdateObject.CreateLock(IGraphUpdatable) and GraphUpdateObject.ReleaseLock(IGraphUpdatable) from the Unity thread. See in-code documentation for info</summary>
		SeparateThread,

		/// <summary>Call GraphUpdateObject.Apply(IGraphUpdatable) from the Unity thread after pathfinding threads have been paused.
		/// Calls GraphUpdateObject.CreateLock(IGraphUpdatable) from the same thread as Awake () which is typically called from the Unity thread.
		/// See in-code documentation for info</summary>
		SeparateAndUnityInit
	}
}
