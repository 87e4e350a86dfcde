using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;


#region GameCenterBinding
/// <summary>
/// Stands in for the Game Center service, which is not rebuilt: achievements, scores and the
/// service's screens are only printed.
/// </summary>
public static class GameCenterBinding
{
	public static void showAchievements ()
	{
		Debug.Log("Game Center would show the achievements");
	}
	
	
	public static void reportAchievement (string s, float f)
	{
		Debug.Log("Game Center would report achievement " + s + " at " + f + "%");
	}
	
	
	public static void showCompletionBannerForAchievements ()
	{
		Debug.Log("Game Center would show a banner for each completed achievement");
	}


	public static void reportScore (long l, string s )
		{
		Debug.Log("Game Center would report score " + l + " to " + s);
	}
	
	
	public static void resetAchievements ()
	{
		Debug.Log("Game Center would reset the achievements");
	}


	public static void authenticateLocalPlayer ()
	{
	}

	/// <summary>
	/// Always reports an authenticated player, so callers always take their signed-in branch.
	/// </summary>
	public static bool isPlayerAuthenticated ()
	{
        return true;
	}
	
	public static string playerIdentifier ()
	{
        return string.Empty;
	}
}
#endregion

/// <summary>
/// Nothing in this class raises achievementsLoaded.
/// </summary>
public static class GameCenterManager
{
    #region Events

    public static event Action<List<GameCenterAchievement>> achievementsLoaded;
        #endregion
}


#region GameCenterAchievement
public class GameCenterAchievement {
	public string identifier; // a-zA-Z0-9_
	public float percentComplete; // 0-100
}

#endregion



#region GameCenterMultiplayerManager
/// <summary>
/// The match service's host raises these events through the raise methods below, and
/// authenticateLocalPlayer does nothing.
/// </summary>
public static class GameCenterMultiplayerManager
{
	#region Events
	
	// Fired off when a player connects to a match. Passes in the player alias
	public static event Action<string> playerConnected;
	
	// Fired off when a player disconnects from a match. Passes in the player alias
	public static event Action<string> playerDisconnected;

	public static event Action<int> matchmakerFoundMatch;
	public static event Action matchmakerCancelled;
	public static event Action<string> matchmakerFailedEvent;

	#endregion

    public static void authenticateLocalPlayer()
    {
    }

    public static void raisePlayerConnected(string player) { if (playerConnected != null) playerConnected(player); }
    public static void raisePlayerDisconnected(string player) { if (playerDisconnected != null) playerDisconnected(player); }
    public static void raiseMatchmakerFoundMatch(int playerCount) { if (matchmakerFoundMatch != null) matchmakerFoundMatch(playerCount); }
    public static void raiseMatchmakerCancelled() { if (matchmakerCancelled != null) matchmakerCancelled(); }
    public static void raiseMatchmakerFailed(string error) { if (matchmakerFailedEvent != null) matchmakerFailedEvent(error); }
    // A new launch of the app (Host.Reset): the last run's listeners are gone.
    public static void resetHost() { playerConnected = playerDisconnected = null; matchmakerFoundMatch = null; matchmakerCancelled = null; matchmakerFailedEvent = null; }
}
#endregion
