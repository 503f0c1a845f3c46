/// <summary>
/// LINER is the only member, with value 0, which is also this enum's default.
/// </summary>
public enum MUSIC_ADD_TYPE
{
	LINER
}
