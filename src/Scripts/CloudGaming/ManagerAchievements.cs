/*
 * Maps the game's own achievement IDs to service achievement IDs and forwards unlocks to the
 * shared achievements manager. Callers read an ID from the static properties and pass it to
 * UnlockAchievement. That method translates the ID with a switch over the private constants and
 * submits it at progress 100, but only when CommonCloudGaming.achievementsManager exists and
 * reports its data ready.
 */
using UnityEngine;

public static class ManagerAchievements
{
	/// <summary>
	/// Each _id_ constant has one _gpid_ partner with the same suffix, so adding an achievement
	/// means adding both constants, a property and a switch case.
	/// </summary>
	private const string
		_id_Strangelove = "clarc_achievement_Strangelove",
		_id_DroneMechanic = "clarc_achievement_DroneMechanic",
		_id_GraveRobber = "clarc_achievement_GraveRobber",
		_id_Survivor = "clarc_achievement_Surviver",
		_id_NothingInThere = "clarc_achievement_Nothing",
		_id_Sokobot = "clarc_achievement_Sokobot",
		_id_AccidentalRevenge = "clarc_achievment_EnemyKillByAccident",
		_id_CannonBall = "clarc_achievement_Cannon",
		_id_DroneRacer = "clarc_achievement_DroneRace",
		_id_Twins = "clarc_achievement_Twins",
		_id_Syringe = "clarc_achievement_Syringe",
		_id_EnterMother = "clarc_achievement_EnterMother",
		_id_Portals = "clarc_achievement_Portals",
		_id_KillMother = "clarc_achievement_KillMother",
		_id_Delivery = "clarc_achievement_Delivery",
		_gpid_Strangelove = "YOUR_GPGS_ACHIEVEMENT_ID_STRANGELOVE",
		_gpid_DroneMechanic = "YOUR_GPGS_ACHIEVEMENT_ID_DRONEMECHANIC",
		_gpid_GraveRobber = "YOUR_GPGS_ACHIEVEMENT_ID_GRAVEROBBER",
		_gpid_Survivor = "YOUR_GPGS_ACHIEVEMENT_ID_SURVIVOR",
		_gpid_NothingInThere = "YOUR_GPGS_ACHIEVEMENT_ID_NOTHINGINTHERE",
		_gpid_Sokobot = "YOUR_GPGS_ACHIEVEMENT_ID_SOKOBOT",
		_gpid_AccidentalRevenge = "YOUR_GPGS_ACHIEVEMENT_ID_ACCIDENTALREVENGE",
		_gpid_CannonBall = "YOUR_GPGS_ACHIEVEMENT_ID_CANNONBALL",
		_gpid_DroneRacer = "YOUR_GPGS_ACHIEVEMENT_ID_DRONERACER",
		_gpid_Twins = "YOUR_GPGS_ACHIEVEMENT_ID_TWINS",
		_gpid_Syringe = "YOUR_GPGS_ACHIEVEMENT_ID_SYRINGE",
		_gpid_EnterMother = "YOUR_GPGS_ACHIEVEMENT_ID_ENTERMOTHER",
		_gpid_Portals = "YOUR_GPGS_ACHIEVEMENT_ID_PORTALS",
		_gpid_KillMother = "YOUR_GPGS_ACHIEVEMENT_ID_KILLMOTHER",
		_gpid_Delivery = "YOUR_GPGS_ACHIEVEMENT_ID_DELIVERY";
	
	public static string ID_Strangelove { get { return _id_Strangelove; } }
	public static string ID_DroneMechanic { get { return _id_DroneMechanic; } }
	public static string ID_GraveRobber { get { return _id_GraveRobber; } }
	public static string ID_Survivor { get { return _id_Survivor; } }
	public static string ID_NothingInThere { get { return _id_NothingInThere; } }
	public static string ID_Sokobot { get { return _id_Sokobot; } }
	public static string ID_AccidentalRevenge { get { return _id_AccidentalRevenge; } }
	public static string ID_CannonBall { get { return _id_CannonBall; } }
	public static string ID_DroneRacer { get { return _id_DroneRacer; } }
	public static string ID_Twins { get { return _id_Twins; } }
	public static string ID_Syringe { get { return _id_Syringe; } }
	public static string ID_EnterMother { get { return _id_EnterMother; } }
	public static string ID_Portals { get { return _id_Portals; } }
	public static string ID_KillMother { get { return _id_KillMother; } }
	public static string ID_Delivery { get { return _id_Delivery; } }
	
	/// <summary>
	/// An unknown ID falls to the default case and is submitted as an empty string, which the
	/// manager then looks up like any other ID. If the manager is missing or not ready, nothing is
	/// sent and nothing is queued here. The method returns false in every case, so its result does
	/// not tell whether a submission happened.
	/// </summary>
	public static bool UnlockAchievement( string id )
	{
		string gpid;
		
		switch ( id )
		{
			case _id_Strangelove: gpid = _gpid_Strangelove; break;
			case _id_DroneMechanic: gpid = _gpid_DroneMechanic; break;
			case _id_GraveRobber: gpid = _gpid_GraveRobber; break;
			case _id_Survivor: gpid = _gpid_Survivor; break;
			case _id_NothingInThere: gpid = _gpid_NothingInThere; break;
			case _id_Sokobot: gpid = _gpid_Sokobot; break;
			case _id_AccidentalRevenge: gpid = _gpid_AccidentalRevenge; break;
			case _id_CannonBall: gpid = _gpid_CannonBall; break;
			case _id_DroneRacer: gpid = _gpid_DroneRacer; break;
			case _id_Twins: gpid = _gpid_Twins; break;
			case _id_Syringe: gpid = _gpid_Syringe; break;
			case _id_EnterMother: gpid = _gpid_EnterMother; break;
			case _id_Portals: gpid = _gpid_Portals; break;
			case _id_KillMother: gpid = _gpid_KillMother; break;
			case _id_Delivery: gpid = _gpid_Delivery; break;
			default: gpid = string.Empty; break;
		}
		
		// The null check matters because the manager is only assigned when a platform achievements
		// class initializes, as GPGSAchievements.Initialize does.
		if ( CommonCloudGaming.achievementsManager != null && CommonCloudGaming.achievementsManager.AchievementsReady )
			CommonCloudGaming.achievementsManager.SubmitAchievement( gpid, 100 );
		
		return false;
	}
}
