/*
 * Unlocks an achievement when a collider on layer 11 enters this object's trigger. The achievement
 * chosen in the field is mapped to an ID constant from ManagerAchievements. The component then
 * sets itself disabled.
 */
using UnityEngine;

public class AchievementTrigger : MonoBehaviour {

	/// <summary>
	/// Selects which achievement to unlock; a value without a matching case unlocks nothing.
	/// </summary>
	public Achievement achievemnet;

	public AchievementTrigger () { }

	public void OnTriggerEnter (Collider enteringCollider) {
		// Only colliders whose GameObject is on layer 11 react; every other layer is ignored.
		if (enteringCollider.gameObject.layer == 11) {
			switch (achievemnet) {
			case Achievement.Strangelove:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Strangelove);
				break;
			case Achievement.Mechanic:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_DroneMechanic);
				break;
			case Achievement.Grave:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_GraveRobber);
				break;
			case Achievement.Survivor:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Survivor);
				break;
			case Achievement.Nothing:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_NothingInThere);
				break;
			case Achievement.Sokobot:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Sokobot);
				break;
			case Achievement.Cannon:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_CannonBall);
				break;
			case Achievement.Racer:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_DroneRacer);
				break;
			case Achievement.Twins:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Twins);
				break;
			case Achievement.Syringe:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Syringe);
				break;
			case Achievement.Mothership:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_EnterMother);
				break;
			case Achievement.Portals:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Portals);
				break;
			case Achievement.Motherkill:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_KillMother);
				break;
			case Achievement.Delivery:
				ManagerAchievements.UnlockAchievement (ManagerAchievements.ID_Delivery);
				break;
			}
			// Runs after any layer-11 entry, even when the selected value matched no case.
			this.enabled = false;
		}
	}
}
