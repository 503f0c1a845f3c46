/*
 * Holds one global playing flag, true until code sets it, exposed through a plain static get and
 * set.
 */
using UnityEngine;

public class GameUtil
{
    private static bool s_is_playing = true;
    public static bool IsPlaying
    {
        get
        {
            return s_is_playing;
        }
        set
        {
            s_is_playing = value;
        }
    }

}
