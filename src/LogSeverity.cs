/// <summary>
/// Implicit values run from 0 to 6 in declaration order, Log lowest and LogException highest.
/// </summary>
public enum LogSeverity : int
{
	Log,
	LogDebug,
	LogInfo,
	LogWarning,
	LogAssert,
	LogError,
	LogException,
}
