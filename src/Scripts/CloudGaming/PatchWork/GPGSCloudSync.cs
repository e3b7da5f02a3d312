/*
 * Syncs the number of unlocked levels with Google Play Game Services cloud state under a single
 * integer key. Initialize subscribes to the GPGManager cloud events, registers this object as the
 * shared cloud-sync manager and starts a load. The load success handler raises the cached unlock
 * count and pushes the restored state to Common.mainManager. StoreGameStateToCloud writes only
 * when the given count exceeds the highest count known from the cloud. Only the unlocked-level
 * count is synced; current level and license code are not stored.
 */
using UnityEngine;

public class GPGSCloudSync : PatternCloudGamingCloudSync
{
	/// <summary>
	/// The cloud state slot used for the unlocked-level count; the load, the state read and the
	/// write in StoreGameStateToCloud all use it.
	/// </summary>
	private const int GAMESTATE_UNLEVEL_KEY = 0;
	private bool _hasCloudLevelData;
	/// <summary>
	/// -1 means no cloud value has been seen yet, so any level count of 0 or more passes the store
	/// check; the value only ever rises.
	/// </summary>
	private int _cloudUnlockValue = -1;
	
	public override void Initialize( PatternCloudGamingMainInitializer mainModule, bool debug )
	{
		if ( debug )
			mainModule.SetDebugMessage( "GPGS CLOUD-SNC INIT >> initialize" );
		
		base.Initialize( mainModule, debug );
		CommonCloudGaming.cloudSyncManager = this;
		this.CheckForUpdatedCloudData();
	}
	
	// MEMBERS -----------------------------------------------------------------
	
	public void CheckForUpdatedCloudData()
	{
		// The result arrives through loadCloudDataForKeySucceededEvent or
		// loadCloudDataForKeyFailedEvent.
		PlayGameServices.loadCloudDataForKey( GAMESTATE_UNLEVEL_KEY, true );
	}
	
	// INTERFACE ---------------------------------------------------------------
	
	public override bool StoreGameStateToCloud( int levelsUnlocked, int currentLevel, int licenseCode )
	{
		if ( this._initialized )
		{
			if ( this._debug )
				this._mainModule.SetDebugMessage( "CLOUD-SYNC STORE TO CLOUD LV: " + levelsUnlocked );
			
			if ( this._hasCloudLevelData )
			{
				// int.Parse throws if the stored state is not a plain integer string.
				int cloudData = int.Parse( PlayGameServices.stateDataForKey( GAMESTATE_UNLEVEL_KEY ) );
				
				if ( cloudData > this._cloudUnlockValue )
				{
					if ( this._debug )
					{
						this._mainModule.SetDebugMessage( ">> OLD TEMP-FLAG: " + this._cloudUnlockValue );
						this._mainModule.SetDebugMessage( ">> OLD CLOUD-KEY: " + cloudData );
						this._mainModule.SetDebugMessage( ">> updated temp-flag" );
					}
					
					this._cloudUnlockValue = cloudData;
				}
				
				if ( this._debug )
					this._mainModule.SetDebugMessage(
						"CLOUD-SYNC STORE TO CLOUD >> old cloudstate LV: " + this._cloudUnlockValue );
			}
			
			// Example: with a cached value of 7, a levelsUnlocked of 6 writes nothing and returns
			// false, while 8 writes "8" and returns true. Without any loaded cloud data the cached
			// value is -1, so any count of 0 or more is written.
			if ( this._cloudUnlockValue < levelsUnlocked )
			{
				PlayGameServices.setStateData( levelsUnlocked.ToString(), GAMESTATE_UNLEVEL_KEY );
				
				if ( this._debug )
					this._mainModule.SetDebugMessage(
						"CLOUD-SNC STORE TO CLOUD >> success new cloudstate LV: " + levelsUnlocked );
				
				return true;
			
			} else if ( this._debug ) {
					this._mainModule.SetDebugMessage(
						"CLOUD-SNC STORE TO CLOUD >> higher in old cloudstate LV: " + this._cloudUnlockValue );
				
		}}
		
		return false;
	}
	
