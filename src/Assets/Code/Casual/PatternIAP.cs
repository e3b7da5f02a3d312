/*
 * Base behaviour for unlocking the full game through an in-app purchase. Store-specific work
 * (init, receipt and product queries, purchase, restore, storage) sits in virtual stubs that log
 * and return false. Start tries a local license, then a storage license, and otherwise calls
 * initIAP. connectStore chooses between a receipt check and a product query. The wait coroutines
 * poll the shared Call/Valid flag pairs and then call unlockGame or showBuyButton. unlockGame
 * persists the license to PlayerPrefs and sets the license on the main manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



// Class-interface



public class PatternIAP : MonoBehaviour, IPurchase {

	// Request type



	
	protected bool requestIAP;
	/// <summary>
	/// Flags marking that a receipt or product request is in progress; the wait coroutines clear
	/// them when they end.
	/// </summary>
	protected bool requestReceipts;
	protected bool requestProducts;



	// Server and initialising checks
	
	
	
	protected bool serverCall;
	/// <summary>
	/// serverValid decides connectStore's branch. When it is false, every connectStore call starts
	/// initIAP again.
	/// </summary>
	protected bool serverValid;
	
	/// <summary>
	/// Each "Call" flag means an answer arrived, and its "Valid" partner says whether that answer
	/// was positive. The wait coroutines reset both to false before polling.
	/// </summary>
	protected bool productsCall;
	protected bool productsValid;
	
	protected bool receiptsCall;
	protected bool receiptsValid;
	
	protected const float timeOut = 300f;

	
	/// <summary>
	/// Set when connectStore had to start initIAP itself. The next connectStore with a valid server
	/// then queries products instead of receipts, and clears this flag.
	/// </summary>
	protected bool lateInit;




	// Debug stuff



	public bool debug = false;


	/// <summary>
	/// Forced to false in Start unless debug is on. retreiveReceipts logs to the console only when
	/// bugConsole is set.
	/// </summary>
	public bool bugConsole = false;
	public bool bugGUI = false;

	/// <summary>
	/// Log lines drawn by OnGUI; setDebugMessage keeps at most 31 entries.
	/// </summary>
	protected List<string> debugList = new List<string>();
	
	
	
	
	// Local references



	protected CUIManagerMain 	mainManager;

	protected CUIShopMenu 		shopMenu;



	// Content control


	protected float licensePrice = 0;
	
	/// <summary>
	/// Used when licensePrice is not positive, so the buy button shows a store-formatted price text
	/// instead of a number.
	/// </summary>
	protected string licensePriceTag = null;
	
	





	// Store GUI things //
	
	protected GenericCallback storeCallback;
	
	
	/// <summary>
	/// True only between buyLicense and the next unlockGame, so receipt messages appear in the shop
	/// only for purchases started there.
	/// </summary>
	protected bool fromShop = false;
	
	
	protected bool restoreOnConnection = false;
	
	
	
	
	
	
	// Player state //
	
	
	// This should be passed on instantiation...
	
	protected Player player = Player.P01;
	
	
	
	
	
	
	
	
	// Interface methods //
	
	public virtual void Awake() {
		
	}
	
	public virtual void OnDestroy() {
		
	}
	
	
	
	

	/// <summary>
	/// The checks run in order: local license, then storage license, then initIAP. The store is
	/// touched only when both local checks fail.
	/// </summary>
	public virtual void Start() {
		
		if (!debug) {
			bugConsole = false;
			bugGUI = false;
		
		} else {
			setDebugMessage("CLARC_IAP Start() >> LOCAL license check");
		}
		
		
		if (!checkForLocalLicense()) {
			
			
			if (!checkForStorageLicense()) {
			
				if (debug) {
					setDebugMessage("CLARC_IAP Start() >> SERVER init early");
				}
				
				initIAP();
			}
		}
		
	}




	/// <summary>
	/// A registered callback runs once, after waitForReceipts finishes, and is then dropped.
	/// </summary>
	public void setStoreCallback(GenericCallback callback) {
		if (debug) {
			setDebugMessage("CLARC_IAP setStoreCallback()");
		}
		
		storeCallback = callback;
	}



	/// <summary>
	/// The callback is invoked without a null check, so callers must test storeCallback first, as
	/// waitForReceipts does.
	/// </summary>
	protected void consumeStoreCallback() {
		if (debug) {
			setDebugMessage("CLARC_IAP consumeStoreCallback()");
		}
		
		
		storeCallback();
		
		
		// Consumed or not, remove request
		storeCallback = null;
	}



	/// <summary>
	/// With a valid server: a game-start call without lateInit checks receipts for an existing
	/// license. Any other call queries products to fill the buy button. Without a valid server, it
	/// marks lateInit and initialises the store.
	/// </summary>
	public virtual void connectStore(bool gameStart) {
		
		
		if (serverValid) {
		
			// Just called by TitleMenu at Start()
			if (gameStart && !lateInit) {
			
				if (debug) {
					setDebugMessage("CLARC_IAP connectStore() >> SERVER license check");
				}
				
				retreiveReceipts();
			
				
			} else {
				lateInit = false;
				
				
				if (debug) {
					setDebugMessage("CLARC_IAP connectStore() >> PRODUCTS query on connect");
				}
				
				retreiveProducts();
			}
		
		} else {
			if (debug) {
				setDebugMessage("CLARC_IAP connectStore() >> SERVER init late");
			}
			
			lateInit = true;
		
			initIAP();
		}
		
	}




	public virtual void buyLicense(int productIndex) {
		if (debug) {	
			setDebugMessage("CLARC_IAP buyLicense() >> PURCHASE called by shop button");
		}
		
		// Marks this purchase as shop-initiated so unlockGame reports the result to the shop menu.
		fromShop = true;


		purchaseProduct(productIndex);
	}




	/// <summary>
	/// Base version always reports that nothing was restored.
	/// </summary>
	public virtual bool restoreLicense() {
		if (debug) {
			setDebugMessage("CLARC_IAP restoreLicense() >> STUMP");
		}
		
		
		return false;
	}




	public virtual void disconnectStore() {
		if (debug) {
			setDebugMessage("CLARC_IAP disconnectStore()");
		}

		// Stopping coroutines ends any running wait timer, so neither unlockGame nor the store
		// callback fires afterwards.
		StopAllCoroutines();


		requestIAP = false;

		requestReceipts = false;
		requestProducts = false;
		
		
		serverCall = false;
		// With serverValid false, the next connectStore goes back through initIAP.
		serverValid = false;
		
		productsCall = false;
		productsValid = false;
		
		receiptsCall = false;
		receiptsValid = false;
		
		
		lateInit = false;
		
	}



	
	
	
	// Support methods //
	
	
	// LOCAL //



	protected virtual bool checkForLocalLicense() {

		// A preset Full license also writes the PlayerPrefs key, so later starts find it even if
		// the preset changes. A Demo preset returns true without storing anything, which keeps the
		// store out of the start-up path.
		if (mainManager.initialLicense == License.Full) {
			
			if (debug) {
				setDebugMessage("CLARC_IAP checkForLocalLicense() << PRESET license found");
			}
			
			storeLicense();
			
			unlockGame(true);
			
			return true;
		
		} else if (mainManager.initialLicense == License.Demo) {
			
			if (debug) {
				setDebugMessage("CLARC_IAP checkForLocalLicense() << DEMO license restricted");
			}
						
			unlockGame(false);
			
			return true;
			
		} else {
			
			
			// Any positive stored value counts as licensed; storeLicense writes 1000.
			if (PlayerPrefs.HasKey ("license") && PlayerPrefs.GetInt("license") > 0) {
			
				if (debug) {
					setDebugMessage("CLARC_IAP checkForLocalLicense() << P-PREF license found");
				}
			
				unlockGame(true);

				return true;

			
			} else {
				if (debug) {
					setDebugMessage("CLARC_IAP checkForLocalLicense() << MISSING local licence");
				}
				
				return false;
			}
		}
	}
	
	
	
	// SERVER //

	protected virtual void checkForServerLicense() {
		if (debug) {
			setDebugMessage("CLARC_IAP checkForServerLicense()");
		}
		
		
		// The base retreiveReceipts always returns false, so without an override this always falls
		// back to unlockGame(false).
		if (!retreiveReceipts()) {
			if (debug) {
				setDebugMessage("CLARC_IAP checkForServerLicense() << SERVER not connected");
			}
			
			unlockGame(false);
		}
	}





	// STORAGE //
	
	protected virtual bool checkForStorageLicense() {
		if (debug) {
			setDebugMessage("CLARC_IAP checkForStorageLicense() << STUMP");
		}
		
		return false;
	}







	// INIT //

	protected virtual void createInternalProduct() {
		if (debug) {
			setDebugMessage("CLARC_IAP createInternalProduct() << STUMP");
		}
	}




	/// <summary>
	/// Subclasses are expected to start the store connection here and set serverCall and
	/// serverValid.
	/// </summary>
	protected virtual void initIAP() {
		if (debug) {
			setDebugMessage("CLARC_IAP initIAP() << STUMP");
		}
	}






	// QUERY //
	
	// Receipts
	
	protected virtual bool retreiveReceipts() {
		if (bugConsole) {
			Debug.Log("CLARC_IAP retreiveReceipts() << STUMP");
		}
		
		return false;
	}



	// Products
	
	protected virtual bool retreiveProducts() {
		if (debug) {
			setDebugMessage("CLARC_IAP retreiveProducts() << STUMP");
		}
		
		return false;
	}





	// PURCHASE //
	
	protected virtual bool purchaseProduct(int productIndex) {
		if (debug) {
			setDebugMessage("CLARC_IAP purchaseProduct() << STUMP");
		}
		
		return false;
	}











	// Timers //
	
	protected virtual IEnumerator waitForIAP(float timeLimit) {
		if (debug) {
			setDebugMessage("CLARC_IAP waitForIAP() << STUMP");
		}
		
		yield return new WaitForSeconds(timeLimit);
	}
	
	
	
	
	
	/// <summary>
	/// Polls once per frame until receiptsCall is set or timeLimit seconds pass. A timeout is
	/// treated the same as an invalid receipt: unlockGame(false).
	/// </summary>
	protected virtual IEnumerator waitForReceipts(float timeLimit) {
		
		if (debug) {
			setDebugMessage("CLARC_IAP waitForReceipts() >> TIMER start");
		}
		
		receiptsCall = false;
		receiptsValid = false;
		
		
		float timeStart = Time.time;
		while (!receiptsCall && Time.time - timeStart < timeLimit) {
			yield return null; 
		}
		
		
		if (debug) {
			setDebugMessage("CLARC_IAP waitForReceipts() >> TIMER stop before timeout? " + receiptsCall);
		}
		
		
		if (receiptsCall) {
		
			if (debug) {
				setDebugMessage("CLARC_IAP waitForReceipts() >> RECEIPTS valid? " + receiptsValid);
			}
		
			if (receiptsValid) {
				unlockGame(true);
			
			} else {
				unlockGame(false);
			}
		
		} else {

			if (debug) {
				setDebugMessage("CLARC_IAP waitForReceipts() >> TIMER hits limit: " + timeLimit);
			}
			
			unlockGame(false);
		}
		
		
		// The request flag is cleared before the callback, so the callback may start a new
		// request.
		requestReceipts = false;
				
				
		if (storeCallback != null) 
			consumeStoreCallback();
		
	}
	
	
	
	
	
	
	
	/// <summary>
	/// Polls like waitForReceipts. On success, a positive numeric price wins over the price tag.
	/// When products are valid but neither is set, nothing is shown.
	/// </summary>
	protected virtual IEnumerator waitForProducts(float timeLimit) {
		
		if (debug) {
			setDebugMessage("CLARC_IAP waitForProducts() >> TIMER start");
		}
		
		productsCall = false;
		productsValid = false;
		
		float timeStart = Time.time;
		while (!productsCall && Time.time - timeStart < timeLimit) {
			yield return null; 
		}
		
		if (debug) {
			setDebugMessage("CLARC_IAP waitForProducts() >> TIMER stop before timeout? " + productsCall);
		}
		
		if (productsCall) {
			
			if (debug) {
				setDebugMessage("CLARC_IAP waitForProducts() >> PRODUCTS valid? " + productsValid);
			}

			if (productsValid) {
				
				// Passing -1 with the tag makes showBuyButton skip the numeric branch.
				if (licensePrice > 0)
					showBuyButton(true, licensePrice, null);
				
				
				else
					if (licensePriceTag != null)
						showBuyButton(true, -1, licensePriceTag);
			
			} else {

				showBuyButton(false, 0, null);
			}
			
		} else {
			
			if (debug) {
				setDebugMessage("CLARC_IAP waitForProducts() >>TIMER hits limit: " + timeLimit);
			}
		
			showBuyButton(false, 0, null);
		}
		
		
		requestProducts = false;
	}
	
	
	
	
	
	
	
	
	
	
	
	// User decisions //
	
	protected virtual void showBuyButton(bool show, float priceCents, string priceTag) {
		// A false show request only logs; the shop menu is not changed.
		if (debug) {
			setDebugMessage("CLARC_IAP showBuyButton() << SHOW? " + show);
		}
		
		if (show) {
		
			if (priceCents > 0) {
				shopMenu.setPurchaseReady(priceCents);
			
			} else if (priceTag != null) {
				shopMenu.setPurchaseReady(priceTag);
			}
		
		}
	}
	
	
	
	
	
	protected virtual void unlockGame(bool unlock) {
		
		if (debug) {
			setDebugMessage("CLARC_IAP unlockGame() << UNLOCK? " + unlock);
		}
		
		
		// A successful unlock stores the license and sets Full, except that a Demo build stays
		// Demo.
		if (unlock) {
			storeLicense();
			
						
			if (fromShop && shopMenu.ongoingPurchase)
				shopMenu.setReceiptMessage(true);
			
			
			if (mainManager.initialLicense != License.Demo) {
				mainManager.setLicense(License.Full);
				
			} else {
				mainManager.setLicense(License.Demo);
			}
		
					
		} else {
			
			// A failed unlock restores whatever initialLicense is. Values outside the four cases
			// leave the current license unchanged.
			if (fromShop)
				shopMenu.setReceiptMessage(false);

			
			switch (mainManager.initialLicense) {
				
				case License.Trial :
					mainManager.setLicense(License.Trial);
					break;
				
				case License.TrialExtended :
					mainManager.setLicense(License.TrialExtended);
					break;
				
				case License.Demo :
					mainManager.setLicense(License.Demo);
					break;
				
				case License.Full :
					mainManager.setLicense(License.Full);
					break;
			}
			
		}
		
		
		// Reset on every path so a later non-shop unlock does not report to the shop.
		fromShop = false;
	}
	
	
	
	
	
	
	// OTHER //

	protected virtual void storeLicense() {
		if (debug) {
			setDebugMessage("CLARC_IAP storeLicense() << NEW LICENSE stored");
		}

		
		// Writes 1000 and saves immediately, so checkForLocalLicense's "greater than 0" test
		// passes on the next start.
		PlayerPrefs.SetInt("license", 1000);
		PlayerPrefs.Save();
	}
	
	
	
	
	
	
	
	protected void OnGUI() {
		
		
		// Developer test keys
		if (mainManager.develop) {
			
			if (ControlFreak.GetButtonDown(ControllerButton.LT, player) || Input.GetKeyDown(KeyCode.U)) {
			
			
				if (PlayerPrefs.HasKey("license")) {
					PlayerPrefs.DeleteKey("license");
				}
				
				PlayerPrefs.Save();
				
				
				
				mainManager.setLicense(License.Trial);
				
				mainManager.resetAllLevels();
			
			}
			
			

			
			if (ControlFreak.GetButtonDown(ControllerButton.RT, player) || Input.GetKeyDown(KeyCode.I)) {
				mainManager.setLicense(License.Full);
			}

			
			
			
			if (ControlFreak.GetButtonDown(ControllerButton.LB, player) || Input.GetKeyDown(KeyCode.O)) {
				mainManager.resetAllLevels();
			}
			
			
			if (ControlFreak.GetButtonDown(ControllerButton.RB, player) || Input.GetKeyDown(KeyCode.P)) {
				mainManager.unlockAllLevels();
			}
		
		}
		
		
		
		// Debug
		if (debug) {
		
			// With debug on, X clears the log, and the remaining lines are drawn 100 pixels in
			// from the left.
			if ( ControlFreak.GetButtonDown(ControllerButton.X, player) ) {
				debugList.Clear();
				
				setDebugMessage("CLEARED debug messages");
			}
			
			
			
			GUILayout.BeginHorizontal();
			GUILayout.Space(100);
			GUILayout.BeginVertical();
			
			foreach (string line in debugList) {
				GUILayout.Label(line);
			}
			
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();
		}
	}
	
	
	
	/// <summary>
	/// When more than 30 lines exist, the list is emptied before adding. At 31 entries the next
	/// call leaves just one, stamped with the current game time.
	/// </summary>
	protected void setDebugMessage(string meassage) {
		
		if (debugList.Count > 30) {
			debugList.Clear();
		}
		
		debugList.Add(meassage + " " + Time.time);
	}
}
