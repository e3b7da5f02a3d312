/*
 * Updates an enemy's respawn setup when a layer 14 collider with EnemyPatternAnchor enters, and
 * disables the collider afterwards if singleUse is set. With isClarkSync set, entering only
 * records the enemy heart and processTriggerEvent applies it later. If none was recorded by then,
 * isClarkSync is cleared so the next entry acts at once.
 */
using UnityEngine;

internal class GameStateTriggerRespawnEnemy : MonoBehaviour {
	
	public bool singleUse = true;
	public bool isClarkSync;
	
	private GameStateLevelSave gameStateLevelSave;
	private ClarkControlGrapple controlGrapple;
	private EnemyPatternAnchor anchorControl;
	private EnemyPatternHeart heartControl;
	
	internal void setTriggerActivity(bool active){
		collider.enabled = active;
	}
	
	internal void processTriggerEvent(){
		if(heartControl != null){
			heartControl.updateRespawnSetup(false);
			if(singleUse)
				collider.enabled = false;
		} else {
			isClarkSync = false;
		}
	}
	
	internal void OnTriggerEnter(Collider enteringCollider) {
		if(enteringCollider.gameObject.layer == 14) {
			anchorControl = enteringCollider.gameObject.GetComponent<EnemyPatternAnchor>();
			if(anchorControl != null){
				heartControl = anchorControl.getEnemyHeartControl();
				if(isClarkSync == false){
					heartControl.updateRespawnSetup(false);
					if(singleUse)
						collider.enabled = false;
				}
			}
		}
	}
}
