/*
 * Drives a cross-promotion overlay. On start it checks connectivity and loads a config XML from
 * the network, a saved copy or a built-in resource. That config can switch the app off and replace
 * the three page feed addresses. The information, products and more-apps XML is then fetched and
 * handed to each menu component. Show runs startIt, which waits for that check, opens the kill
 * dialog when required, waits for all three menus and the featured icon, then plays the splash
 * banner. currentPage is the shared state: the parent and more-apps buttons set it, and Update
 * turns its changes into CrossPromotionSettings.isActive and the activation event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;


public class CrossPromotionController : MonoBehaviour
{
	/// <summary>
	/// World position used to park menus that are not shown; switchMenu moves all three menus here
	/// before placing the chosen one back.
	/// </summary>
	public Vector3 offScreenPos;
	
	public FlashMovieClip mcSplashBanner;
	public FlashMovieClip mcUnlock;
	
	public FlashMovieClip mcMoreGames;
	public GameObject gobKillDialog;
	/// <summary>
	/// True while the kill dialog is open; startIt blocks on it and onKillDialogClose is what
	/// clears it.
	/// </summary>
	private bool killDialogOn;
	public unlockScreen unlockScreen;
	
	
	public GameObject textureSplashIconPromo;
	
	/// <summary>
	/// Seconds waitSplashBanner waits after the featured icon is ready before the banner appears.
	/// </summary>
	public float spawnTime = 2f;
	/// <summary>
	/// none means the overlay is closed; Update compares this with lastPage every frame to detect
	/// changes.
	/// </summary>
	public eCurrentPage currentPage;
	private eCurrentPage lastPage;
	private bool unlocked;
	private GameObject gobInformation, gobProducts, gobMoreApps;
	public Vector3 informationPos, productsPos, moreAppsPos;
	private string linkTagName;
	private bool iconReady;
	/// <summary>
	/// The three ready flags are polled by startIt and loadIconImage; this class never sets them,
	/// so they have to be raised from outside before the splash can appear.
	/// </summary>
	public bool informationReady;
	public bool moreAppsReady;
	public bool productsReady;
	/// <summary>
	/// Set only after the config file has been processed, so startIt never reads
	/// singlefileUrlResult before a kill switch could have been applied.
	/// </summary>
	private bool onlineCheckDone;
	private string debugString;
	private string killText = string.Empty;
	//master settings
	private string xmlSingleFileConfigUrl = "config";
	/// <summary>
	/// Default page feed addresses; loadConfigFile may replace each with a value from the config
	/// file before the pages are loaded.
	/// </summary>
	private string xmlInformationUrl = "http://clients.studio.example/crosspromotiontest/info_online.xml";
	private string xmlProductsUrl = "http://clients.studio.example/crosspromotiontest/products_online.xml";
	private string xmlMoreAppsUrl = "http://clients.studio.example/crosspromotiontest/applinks_online.xml";
	
	/// <summary>
	/// Starts as offline; loadConfigFile sets online when it attempts a network fetch and killApp
	/// when the config's killSwitch is 1.
	/// </summary>
	private eSinglefileUrlResult singlefileUrlResult = eSinglefileUrlResult.offline;
	
	public enum eCurrentPage
	{
		none,
		unlockParents,
		unlockMoreApps,
		parents,
		information,
		moreApps,
		products,
		campaign,
	}
	
	enum eSinglefileUrlResult
	{
		online,
		offline,
		versionOld,
		killApp,
	}
	
	private static CrossPromotionController instance;
	
	public delegate void CrossPromoActivatedHandler(bool activated);
	public event CrossPromoActivatedHandler OnCrossPromoActivated;
	
	public bool IsActive
	{
		get { return CrossPromotionSettings.isActive; }
	}
	
	public bool IsSleeping
	{
		get { return killDialogOn; }
	}
	
	public static CrossPromotionController Instance
	{
		get
		{
			// Lazily creates a host GameObject if no controller has woken yet; Awake replaces
			// instance with whichever component wakes.
			if (instance == null)
			{
				instance = new GameObject("crossPromotionController").AddComponent<CrossPromotionController>();
			}

			return instance;
		}
	}
	
	
	void Awake()
	{
		instance = this;
		linkTagName = "linkUrlAndroid";
	}
	
	/// <summary>
	/// Menu positions must be recorded before the menus are parked off-screen, because switchMenu
	/// restores them from these stored values. GameObject.Find only finds active objects, so the
	/// three menus must be active when Start runs.
	/// </summary>
	void Start()
	{
		mcUnlock.gotoAndStop(30);
		gobInformation = GameObject.Find("gob_informationMenu");
		gobProducts = GameObject.Find("gob_productsMenu");
		gobMoreApps = GameObject.Find("gob_moreAppsMenu");
		
		informationPos = gobInformation.transform.position;
		productsPos = gobProducts.transform.position;
		moreAppsPos = gobMoreApps.transform.position;
		
		gobInformation.transform.position = offScreenPos;
		gobProducts.transform.position = offScreenPos;
		gobMoreApps.transform.position = offScreenPos;
		
		mcMoreGames.gameObject.SetActive(false);
		
		StartCoroutine("startWaitCheckForOnline");
	}
	
	private IEnumerator startWaitCheckForOnline()
	{

		if(CrossPromotionSettings.DEBUG_OVERRIDE_IS_ONLINE)
		{
			CrossPromotionSettings.isOnline = CrossPromotionSettings.DEBUG_IS_ONLINE;
		}else
		{
			// Mobile data counts as offline, the same as no connection, so nothing is downloaded
			// over a carrier network.
			if ( Application.internetReachability == NetworkReachability.NotReachable || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ) 
			{
				CrossPromotionSettings.isOnline = false;
			}else
			{
				xmlSingleFileConfigUrl = CrossPromotionSettings.SINGLE_CONFIGFILE_URL;
				WWW wwwProbe = new WWW(xmlSingleFileConfigUrl);
				// The probe gets exactly two seconds and isDone is checked once, so a response
				// that is slower but successful still counts as offline.
				yield return new WaitForSeconds(2f);
				CrossPromotionSettings.isOnline = wwwProbe.isDone && wwwProbe.error == null;
			}
		}
		
		print("IsOnline: " + CrossPromotionSettings.isOnline);
		
		// Waits for the config so any feed addresses it overrides are in place before the three
		// page loads below start.
		yield return StartCoroutine(loadConfigFile());
		
		print(" Singlefileconfigfile result: " + singlefileUrlResult);
		
		switch(singlefileUrlResult)
		{
			case eSinglefileUrlResult.online:
				break;
				
			case eSinglefileUrlResult.offline:
				break;
				
			case eSinglefileUrlResult.versionOld:
				break;
				
			case eSinglefileUrlResult.killApp:
				break;
		}
		
		onlineCheckDone = true;
		
		// The three loads run as independent coroutines and may finish in any order.
		loadXMLMoreApps();
		loadXMLInformation();
		loadXMLProducts();
		
	}
	
	
	
	private IEnumerator loadConfigFile()
	{
		string _singleFileConfigUrl = "config";
		string _xmlUnparsedConfig = string.Empty;
		// Whole days since DateTime's epoch, compared with the stamp saved at the last successful
		// fetch.
		int currentDate = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerDay);
		int lastDateOnline = PlayerPrefs.GetInt("lastDateOnline");
		int maxAge = 7;
		bool maxKeyDefined = true;
		bool getConfigFile = false;
		
		// With no stored maxAge a fetch is wanted, and the saved persistent copy is skipped in
		// favour of the built-in resource.
		if(!PlayerPrefs.HasKey("maxAge"))
		{
			maxKeyDefined = false;
			getConfigFile = true;
		}else
		{
			maxAge = PlayerPrefs.GetInt("maxAge");
			// Refetch when the clock has gone backwards or the cache is older than maxAge days:
			// saved day 100, today 108, maxAge 7 gives 8 > 7 and fetches, while today 107 does
			// not.
			if((currentDate - lastDateOnline) < 0 || (currentDate - lastDateOnline) > maxAge)
				getConfigFile = true;
		}
		
		if(CrossPromotionSettings.DEBUG_FORCE_UPDATE_CONFIGFILE)
			getConfigFile = true;
		
		if(CrossPromotionSettings.isOnline && getConfigFile)
		{
			singlefileUrlResult = eSinglefileUrlResult.online;
			_singleFileConfigUrl = CrossPromotionSettings.SINGLE_CONFIGFILE_URL;
			WWW wwwConfig = new WWW(_singleFileConfigUrl);
			yield return wwwConfig;
			string maxAgeFromHeader = string.Empty;
			// A Cache-Control max-age in seconds replaces the day count, rounded down to whole
			// days: max-age=604800 gives 7, and anything under 86400 gives 0, so the next run
			// refetches once the day changes.
			if(wwwConfig.responseHeaders.TryGetValue("CACHE-CONTROL", out maxAgeFromHeader))
			{
				string[] directives = maxAgeFromHeader.Split(',');
				for(int i = 0;i < directives.Length;i++)
				{
					if(directives[i].Contains("max-age"))
					{
						string[] maxageVal = directives[i].Split('=');
						maxAge = int.Parse(maxageVal[1]) / (24 * 60 * 60);
						break;
					}
				}
			}
				
			if(wwwConfig.error == null)
				_xmlUnparsedConfig = wwwConfig.text;
			else
			{
				// A failed fetch clears getConfigFile so the stamps and saved copy below are left
				// untouched, and restores the resource name for the fallback.
				getConfigFile = false;
				_singleFileConfigUrl = "config";
			}
		}
		if(_xmlUnparsedConfig == string.Empty)
		{
			// Fallback order is the saved copy in persistent storage, then the built-in resource;
			// the debug flag goes straight to the resource.
			if(!CrossPromotionSettings.DEBUG_FORCE_LOCALRESOURCES)
			{
				if(maxKeyDefined)
				{
					string filepath = Application.persistentDataPath + "/config.xml";
					if(File.Exists(filepath))
					{
						XmlDocument localConfig = new XmlDocument();
						localConfig.XmlResolver = null;
						localConfig.Load(filepath);
						_xmlUnparsedConfig = localConfig.InnerXml;
					}else
					{
						print(" Couldn't find local config file (" + Application.persistentDataPath  + "/config.xml), loading config.xml included in build");
					}
				}
				
				if( _xmlUnparsedConfig == string.Empty)
				{
					TextAsset xmlFile = (TextAsset)Resources.Load(_singleFileConfigUrl);
	        
			        if (xmlFile == null)
			        {
			            Debug.LogError("Couldn't find xml-recource named: " + _singleFileConfigUrl);
			        }else
				 		_xmlUnparsedConfig = xmlFile.text;
				}
			}else
			{
				TextAsset xmlFile = (TextAsset)Resources.Load(_singleFileConfigUrl);
	        
		        if (xmlFile == null)
		        {
		            Debug.LogError("Couldn't find xml-recource named: " + _singleFileConfigUrl);
		        }else
			 		_xmlUnparsedConfig = xmlFile.text;
			}
		}
		
		XDocument _xmlDoc = XDocument.Parse(_xmlUnparsedConfig);
		
		// Only after a fresh download: stamps today's date and maxAge, saves the config, and sets
		// isUpdatingContent so loadXml also saves the page feeds it downloads.
		if(getConfigFile)
		{
			PlayerPrefs.SetInt("lastDateOnline", currentDate);
			PlayerPrefs.SetInt("maxAge", maxAge);
			print(" Saving config file, CurrentDate: " + currentDate + " replacing file with date: " + lastDateOnline);
			print(" Setting max-age: " + maxAge);
			_xmlDoc.Save(Application.persistentDataPath + "/config.xml");
			CrossPromotionSettings.isUpdatingContent = true;
		}
		
		// Each config element carries its meaning in the type attribute; unknown types are ignored
		// and a later element of the same type overwrites an earlier one.
		foreach(XElement _linkNode in _xmlDoc.Root.Descendants("config"))
		{
			string _type = _linkNode.Attribute("type").Value;

			switch(_type)
			{
				case "killSwitch":
					int killSwitch =int.Parse(_linkNode.Value);
					print(" killSwitch: " + killSwitch);
					// Only the value 1 triggers the kill state; any other number leaves the result
					// as it was.
					if(killSwitch == 1)
						singlefileUrlResult = eSinglefileUrlResult.killApp;
					break;
				case "killText":
					killText = _linkNode.Value;
					break;
				case "infoXmlUrl":
					xmlInformationUrl = _linkNode.Value;
					print(" infoXmlUrl: " + xmlInformationUrl);
					break;
				case "productsXmlUrl":
					xmlProductsUrl = _linkNode.Value;
					print(" productsXmlUrl: " + xmlProductsUrl);
					break;
				case "moreAppsXmlUrl":
					xmlMoreAppsUrl = _linkNode.Value;
					print(" moreAppsXmlUrl: " + xmlMoreAppsUrl);
					break;
			}
		}
	}
	
	/// <summary>
	/// Started by Show; each wait polls once per frame except the readiness loop, which logs and
	/// rechecks every second.
	/// </summary>
	private IEnumerator startIt()
	{
		while(!onlineCheckDone)
		{
			yield return null;
		}
		// Both killApp and versionOld hold everything after this until the dialog is closed.
		if(singlefileUrlResult == eSinglefileUrlResult.killApp || singlefileUrlResult == eSinglefileUrlResult.versionOld)
		{
			killDialogOn = true;
			showKilldialog();
		}
		
		while(killDialogOn)
		{
			yield return null;
		}
		
		StartCoroutine("loadIconImage");
		
		while(!informationReady || !productsReady || !moreAppsReady)
		{
			print ("Info: " + informationReady + " Products: " + productsReady + " moreApps: " + moreAppsReady);
			yield return new WaitForSeconds (1f);
		}
		
		print ("Info: " + informationReady + " Products: " + productsReady + " moreApps: " + moreAppsReady);
		
		print ("Yep! - Everything is loaded");
		
		// Cleared once all three pages report ready, so loadXml stops saving feeds it downloads
		// after this point.
		CrossPromotionSettings.isUpdatingContent = false;
		
		StartCoroutine("waitSplashBanner");
		
	}
	
	public void Show()
	{
		// Ignored while the banner is animating or resting on its splash_on frame.
		if (mcSplashBanner.isPlaying || mcSplashBanner.currentFrameLabel == "splash_on")
		{
			return;
		}
		
		StartCoroutine("startIt");
	}
	
	public void Hide()
	{
		// Leaves the banner alone while a page or the kill dialog holds the overlay active.
		if(CrossPromotionSettings.isActive)
		{
			return;
		}
		mcSplashBanner.gotoAndStop("splash_appear");
	}
	
	////////// UPDATE
	void Update()
	{
		// Example: none to unlockParents sets isActive true and raises the event with true;
		// information to products keeps it true and raises nothing; any page back to none raises
		// false.
		if(currentPage != lastPage)
		{
			if(currentPage == eCurrentPage.none)
			{
				CrossPromotionSettings.isActive = false;
			}else{
				CrossPromotionSettings.isActive = true;
			}
			if((currentPage == eCurrentPage.none || lastPage == eCurrentPage.none) && OnCrossPromoActivated != null)
			{
				OnCrossPromoActivated(CrossPromotionSettings.isActive);
			}
			lastPage = currentPage;
		}
		
		
	}
	
	////////// INTERFACE CALLBACKS
	
	private void onMoreApps()
	{
		// Buttons only react from the closed state, so a press while unlocking or browsing is
		// ignored.
		if(currentPage!= eCurrentPage.none)
		{
			return;
		}
		currentPage	= eCurrentPage.unlockMoreApps;
		StartCoroutine("requestUnlock");
	}
	
	private void onParent()
	{
		if(currentPage!= eCurrentPage.none)
		{
			return;
		}
		currentPage	= eCurrentPage.unlockParents;
		StartCoroutine("requestUnlock");
	}
	
	private void onUnlockClose()
	{
		mcUnlock.play("unlock_dissapear");
		currentPage = eCurrentPage.none;
	}
	
	///start unlocking coroutines
	IEnumerator requestUnlock()
	{
		// With SKIP_UNLOCK the animation and unlock screen are bypassed and the grant runs at
		// once.
		if(CrossPromotionSettings.SKIP_UNLOCK)
		{
			StartCoroutine("requestUnlockGranted");
			yield break;
		}
		mcUnlock.play("unlock_appear");
		
		while(mcUnlock.isPlaying)
		{		
			yield return null;
		}
		// Once the appear animation ends the unlock screen takes over; the grant path continues in
		// onRequestedUnlockGranted and the cancel path in onUnlockClose.
		unlockScreen.requestUnlock();
		
	}
	
	private void onRequestedUnlockGranted()
	{
		StartCoroutine("requestUnlockGranted");
	}
	
	IEnumerator requestUnlockGranted()
	{
		if(!CrossPromotionSettings.SKIP_UNLOCK)
		{
			mcUnlock.play("unlock_dissapear");
		
			while(mcUnlock.isPlaying)
			{	
				yield return null;
			}
		}
		mcSplashBanner.gotoAndStop("splash_end");
		
		unlocked = true;
		
		mcMoreGames.gameObject.SetActive(true);
		// Waits one frame after activating the more-games clip before driving it; GameObject.Find
		// in forceButton only finds active objects.
		yield return null;
		// currentPage still holds the unlock request, which picks the destination: unlockMoreApps
		// opens more apps, unlockParents opens information.
		if(currentPage == eCurrentPage.unlockMoreApps)
		{
			mcMoreGames.gotoAndStop("more_apps");
			forceButton("mc_btnMoreAppsMenu",true);
			currentPage = eCurrentPage.moreApps;
			switchMenu(currentPage);
		}
		
		if(currentPage == eCurrentPage.unlockParents)
		{
			mcMoreGames.gotoAndStop("information");
			forceButton("mc_btnInformation",true);
			currentPage = eCurrentPage.information;
			switchMenu(currentPage);
		}
	}

	
	//// DIALOG
	private void showKilldialog()
	{
		CrossPromotionSettings.isActive = true;
		// The dialog shows the killText read from the config, empty if none was given.
		killMenu killMenuComp = gobKillDialog.GetComponent("killMenu") as killMenu;
		killMenuComp.openKillDialog(killText);
	}
	
	private void onKillDialogClose()
	{
		killDialogOn = false;
		CrossPromotionSettings.isActive = false;
	}
	
	private void onMoreGamesClose()
	{
		unlocked = false;
		mcMoreGames.gameObject.SetActive(false);
		// Returns the banner to its resting splash_on frame, which also makes Show ignore further
		// calls.
		mcSplashBanner.gotoAndStop("splash_on");
		mcSplashBanner.gameObject.SetActive(true);
		currentPage = eCurrentPage.none;
		switchMenu(currentPage);
	}
	
	private void onInformationMenu()
	{
		currentPage = eCurrentPage.information;
		mcMoreGames.gotoAndStop("information");
		switchMenu(eCurrentPage.information);
	}
	
	private void onProductsMenu()
	{
		currentPage = eCurrentPage.products;
		mcMoreGames.gotoAndStop("products");
		switchMenu(eCurrentPage.products);
	}
	
	private void onMoreAppsMenu()
	{
		currentPage = eCurrentPage.moreApps;
		mcMoreGames.gotoAndStop("more_apps");
		switchMenu(eCurrentPage.moreApps);
	}
	
	/// <summary>
	/// Hides all three menus first, then restores only the chosen one; none or an unlock value
	/// leaves every menu parked off-screen.
	/// </summary>
	private void switchMenu(eCurrentPage menu)
	{
		gobInformation.transform.position = offScreenPos;
		gobProducts.transform.position = offScreenPos;
		gobMoreApps.transform.position = offScreenPos;
		switch(menu)
		{
		case eCurrentPage.information:
			gobInformation.transform.position = informationPos;
			break;
		case eCurrentPage.products:
			gobProducts.transform.position = productsPos;
			break;
		case eCurrentPage.moreApps:
			gobMoreApps.transform.position = moreAppsPos;
			break;
		}
	}
	
	private IEnumerator waitSplashBanner()
	{
		print("Waiting for featured Icon");
		while(!iconReady)
		{
			yield return null;
		}
		print("Featured icon ready");
		
		yield return new WaitForSeconds(spawnTime);
		mcSplashBanner.play("splash_appear");
	}
	
	private IEnumerator loadIconImage()
	{
		// Waits for the more-apps menu because the featured icon comes from its component.
		while(!moreAppsReady)
		{
			yield return new WaitForSeconds(0.5f);
		}
		appLinksMenu appLinkComp = gobMoreApps.GetComponent("appLinksMenu") as appLinksMenu;
		textureSplashIconPromo.renderer.material.mainTexture = appLinkComp.getFeaturedAppIcon() as Texture2D;
		
		
		iconReady = true;
	}
	///////////
	
	////XML
	
	//wait for events from pages
	private void loadXMLInformation()
	{
		StartCoroutine(loadXml(eCurrentPage.information));
	}
	
	private void loadXMLProducts()
	{
		StartCoroutine(loadXml(eCurrentPage.products));
	}
	
	private void loadXMLMoreApps()
	{
		StartCoroutine(loadXml(eCurrentPage.moreApps));
	}
	
	private IEnumerator loadXml(eCurrentPage menuType)
	{
		// Each of the three branches below replaces these values; any other page type would fetch
		// the information feed and fall back to the applinks files.
		string _xmlUrl = xmlInformationUrl;
		string _xmlOffline = "applinks";
		
		if(menuType == eCurrentPage.moreApps)
		{
			_xmlUrl = xmlMoreAppsUrl;
			_xmlOffline = "applinks";
		}
		if(menuType == eCurrentPage.information)
		{
			_xmlUrl = xmlInformationUrl;
			_xmlOffline = "info";
		}
		if(menuType == eCurrentPage.products)
		{
			_xmlUrl = xmlProductsUrl;
			_xmlOffline = "products";
		}
		
		string xmlUnparsed = string.Empty;
	
		if (CrossPromotionSettings.isOnline)
		{
			WWW    _www = new WWW(_xmlUrl);
			yield return _www;

			if(_www.error == null)
			{
				xmlUnparsed  = _www.text;
			
				// Downloaded feeds are saved to persistent storage only while a fresh config is
				// being applied; otherwise the copy saved at the last update stays.
				if(CrossPromotionSettings.isUpdatingContent)
				{
					XDocument _xmlDoc = XDocument.Parse(xmlUnparsed);
				
					print(" Saving file: " + Application.persistentDataPath  + "/" + _xmlOffline + ".xml");
					_xmlDoc.Save(Application.persistentDataPath  + "/" + _xmlOffline + ".xml");
				}
			}
			
		}
		// Reached when offline, on a failed download or on an empty response; same fallback order
		// as the config: saved copy, then built-in resource, with the debug flag forcing the
		// resource.
		if(xmlUnparsed == string.Empty)
		{
			if(!CrossPromotionSettings.DEBUG_FORCE_LOCALRESOURCES)
			{
				string filepath = Application.persistentDataPath  + "/" + _xmlOffline + ".xml";
				if(File.Exists(filepath))
				{
					XmlDocument tempDoc = new XmlDocument();
					tempDoc.XmlResolver = null;
					tempDoc.Load(filepath);
					xmlUnparsed = tempDoc.InnerXml;
				}else
				{
					print(" Couldn't find local xml file (" + filepath  + "), loading " + _xmlOffline + " included in build");
				}
				
				if(xmlUnparsed == string.Empty)
				{
					TextAsset xmlFile = (TextAsset)Resources.Load(_xmlOffline);
			        
			        if (xmlFile == null)
			        {
			            UnityEngine.Debug.LogError("Couldn't find xml-recource named: " + _xmlOffline);
			        }else
				 		xmlUnparsed = xmlFile.text;
				}
			}else
			{
				TextAsset xmlFile = (TextAsset)Resources.Load(_xmlOffline);
			        
		        if (xmlFile == null)
		        {
		            UnityEngine.Debug.LogError("Couldn't find xml-recource named: " + _xmlOffline);
		        }else
			 		xmlUnparsed = xmlFile.text;
			}
		}
		
		// The raw text, empty if every source failed, is passed straight to the matching menu
		// component to parse.
		if(menuType == eCurrentPage.information)
		{
			informationMenu infComp = gobInformation.GetComponent("informationMenu") as informationMenu;
			infComp.setXmlUnparsed(xmlUnparsed);
		}
		if(menuType == eCurrentPage.products)
		{
			productsMenu proComp = gobProducts.GetComponent("productsMenu") as productsMenu;
			proComp.setXmlUnparsed(xmlUnparsed);
		}
		if(menuType == eCurrentPage.moreApps)
		{
			appLinksMenu appComp = gobMoreApps.GetComponent("appLinksMenu") as appLinksMenu;
			appComp.setXmlUnparsed(xmlUnparsed);
		}
	}
	
	/// Button force (So an glowing buttons appears over buttons after unlock)
	public void forceButton(string btnName,bool on)
	{
		GameObject btn = GameObject.Find(btnName);
		// A missing button is logged and skipped rather than failing the caller.
		if(!btn)
		{
			print(" !! Can't find button: " + btnName);
			return;
		}
		
		closeButton btnComp = btn.GetComponent("closeButton") as closeButton;
		btnComp.force(on);
	}
}
