using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Google Play billing module for the full license. It is only active on Android when the starting
/// license is neither Full nor Demo.
/// </summary>
public class GoogleIAP : PatternIAP {
	// Class extends PatternIAP
	
	private string[] internalSkus;
	
	#region internal SKUS
	// Full License
	private static string googleLicenseFull = "com.lanbetra.clarc.full_license";
	#endregion
	
	// PUBLIC KEY
	private string keyGoogle = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	
	/// <summary>
	/// The billing handlers and the SKU list are only set up when this module enables itself here.
	/// </summary>
	public override void Awake () {
		// search plattform
		if (Application.platform == RuntimePlatform.Android) {
			// check license
			if (Common.mainManager.initialLicense != License.Full
			    && Common.mainManager.initialLicense != License.Demo) {
				// activate
				this.enabled = true;
			} else {
				this.enabled = false;
			}
		} else {
			this.enabled = false;
		}
		if (debug) {setDebugMessage("CLARC_IAP Awake() >> MODULE GooglePlay active? " + this.enabled);}
		
		// register events
		if (this.enabled) {
			// The manager and shop menu are read before the handlers are attached, because the
			// purchase callbacks write to shopMenu.
			mainManager = Common.mainManager;
			shopMenu = mainManager.menuShop;
			// global events
			GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
			createInternalProduct();
		}
	}
	
	/// <summary>
	/// Handlers are removed under the same enabled condition under which Awake added them.
	/// </summary>
	public override void OnDestroy () {
		// remove events
		if (this.enabled) {
			GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
			GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		}
	}
	
	
	#region Specific IAP
	// ---RequestSocket on GooglePlay
	protected override void createInternalProduct () {
		// Only one SKU is queried, and both inventory requests send this same array.
		internalSkus = new string[] {googleLicenseFull};
	}
	
	
	// ---User Store Console
	protected override void initIAP () {
		if (debug) {setDebugMessage("IAP GOOGLE Init");}
		// Set before init because the billing callbacks ignore every event while requestIAP is
		// false.
		requestIAP = true;
		// use your key
		string key = keyGoogle;
		GoogleIAB.init(key);
		// Monitor the status of the transaction
		StartCoroutine(waitForIAP(timeOut));
	}
	
	
	// ---User Restore
	public override bool restoreLicense () {
		// only on success
		if (serverValid) {
			if (bugGUI) {setDebugMessage("CLARC_IAP restoreLicense() >> SERVER connected");}
			// request restore
			StartCoroutine(delayRestore());
		} else {
			if (bugGUI) {setDebugMessage("CLARC_IAP restoreLicense() >> SERVER needs connection first");}
			// Without a connection the restore is deferred. waitForIAP sees this flag once billing
			// is valid and calls restoreLicense again.
			restoreOnConnection = true;
			// restablish connection at first
			initIAP();
		}
		// Returns true in both branches. The real outcome arrives later through the callbacks.
		return true;
	}
	
	// delayed restore because SOCKET seams not to be complete
	private IEnumerator delayRestore () {
		// Gives the billing connection one second before the license check.
		yield return new WaitForSeconds(1.0f);
		
		// request restore and potential unlock process
		if (bugGUI) {setDebugMessage("CLARC_IAP delayRestore() >> RESTORE requested");}
		checkForServerLicense();
	}
	
	
	// ---Check Purchase Content
	protected override bool retreiveReceipts () {
		if (debug) {setDebugMessage("RECEIPTS request");}
		requestReceipts = true;
		// Products and receipts share queryInventory. The flag set just before tells
		// queryInventorySucceededEvent which part of the answer to read.
		GoogleIAB.queryInventory(internalSkus);
		// Monitor the status of the transaction
		StartCoroutine(waitForReceipts(timeOut));
		return true;
	}
	
	
	// ---Get Product Value
	protected override bool retreiveProducts () {
		if (debug) {setDebugMessage("PRODUCTS request " + googleLicenseFull);}
		requestProducts = true;
		GoogleIAB.queryInventory(internalSkus);
		// Monitor the status of the transaction
		StartCoroutine(waitForProducts(timeOut));
		return true;
	}
	
	
	// ---Buy Product
	protected override bool purchaseProduct (int productIndex) {
		// check for server availability
		if (serverValid && productsValid) {
			// Only buys once billing is valid and the full license was found by the product query.
			// Otherwise it returns false without contacting the store.
			if (debug) {setDebugMessage("PURCHASE request " + googleLicenseFull);}
			GoogleIAB.purchaseProduct(googleLicenseFull);
			return true;
		} else {
			if (debug) {setDebugMessage("PURCHASE request failed");}
			return false;
		}
	}
	
	
	// ---Watch Timer Supervisor
	protected override IEnumerator waitForIAP(float timeLimit) {
		if (bugGUI) {setDebugMessage("CLARC_IAP waitForIAP()");}
		
		// setup variables
		serverCall = false;
		// Both results are cleared first, so an answer from an earlier attempt cannot end this
		// wait.
		serverValid = false;
		
		// now we wait for a socket connection, for logical reasons we should have a limit.
		// but i prefer to stop timer for events coming later
		float timeStart = Time.time;
		// Ends when a billing callback sets serverCall, when requestIAP is cleared elsewhere, or
		// after timeLimit seconds of game time.
		while (requestIAP && !serverCall && (Time.time - timeStart) < timeLimit ) { 
			yield return null; //ANDROID
		}
		
		
		if (bugConsole) {Debug.Log ("CLARC_IAP waitForIAP() >> TIMER stop");}
		// when socket was a success
		if (serverCall) {
			if (bugGUI) {setDebugMessage("CLARC_IAP waitForIAP() >> STORE GooglePlay answering");}
			// check for valid server connection
			if (serverValid) {
				if (bugGUI) {setDebugMessage("CLARC_IAP waitForIAP() >> STORE GooglePlay valid");}
				// check restore
				if (restoreOnConnection) {
					// Cleared before the call so the second restoreLicense, now seeing
					// serverValid, starts the delayed restore instead of coming back here.
					restoreOnConnection = false;
					restoreLicense();
				} else {
					// request product restrictions etc.
					connectStore(true);
				}
			} else {
				if (bugGUI) {setDebugMessage("CLARC_IAP waitForIAP() >> STORE GooglePlay missing");}
				// Cleared so a later successful connection does not run a pending restore.
				restoreOnConnection = false;
				unlockGame(false);
			}
		} else {
			if (bugGUI) {setDebugMessage("CLARC_IAP waitForIAP() >> TIMER hits limit " + timeLimit);}
			// something for stopping connection and give advice for later connection
			// unlock demo-shop content or whatever
			unlockGame(false);
			restoreOnConnection = false;
			// callback if necessary
			if (storeCallback != null) {consumeStoreCallback();}
		}
		// stop request
		requestIAP = false;
	}
	
