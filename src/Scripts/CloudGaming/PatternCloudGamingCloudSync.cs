/*
 * Defines the cloud game-state record and the base cloud-sync service that platform classes
 * override. Initialize stores the main module and debug flag, subscribes to events and then marks
 * the object initialized. Deinitialize only unsubscribes. The base store reports false, and the
 * base restore returns every field as -1.
 */
using UnityEngine;

/// <summary>
/// A field of -1 means no value is available; the shown RestoreGameStateFromCloud implementations
/// start from all -1 and fill in only what they have.
/// </summary>
public struct CloudGameState
{
	public int unlockedLevels;
	public int currentLevel;
	public int licenseCode;
	
	public CloudGameState( int unlockedLevels, int currentLevel, int licenseCode )
	{
		this.unlockedLevels = unlockedLevels;
		this.currentLevel = currentLevel;
		this.licenseCode = licenseCode;
	}
}

public class PatternCloudGamingCloudSync
{
	protected const string LEVELS_UNLOCKED_SKEY = "UnlockedLevels";
	protected const int LEVELS_UNLOCKED_IKEY = 0;
	protected bool _initialized;
	protected PatternCloudGamingMainInitializer _mainModule;
	protected bool _debug;
	
	// METHODS -----------------------------------------------------------------
	
	public PatternCloudGamingCloudSync()
	{
	}
	
	public bool Initialized {
		get {
			return _initialized;
		}
	}
	
	public virtual void Initialize( PatternCloudGamingMainInitializer mainModule, bool debug )
	{
		if ( debug )
			mainModule.SetDebugMessage( "CLOUD-SYNC INIT >> initialize base" );		
		
		// Stored before the subscribe call, whose debug logging reads both fields.
		this._debug = debug;
		this._mainModule = mainModule;
		SubscribeToCloudDataEvents();
		this._initialized = true;
	}
	
	public void Deinitialize()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "CLOUD-SYNC INIT >> deinitialize" );
		
		UnsubscribeFromCloudDataEvents();
	}
	
	public virtual bool StoreGameStateToCloud( int levelsUnlocked, int currentLevel, int licenseCode )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "CLOUD-SYNC STORE TO CLOUD >> stump" );
		
		return false;
	}
	
	public virtual CloudGameState RestoreGameStateFromCloud()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "CLOUD-SYNC RESTORE FROM CLOUD >> stump" );
		
		CloudGameState returnValue = new CloudGameState( -1, -1, -1 );
		return returnValue;
	}
	
	// EVENTS
	
	protected virtual void SubscribeToCloudDataEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "CLOUD-SYNC EVENTS >> subscribe stump" );
	}
	
	protected virtual void UnsubscribeFromCloudDataEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "CLOUD-SNC EVENTS >> un-subscribe stump" );
	}
}
