/*
 * Implements achievements on Google Play Game Services on top of the base class. Initialize
 * registers this object as the shared achievements manager, and then the base subscribes to the
 * GPGManager events and asks for a data reload. The reload success handler copies all achievement
 * metadata into _achievementData and sets ready. Until then, SubmitAchievement remembers one
 * pending ID and requests another reload. Unlock results come back through events: success marks
 * the local metadata entry unlocked, and failure makes the ID pending again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GPGSAchievements : PatternCloudGamingAchievements
{
	private List<GPGAchievementMetadata> _achievementData;
	/// <summary>
	/// Holds at most one pending achievement ID; a newer pending submit overwrites an older one,
	/// and the empty string means none.
	/// </summary>
	private string cachedAchievementID = string.Empty;
	
	/// <summary>
	/// Compared against the integer state in each metadata entry, so the member order fixes the
	/// values: Unlocked is 0, Revealed 1, Hidden 2.
	/// </summary>
	private enum AchievementState
	{
		Unlocked,
		Revealed,
		Hidden
	}
	
	public GPGSAchievements()
	{
	}
	
	public List<GPGAchievementMetadata> AchiementData {
		get {
			return this._achievementData;
		}
	}
	
	public override void Initialize( PatternCloudGamingMainInitializer mainModule, bool debug )
	{
		if ( debug )
			mainModule.SetDebugMessage( "GPGS ACHIEVE INIT >> initialize" );
		
		// Assigned before base.Initialize so that ManagerAchievements can reach this manager as
		// soon as the reload is requested.
		CommonCloudGaming.achievementsManager = this;
		PlayGameServices.setAchievementToastSettings( GPGToastPlacement.Bottom, 50 );
		base.Initialize( mainModule, debug );
	}
		
	/// <summary>
	/// Returns true only when the ID is in the loaded metadata and its state is not yet Unlocked;
	/// in that case the unlock is sent. Example: an ID with state Revealed is sent and returns
	/// true. Calling again after the success event has marked it Unlocked sends nothing and returns
	/// false. Before the data is ready, it returns false and defers the ID.
	/// </summary>
	public override bool SubmitAchievement( string id, float progress )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE SUBMIT >> " + id );
		
		bool unlock = false;
		
		if ( !this._achievementsReady )
		{
			this.cachedAchievementID = id;
			this.RequestAchievements();
			
		} else if ( this._initialized && this._achievementsReady ) {
			
			foreach ( GPGAchievementMetadata data in this._achievementData )
				
				if ( data.achievementId == id )
				{
					if ( this._debug )
						this._mainModule.SetDebugMessage( "GPGS ACHIEVE SUBMIT >> matching ID" );
		
					if ( data.state != (int) AchievementState.Unlocked )
						unlock = true;
		
					break;
				}
		}
		
		if ( unlock )
		{
			if ( this._debug )
				this._mainModule.SetDebugMessage( "GPGS ACHIEVE SUBMIT >> sent to client" );
			
			PlayGameServices.unlockAchievement( id, true );
		}
			
		return unlock;
	}
	
	public override void CallAchievmentOverlay()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE OVERLAY CALL" );
		
		PlayGameServices.showAchievements();
	}
	
	protected override void RequestAchievements()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE REQUEST" );
		
		PlayGameServices.reloadAchievementAndLeaderboardData();
	}
	
	/// <summary>
	/// Keeps the local metadata in step after a confirmed unlock, so repeat submissions of the same
	/// ID are skipped without a service call. Does nothing before the data is ready or for an
	/// unknown ID.
	/// </summary>
	protected override void StoreAchievmentTemporarily( string id )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE STORE-TEMP " + id );
		
		if ( this._achievementsReady )
			
			foreach ( GPGAchievementMetadata data in this._achievementData )
				
				if ( data.achievementId == id )
				{
					if ( this._debug )
						this._mainModule.SetDebugMessage( "GPGS ACHIEVE STORE-TEMP >> unlocked" );
					
					data.state = (int) AchievementState.Unlocked;
					return;
				}
	}
	
	// OVERRIDES ---------------------------------------------------------------
	
	protected override void SubscribeToAchievementEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE EVENTS >> subscribe" );
		
		GPGManager.reloadDataForKeyFailedEvent += this.reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent += this.reloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent += this.unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += this.unlockAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent += this.revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent += this.revealAchievementSucceededEvent;
	}
	
	protected override void UnsubscribeFromAchievementEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS ACHIEVE EVENTS >> un-subscribe" );
		
		GPGManager.reloadDataForKeyFailedEvent -= this.reloadDataForKeyFailedEvent;
		GPGManager.reloadDataForKeySucceededEvent -= this.reloadDataForKeySucceededEvent;
		GPGManager.unlockAchievementFailedEvent -= this.unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= this.unlockAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= this.revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= this.revealAchievementSucceededEvent;
	}
	
	// EVENT HANDLING ----------------------------------------------------------
	
	private void reloadDataForKeyFailedEvent( string error )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> reload key data fail: " + error );
	}
	
	private void reloadDataForKeySucceededEvent( string param )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> reload key data success: " + param );
			
		this._achievementData = PlayGameServices.getAllAchievementMetadata();
		this._achievementsReady = true;
		
		// Replays the deferred ID now that the metadata exists. The ID is cleared only after the
		// call, and because ready is already true, the call cannot cache it again.
		if ( this.cachedAchievementID != string.Empty )
		{
			this.SubmitAchievement( this.cachedAchievementID, 100 );
			this.cachedAchievementID = string.Empty;
		}
	}
	
	private void unlockAchievementFailedEvent( string achievementId, string error )
	{
		if ( this._debug )
		{
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> update fail: " + achievementId );
			this._mainModule.SetDebugMessage( "ERR: " + error );
		}
		
		// The failed ID becomes the pending one, but it is only resent when a later reload success
		// runs, since nothing here requests a reload.
		this.cachedAchievementID = achievementId;
	}
	
	private void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> update success: " + achievementId + "New: " +
				newlyUnlocked );
		
		this.StoreAchievmentTemporarily( achievementId );
	}
	
	private void incrementAchievementFailedEvent( string achievementId, string error )
	{
		if ( this._debug )
		{
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> increment fail: " + achievementId );
			this._mainModule.SetDebugMessage( "ERR: " + error );
		}
	}
	
	private void incrementAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> increment success: " + achievementId + "New: " +
				newlyUnlocked );
	}
	
	private void revealAchievementFailedEvent( string achievementId, string error )
	{
		if ( this._debug )
		{
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> reveal fail: " + achievementId );
			this._mainModule.SetDebugMessage( "ERR: " + error );
		}
	}
	
	private void revealAchievementSucceededEvent( string achievementId )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE CALLBACK >> increment success: " + achievementId );
	}
}
