/*
 * Starts Google Play Game Services on Android and drives the player sign-in that enables the
 * service modules. Awake turns the component off on any other platform and skips base.Awake there.
 * Initialize runs the base setup and then tries a silent sign-in. The authentication events decide
 * what follows: success marks the service Ready and sets up the achievement and cloud-sync modules
 * from the two factory overrides. Failure retries after a delay while attempts remain, or else
 * falls back to a single interactive sign-in.
 */
using UnityEngine;

public class GPGSMainInitializer : PatternCloudGamingMainInitializer
{
	private bool _listeningToEvents;
	/// <summary>
	/// Ensures the interactive sign-in is offered at most once per instance.
	/// </summary>
	private bool _triedManualLogin;
	private RuntimePlatform modulePlatform = RuntimePlatform.Android;
	
	public override void Awake()
	{
		if ( Application.platform == modulePlatform )
			this.enabled = true;
		else
			this.enabled = false;
		
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS MAIN INIT Awake() enabled: " + this.enabled );
		
		if ( this.enabled )
		{
			PlayGameServices.setWelcomeBackToastSettings( GPGToastPlacement.Top, 50 );
			base.Awake();
		}
	}
	
	// MEMBER ------------------------------------------------------------------
	
	protected override PatternCloudGamingAchievements GetAchievementsManager()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS GET MANAGER >> achievements" );
		
		return new GPGSAchievements();
	}
	
	protected override PatternCloudGamingCloudSync GetCloudSyncMananger()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS GET MANAGER >> cloud-sync" );
		
		return new GPGSCloudSync();
	}
	
	public void CallManualUserLogin()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS USER LOGIN >> call manually" );
		
		// The outcome arrives through the same authentication events as the silent attempt.
		PlayGameServices.authenticate();
	}
	
	protected override void Initialize()
	{
		base.Initialize();
		// avoid appearing on invervening screens --v
		PlayGameServices.attemptSilentAuthentication();
		
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS MAIN INIT >> done" );
	}
	
	// EVENTS ------------------------------------------------------------------
	
	protected override void SubscribeToInitializationEvents()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS MAIN EVENTS >> subscribe" );
		
		// Set so that UnsubscribeFromInitializationEvents only removes handlers that were added.
		this._listeningToEvents = true;
		GPGManager.authenticationSucceededEvent += this.authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += this.authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent += this.licenseCheckFailedEvent;
		GPGManager.profileImageLoadedAtPathEvent += this.profileImageLoadedAtPathEvent;
		GPGManager.finishedSharingEvent += this.finishedSharingEvent;
		GPGManager.userSignedOutEvent += this.userSignedOutEvent;
	}
	
	protected override void UnsubscribeFromInitializationEvents()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS MAIN EVENTS >> un-subscribe" );
		
		if ( this._listeningToEvents )
		{
			this._listeningToEvents = false;
			GPGManager.authenticationSucceededEvent -= this.authenticationSucceededEvent;
			GPGManager.authenticationFailedEvent -= this.authenticationFailedEvent;
			GPGManager.licenseCheckFailedEvent -= this.licenseCheckFailedEvent;
			GPGManager.profileImageLoadedAtPathEvent -= this.profileImageLoadedAtPathEvent;
			GPGManager.finishedSharingEvent -= this.finishedSharingEvent;
			GPGManager.userSignedOutEvent -= this.userSignedOutEvent;
		}
	}
	
	// EVENT HANDLING ----------------------------------------------------------
	
	private void authenticationSucceededEvent( string param )
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS PLAYER LOGIN CALLBACK >> login autheticated: " + param );
		
		// The guard keeps SetUpServiceModules from running again on a repeated success. After a
		// sign-out sets the status to Unavailable, the next success runs it again.
		if ( this._initializationStatus != CloudGamingServiceStatus.Ready )
		{
			this._initializationStatus = CloudGamingServiceStatus.Ready;
			this.SetUpServiceModules();
		}
	}
	
	private void authenticationFailedEvent( string error )
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS PLAYER LOGIN CALLBACK >> failed ERR: " + error );
		
		this._initializationStatus = CloudGamingServiceStatus.Unavailable;
		
		// While the attempt counter is above zero, the retry coroutine is used. Only when it has
		// reached zero is the interactive sign-in tried, and then just once.
		if ( this._initAttempts > 0 )
		{
			this.StartCoroutine( this.RetryInitializeAfterDelay() );
			
		} else if ( !this._triedManualLogin ) {
			
			this._triedManualLogin = true;
			this.CallManualUserLogin();
		}
	}
	
	private void userSignedOutEvent()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS PLAYER LOGIN CALLBACK >> has logged out" );
		
		// Only the status changes; modules already set up are left as they are.
		this._initializationStatus = CloudGamingServiceStatus.Unavailable;
	}
	
	private void licenseCheckFailedEvent()
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS LICENSE CHECK >> failed" );
	}
	
	private void profileImageLoadedAtPathEvent( string path )
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS PROFILE IMAGE >> loaded: " + path );
	}
	
	private void finishedSharingEvent( string errorOrNull )
	{
		if ( this._debugMainInit )
			this.SetDebugMessage( "GPGS SHARING >> finished: " + errorOrNull );
	}
}