	/// <summary>
	/// Returns all fields as -1 unless the object is initialized and a cloud value has been loaded.
	/// Even then, only unlockedLevels is filled, with the cached count.
	/// </summary>
	public override CloudGameState RestoreGameStateFromCloud()
	{
		CloudGameState gameState = new CloudGameState( -1, -1, -1 );
		
		if ( this._initialized )
		{
			if ( this._debug )
				this._mainModule.SetDebugMessage( "CLOUD-SNC RESTORE FROM CLOUD" );
			
			if ( this._hasCloudLevelData )
			{
				gameState.unlockedLevels = this._cloudUnlockValue;
				
				if ( this._debug )
					this._mainModule.SetDebugMessage(
				"CLOUD-SNC RESTORE FROM CLOUD >> success LV: " + gameState.unlockedLevels );
				
			} else if ( this._debug ) {
					this._mainModule.SetDebugMessage(
						"CLOUD-SYNC RESTORE FROM CLOUD >> failed ERR: " + gameState.unlockedLevels );
		}}
		
		return gameState;
	}
	
	// EVENTS
	
	protected override void SubscribeToCloudDataEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC EVENTS >> subscribe" );
		
		GPGManager.loadCloudDataForKeyFailedEvent += this.loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent += this.loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent += this.updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent += this.updateCloudDataForKeySucceededEvent;
	}
	
	protected override void UnsubscribeFromCloudDataEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC EVENTS >> un-subscribe" );
		
		GPGManager.loadCloudDataForKeyFailedEvent -= this.loadCloudDataForKeyFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent -= this.loadCloudDataForKeySucceededEvent;
		GPGManager.updateCloudDataForKeyFailedEvent -= this.updateCloudDataForKeyFailedEvent;
		GPGManager.updateCloudDataForKeySucceededEvent -= this.updateCloudDataForKeySucceededEvent;
	}
	
	// EVENT HANDLERS ----------------------------------------------------------
	
	private void loadCloudDataForKeySucceededEvent( int key, string data )
	{
		// Parsed before the key check, so a non-numeric payload throws whatever the key is.
		int unlockCount = int.Parse( data );
		
		if ( this._debug )
		{
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> loading success:" );
			this._mainModule.SetDebugMessage( "KEY: " + key + "DATA-STRING: " + data );
		}
		
		if ( key == GAMESTATE_UNLEVEL_KEY && unlockCount > this._cloudUnlockValue )
		{
			this._cloudUnlockValue = unlockCount;
			this._hasCloudLevelData = true;
		}
		
		// Runs after every successful load, even when the key differs or the count did not rise,
		// so the main manager may receive the same count again.
		Common.mainManager.SyncGameFromCloud( this.RestoreGameStateFromCloud() );
	}
	
	private void loadCloudDataForKeyFailedEvent( string error )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> load fail ERR: " + error );
	}
	
	private void updateCloudDataForKeySucceededEvent( int key, string data )
	{
		if ( this._debug )
		{
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> uploaded to cloud:" );
			this._mainModule.SetDebugMessage( "KEY: " + key + "DATA-STRING: " + data );
		}
	}
	
	private void updateCloudDataForKeyFailedEvent( string error )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> update fail ERR: " + error );
	}
	
	private void clearCloudDataForKeyFailedEvent( string error )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> clear fail ERR: " + error );
	}
	
	private void clearCloudDataForKeySucceededEvent( string param )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> clear success: " + param );
	}
	
	private void deleteCloudDataForKeyFailedEvent( string error )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> delete fail ERR: " + error );
	}
	
	private void deleteCloudDataForKeySucceededEvent( string param )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "GPGS CLOUD-SYNC DATA CALLBACK >> delete success: " + param );
	}
}
