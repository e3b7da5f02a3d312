/*
 * Defines the base achievement service that platform classes derive from. Initialize stores the
 * main module and debug flag, subscribes to events, requests achievement data and only then marks
 * the object initialized. Deinitialize only unsubscribes. Every virtual member here just logs in
 * debug mode, and SubmitAchievement reports false.
 */
using UnityEngine;

public class PatternCloudGamingAchievements
{
	protected bool _initialized;
	/// <summary>
	/// Never set in this class; a subclass sets it once its achievement data has arrived.
	/// </summary>
	protected bool _achievementsReady;
	protected PatternCloudGamingMainInitializer _mainModule;
	protected bool _debug;
	
	// METHODS -----------------------------------------------------------------
	
	public PatternCloudGamingAchievements()
	{
	}
	
	public bool Initialized {
		get {
			return _initialized;
		}
	}
	
	public bool AchievementsReady {
		get {
			return _achievementsReady;
		}
	}
	
	public virtual void Initialize( PatternCloudGamingMainInitializer mainModule, bool debug )
	{
		if ( debug )
			mainModule.SetDebugMessage( "ACHIEVE INIT >> initialize base" );
		
		// These are stored before the subscribe and request calls below, because the debug logging
		// in those calls reads both fields.
		this._debug = debug;
		this._mainModule = mainModule;
		SubscribeToAchievementEvents();
		RequestAchievements();
		this._initialized = true;
	}
	
	public void Deinitialize()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE INIT >> deinitialize" );
		
		UnsubscribeFromAchievementEvents();
	}
	
	public virtual bool SubmitAchievement( string id, float progress )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE SUBMIT >> stump" );
		
		return false;
	}
	
	public virtual void CallAchievmentOverlay()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE OVERLAY CALL >> stump" );
	}
	
	protected virtual void RequestAchievements()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE REQUEST >> stump" );
	}
	
	protected virtual void StoreAchievmentTemporarily( string id )
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE STORE-TEMP >> stump" );
	}
	
	protected virtual void SubscribeToAchievementEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE EVENTS >> subscribe stump" );
	}
	
	protected virtual void UnsubscribeFromAchievementEvents()
	{
		if ( this._debug )
			this._mainModule.SetDebugMessage( "ACHIEVE EVENTS >> un-subscribe stump" );
	}
}
