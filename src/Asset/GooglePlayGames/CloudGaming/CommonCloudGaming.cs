/*
 * Holds global static references to cloud gaming managers for initialization, achievements and
 * cloud sync, each null until something assigns it.
 */
using UnityEngine;

public static class CommonCloudGaming {

	public static PatternCloudGamingMainInitializer mainInitManager = null;

	public static PatternCloudGamingAchievements achievementsManager = null;

	public static PatternCloudGamingCloudSync cloudSyncManager = null;
}