	// ---Callback
	private void billingSupportedEvent () {
		// Billing answers are only taken while the request started by initIAP is pending.
		if (requestIAP) {
			if (debug) {setDebugMessage("IAP CALLBACK success");}
			serverValid = true;
			serverCall = true;
		}
	}
	
	// ---Callback @param String
	private void billingNotSupportedEvent (string error) {
		if (requestIAP) {
			if (debug) {setDebugMessage("IAP CALLBACK error " + error);}
			serverValid = false;
			serverCall = true;
		}
	}
	
	
	// ---Callback @param GooglePurchase
	private void purchaseSucceededEvent (GooglePurchase purchase) {
		if (debug) {setDebugMessage("PURCHASE CALLBACK success");}
		shopMenu.setPurchaseMessage(true);
		// Any other SKU or purchase state falls back to a receipt query to decide the license.
		if (purchase.productId == googleLicenseFull && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
			if (debug) {setDebugMessage("PURCHASE valid license");}
			// update status register then do a retreiveReceipts afterwards
			receiptsValid = true;
			// Marks the receipt query as answered and valid without sending one.
			receiptsCall = true;
			// unlock the full license
			unlockGame(true);
		} else {
			// check license via Java bridge
			retreiveReceipts();
		}
	}
	
	
	// ---Callback @param String
	private void purchaseFailedEvent (string error) {
		if (debug) {setDebugMessage("PURCHASE CALLBACK error " + error);}
		shopMenu.setPurchaseMessage(false);
	}
	
	
	// ---Callback @param List<GooglePurchase>, List<GoogleSkuInfo>
	private void queryInventorySucceededEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
		
		// product request valid
		if (requestProducts) {
			// get price of full license
			if (skus != null) {
				if (debug) {
					setDebugMessage("PRODUCTS CALLBACK " + skus.Count.ToString() + " found on server");
				}
				
				// productsValid is only ever set to true here, so a true value from an earlier
				// query stays.
				foreach (var product in skus){
					if (debug) {setDebugMessage("PRODUCT-ID " + product.productId);}
					// get full license information
					if (product.productId == googleLicenseFull) {
						if (debug) {setDebugMessage("PRODUCT valid");}
						productsValid = true;
						if (debug) {setDebugMessage("PRODUCT price " + product.price);}
						licensePriceTag = product.price;
					}
				}
				
				if (!productsValid && debug) {setDebugMessage("PRODUCT not valid");}
			}
			// update status register
			productsCall = true;
		}
		
		// receipt request valid
		if (requestReceipts) {
			// get purchase list
			if (purchases != null) {
				if (debug) {setDebugMessage("RECEIPTS CALLBACK " + purchases.Count.ToString() + " found on server");}
				// iteration
				foreach (var purchase in purchases){
					if (debug) {setDebugMessage("RECEIPT-ID " + purchase.productId);}
					// get valid receipts
					if (purchase.productId == googleLicenseFull 
					    && purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased) {
						if (debug) {setDebugMessage("RECEIPT valid " + purchase.productId);}
						// receiptsValid is only ever set to true here, so a true value from an
						// earlier query stays.
						receiptsValid = true;
					}
				}
				if (!receiptsValid && debug) {setDebugMessage("RECEIPT not valid");}
			}
			receiptsCall = true;
		}
	}
	
	
	// ---Failure
	private void queryInventoryFailedEvent (string error) {
		// A failed query ends whichever wait is pending. Both call flags are set and both results
		// are reset.
		if ( requestProducts || requestReceipts ) {
			if (debug) {setDebugMessage("INVENTORY server fail " + error);}
			// abort in detail request
			productsValid = false;
			receiptsValid = false;
			// update status registers
			productsCall = true;
			receiptsCall = true;
			if (fromShop) {
				// show dialog
				shopMenu.setReceiptMessage(false);
			}
		}
	}
	#endregion
	
	
}
