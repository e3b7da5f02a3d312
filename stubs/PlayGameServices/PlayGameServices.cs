// Stands in for Prime31's Play Game Services plug-in: sign-in always succeeds, achievements and cloud data are kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGToastPlacement { Top, Bottom }

public class GPGAchievementMetadata
{
	public string achievementId;
	public int state; // 0 unlocked, 1 revealed, 2 hidden
}

public static class PlayGameServices
{
	// the service's memory: the game's achievements as registered for its ids (ManagerAchievements), hidden until
	// unlocked; a new game starts with none unlocked
	private static readonly string[] registered = { "STRANGELOVE", "DRONEMECHANIC", "GRAVEROBBER", "SURVIVOR", "NOTHINGINTHERE", "SOKOBOT",
		"ACCIDENTALREVENGE", "CANNONBALL", "DRONERACER", "TWINS", "SYRINGE", "ENTERMOTHER", "PORTALS", "KILLMOTHER", "DELIVERY" };
	private static List<GPGAchievementMetadata> known;
	internal static List<GPGAchievementMetadata> achievements
	{
		get { return known ?? (known = new List<string>(registered).ConvertAll(n => new GPGAchievementMetadata { achievementId = "YOUR_GPGS_ACHIEVEMENT_ID_" + n, state = 2 })); }
	}
	/// <summary>
	/// Lost when the process ends, unlike real cloud saves.
	/// </summary>
	internal static Dictionary<int, string> cloudData = new Dictionary<int, string>();

	public static void authenticate() { GPGManager.authenticationSucceeded("Player"); }
	public static void attemptSilentAuthentication() { GPGManager.authenticationSucceeded("Player"); }

	// no toasts are shown here
	public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }
	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		GPGAchievementMetadata achievement = achievements.Find(a => a.achievementId == achievementId);
		// An unknown id is added and unlocked here, where the real service fails it with
		// unlockAchievementFailedEvent.
		if (achievement == null)
		{
			achievement = new GPGAchievementMetadata { achievementId = achievementId, state = 2 };
			achievements.Add(achievement);
		}
		bool newlyUnlocked = achievement.state != 0;
		achievement.state = 0;
		Debug.Log("Play Game Services: unlockAchievement " + achievementId + (newlyUnlocked ? " (newly unlocked)" : " (already unlocked)"));
		GPGManager.unlockAchievementSucceeded(achievementId, newlyUnlocked);
	}

	/// <summary>
	/// Only logs; the real call opens Google's achievements screen.
	/// </summary>
	public static void showAchievements() { Debug.Log("Play Game Services: achievements overlay opened (" + achievements.Count + " known)"); }

	/// <summary>
	/// Nothing is fetched; success is reported at once.
	/// </summary>
	public static void reloadAchievementAndLeaderboardData() { GPGManager.reloadDataForKeySucceeded("achievements"); }

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return achievements.ConvertAll(a => new GPGAchievementMetadata { achievementId = a.achievementId, state = a.state });
	}

	/// <summary>
	/// The conflict-resolution flag is ignored, as the one in-memory copy leaves nothing to
	/// resolve.
	/// </summary>
	public static void loadCloudDataForKey(int key, bool useRemoteDataForConflictResolution)
	{
		if (cloudData.ContainsKey(key))
			GPGManager.loadCloudDataForKeySucceeded(key, cloudData[key]);
		else
			GPGManager.loadCloudDataForKeyFailed("no cloud data for key " + key);
	}

	public static string stateDataForKey(int key)
	{
		string data;
		cloudData.TryGetValue(key, out data);
		return data;
	}

	public static void setStateData(string data, int key) { cloudData[key] = data; }
}

// The events are raised at once, while the call that causes them runs: the game's listeners cope with that.
public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent, profileImageLoadedAtPathEvent, finishedSharingEvent;
	public static event Action licenseCheckFailedEvent, userSignedOutEvent;
	public static event Action<string> reloadDataForKeySucceededEvent, reloadDataForKeyFailedEvent, revealAchievementSucceededEvent;
	public static event Action<string, string> unlockAchievementFailedEvent, revealAchievementFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent, updateCloudDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent, updateCloudDataForKeyFailedEvent;

	internal static void authenticationSucceeded(string playerName) { authenticationSucceededEvent?.Invoke(playerName); }
	internal static void unlockAchievementSucceeded(string achievementId, bool newlyUnlocked) { unlockAchievementSucceededEvent?.Invoke(achievementId, newlyUnlocked); }
	internal static void reloadDataForKeySucceeded(string param) { reloadDataForKeySucceededEvent?.Invoke(param); }
	internal static void loadCloudDataForKeySucceeded(int key, string data) { loadCloudDataForKeySucceededEvent?.Invoke(key, data); }
	internal static void loadCloudDataForKeyFailed(string error) { loadCloudDataForKeyFailedEvent?.Invoke(error); }
}
