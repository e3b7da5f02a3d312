/*
 * Base MonoBehaviour for a cloud-gaming layer: on Awake it registers itself as
 * CommonCloudGaming.mainInitManager, marks its status as InitializationRequested and calls a
 * subscribe hook that subclasses override. SetUpServiceModules obtains the achievements and
 * cloud-sync modules through overridable getters and initializes each one once. OnDestroy reverses
 * this by clearing the global reference, unsubscribing and deinitializing the modules. Step
 * messages collect in a capped list that OnGUI draws on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// PatternCloudGamingMainInitializer MonoBehaviour
// is the main initializer of the cloud-gaming environment
// and is to be attached to a GameObject as component

public class PatternCloudGamingMainInitializer : MonoBehaviour
{
	#region Properties

	/// <summary>
	/// Starting value of _initAttempts; each run of RetryInitializeAfterDelay lowers that count by
	/// one.
	/// </summary>
	protected const int MAX_INIT_ATTEMPTS = 6;
	
	public CloudGamingServiceStatus InitializationStatus
	{
		get { return _initializationStatus; }
	}
	
	#endregion
	
	#region Class Variabales
	
	protected CloudGamingServiceStatus _initializationStatus;
	
	protected bool _usesLeaderboards;
	protected PatternCloudGamingAchievements _achievementsModule;
	protected PatternCloudGamingCloudSync _cloudSyncModule;
	
	#endregion
	
	#region Debug

	/// <summary>
	/// All debug flags default to off. With _debugMainInit on, each step logs through
	/// SetDebugMessage and OnGUI shows the log; the other two flags are passed to the modules'
	/// Initialize.
	/// </summary>
	protected bool _debugMainInit = false;
	protected bool _debugAchievements = false;
	protected bool _debugCloudSync = false;

	#endregion

	#region Public Variables

	protected bool _usesAchievements = true;
	protected bool _usesCloudSync = true;
	protected int _initAttempts = MAX_INIT_ATTEMPTS;
	
	#endregion

	#region Protected variables

	protected List<string> _debugList = new List<string>(); // for debugging in screen

	#endregion

	#region Mono
	
	// For initializing main stuff
	public virtual void Awake()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING MAIN >> initializing Awake()");
		
		// setup global reference
		CommonCloudGaming.mainInitManager = this;
		
		// initialize main initializer
		Initialize();
	}
	
	public virtual void OnDestroy()
	{
		// Cleanup runs only if the component is still enabled when destroyed; a disabled component
		// leaves the global reference, subscriptions and modules as they were.
		if (this.enabled)
		{
			CommonCloudGaming.mainInitManager = null;
			UnsubscribeFromInitializationEvents();
			CleanUpServiceModules();
		}
	}
	
	#endregion
	
	#region Initializer
	
	protected virtual void Initialize()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING MAIN INIT >> initialize");

		_initializationStatus = CloudGamingServiceStatus.InitializationRequested;
		SubscribeToInitializationEvents();
	}
	
	/// <summary>
	/// Waits half a second, lowers _initAttempts and repeats Initialize; it does not compare the
	/// count against zero itself.
	/// </summary>
	protected IEnumerator RetryInitializeAfterDelay()
	{
		yield return new WaitForSeconds(0.5f);

		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING MAIN INIT >> retry initialize");

		_initAttempts--;
		Initialize();
	}
	
	// Virtual methods needed to be overwritten
	
	protected virtual void SubscribeToInitializationEvents()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING EVENTS >> subscribe stump");
	}
	
	protected virtual void UnsubscribeFromInitializationEvents()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING EVENTS >> un-subscribe stump");
	}
	
	#endregion
	
	#region Service Modules
	
	// This method gets called when we are initialized and authenticated
	// Sets up all the service modules whose usage is requested
	protected void SetUpServiceModules()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING MODULES >> setup");

		if (_usesAchievements)
		{
			if (_debugMainInit)
				SetDebugMessage("CLOUD GAMING MODULES >> setup achievements");
			
			// Modules are fetched lazily and kept, so the getter runs at most once while it
			// returns non-null.
			if (_achievementsModule == null)
				_achievementsModule = this.GetAchievementsManager();
			
			// A null module is skipped, and the Initialized check leaves an already initialized
			// module alone on repeated calls.
			if (_achievementsModule != null && _achievementsModule.Initialized == false)
				_achievementsModule.Initialize(this, _debugAchievements);
		}
		
		if (_usesCloudSync)
		{
			if (_debugMainInit)
				SetDebugMessage("CLOUD GAMING MODULES >> setup cloud-sync");

			if (_cloudSyncModule == null)
				_cloudSyncModule = this.GetCloudSyncMananger();
			
			if (_cloudSyncModule != null && _cloudSyncModule.Initialized == false)
				_cloudSyncModule.Initialize(this, _debugCloudSync);
		}
	}
	
	// This method is used to clean up all setup service modules when destroying
	protected void CleanUpServiceModules()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING MODULES >> cleanup");

		// Deinitialize is called on any module that was fetched, whether or not its Initialize
		// ran.
		if (_achievementsModule != null)
			_achievementsModule.Deinitialize();
		
		if (_cloudSyncModule != null)
			_cloudSyncModule.Deinitialize();
	}
	
	// Virtual methods needed to be overwritten
	
	protected virtual PatternCloudGamingAchievements GetAchievementsManager()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING GET MANAGER >> achievements stump");
		
		// Returning null makes SetUpServiceModules skip the achievements module.
		return null;
	}
	
	protected virtual PatternCloudGamingCloudSync GetCloudSyncMananger()
	{
		if (_debugMainInit)
			SetDebugMessage("CLOUD GAMING GET MANAGER >> cloud-sync stump");
		
		return null;
	}
	
	#endregion

	#region Debug

	public void OnGUI()
	{
		if (_debugMainInit)
		{
			GUILayout.BeginHorizontal();
			// Shifts the log 100 pixels in from the left edge.
			GUILayout.Space(100);
			
			// Debuging from array entered via 'SetDebugMessage'
			GUILayout.BeginVertical();
			foreach (string msg in _debugList)
				GUILayout.Label(msg);
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();
		}
	}

	public void SetDebugMessage(string meassage)
	{
		// Through this method the log never exceeds 31 entries: with 31 stored, the next message
		// empties the list and becomes its only entry, stamped with Time.time.
		if (_debugList.Count > 30)
			_debugList.Clear();
		_debugList.Add(meassage + " " + Time.time);
	}

	public bool GetDebuggable()
	{
		return _debugMainInit;
	}

	#endregion
}
