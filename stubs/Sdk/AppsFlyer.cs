// Stand-in for the AppsFlyer SDK wrapper the game calls (AppsFlyer.TrackAction(MATEvent)): logs the
// event and sends nothing. Compiled into the game (Game.csproj) because it names the game's MATEvent.
using UnityEngine;

public static class AppsFlyer
{
    public static void TrackAction(MATEvent mat_event)
    {
        Debug.Log("[AppsFlyer] TrackAction " + mat_event);
    }
}
