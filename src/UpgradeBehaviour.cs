/*
 * Manages the store panel for three board packs. Awake shows the upsell view on the Chrome Web
 * Store, Kongregate, Facebook and Web platforms and the upgrade view elsewhere, and OnShow fills
 * the buy buttons with store prices and hides those for packs already owned. A buy button goes
 * through PurchasePremium, which checks connectivity, sets attemptingPurchase to block repeat
 * taps, shows a spinning wait panel and asks the IAP system to buy. PurchaseWasSuccessful unlocks
 * the pack and saves, and FinishThePurchase clears the wait panel and the guard. Update spins the
 * wait sprite and polls the on-screen keyboard opened by ButtonPromoCode.
 */
using System;
using System.Collections.Generic;
using Norvitia;
using UnityEngine;
#pragma warning disable 168 // variable declared but not used.
#pragma warning disable 219 // variable assigned but not used.
#pragma warning disable 414 // private field assigned but not used.

public class UpgradeBehaviour : NorvitiaPanel 
{
	public GameObject GoUpgrade;
	public GameObject GoUpsell;
	public GameObject GoPromocode;
	
	public tk2dTextMesh LabelUpsellMessage;
	public tk2dTextMesh LabelUpsellHeader;
	public tk2dTextMesh LabelUpsellButtonUpgrade;

	public GameObject GoButtonRestore;	

	public bool wasFullscreen = false;	
	
	public override Transform GetPanelTransform()
	{
		return SceneMain.Instance.TransformPanelRightUpgrade;
	}
	
	public override PANEL_TYPE GetPanelType()
	{
		return PANEL_TYPE.MAIN;
	}
	
	public override bool HasAds()
	{
		return false;
	}
	
	/// <summary>
	/// Set when a buy request is sent and cleared only in FinishThePurchase; while it is true,
	/// PurchasePremium ignores further taps.
	/// </summary>
	public bool attemptingPurchase = false;
	/// <summary>
	/// Set by PurchaseWasSuccessful and cleared again by FinishThePurchase.
	/// </summary>
	private bool didFinishPurchase = false;

	public tk2dTextMesh LabelPack1Header;
	public tk2dTextMesh LabelPack1Description;
	public tk2dTextMesh LabelPack1Button;
	
	public tk2dTextMesh LabelPack2Header;
	public tk2dTextMesh LabelPack2Description;
	public tk2dTextMesh LabelPack2Button;
	
	public tk2dTextMesh LabelPack3Header;
	public tk2dTextMesh LabelPack3Description;
	public tk2dTextMesh LabelPack3Button;

	public GameObject GoPackButtonBuy1;
	public GameObject GoPackButtonBuy2;
	public GameObject GoPackButtonBuy3;
	
	public GuiAnchor AnchorControls;
	public GuiAnchor AnchorBackground;	
	
	public bool isExiting = false;
	/// <summary>
	/// Chooses which anchor offsets OnShow applies before the anchors are set up.
	/// </summary>
	public bool isNag = false;	
	
	// Use this for initialization
	public void Awake () 
	{
		if ((NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore) ||
			(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate) ||
			(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook) ||
			(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web))
		{
			GoUpsell.SetActive(true);
		}
		else
		{
			GoUpgrade.SetActive(true);
		}
        // The promo-code view starts hidden on every platform.
        GoPromocode.SetActive(false);
	}

	public override void OnHide()
	{
	}
	
	public override void OnShow()
	{
		if (isNag)
		{
			AnchorControls.anchorOffset = Vector2.zero;
			AnchorBackground.anchorOffset = Vector2.zero;
			AnchorBackground.slicedSpriteSubtractDimensions = Vector2.zero;			
		}
		else
		{
			AnchorControls.anchorOffset = new Vector2(0.0f, 0.0f);
			AnchorBackground.anchorOffset = new Vector2(0.0f, 0.0f);
			AnchorBackground.slicedSpriteSubtractDimensions = new Vector2(0.0f, 0.0f);			
		}
		
		// Setup runs after the offsets are written so the anchors are placed with the new values.
		AnchorControls.Setup();
		AnchorBackground.Setup();		
		

		string priceInMoney = "";
		
		// Pack #1 
		priceInMoney = NorvitiaIapSystem.Instance.GetItemPrice("pack1");
		// A null or empty store price falls back to $2.99; the button text is the localized
		// template with '#' replaced by the price.
		priceInMoney = ((priceInMoney == null) || (priceInMoney.Length <= 0)) ? "$2.99" : priceInMoney; // default price
		LabelPack1Button.text = Globals.TextManager.GetText("BUTTON BUY PACK", "").Replace("#", priceInMoney);	
		LabelPack1Button.maxChars = LabelPack1Button.text.Length;	
		LabelPack1Button.Commit();

		// Pack #2
		priceInMoney = NorvitiaIapSystem.Instance.GetItemPrice("pack2");
		priceInMoney = ((priceInMoney == null) || (priceInMoney.Length <= 0)) ? "$2.99" : priceInMoney; // default price
		LabelPack2Button.text = Globals.TextManager.GetText("BUTTON BUY PACK", "").Replace("#", priceInMoney);	
		LabelPack2Button.maxChars = LabelPack2Button.text.Length;	
		LabelPack2Button.Commit();

		// Pack #3
		priceInMoney = NorvitiaIapSystem.Instance.GetItemPrice("pack3");
		priceInMoney = ((priceInMoney == null) || (priceInMoney.Length <= 0)) ? "$2.99" : priceInMoney; // default price
		LabelPack3Button.text = Globals.TextManager.GetText("BUTTON BUY PACK", "").Replace("#", priceInMoney);	
		LabelPack3Button.maxChars = LabelPack3Button.text.Length;	
		LabelPack3Button.Commit();		

		// Headers
		LabelPack1Header.text = Globals.TextManager.GetText("PACK NUMBER", "").Replace("#", "#1");
		LabelPack1Header.maxChars = LabelPack1Header.text.Length;	
		LabelPack1Header.Commit();
		LabelPack2Header.text = Globals.TextManager.GetText("PACK NUMBER", "").Replace("#", "#2");
		LabelPack2Header.maxChars = LabelPack2Header.text.Length;	
		LabelPack2Header.Commit();
		LabelPack3Header.text = Globals.TextManager.GetText("PACK NUMBER", "").Replace("#", "#3");
		LabelPack3Header.maxChars = LabelPack3Header.text.Length;	
		LabelPack3Header.Commit();

		// Descriptions
		LabelPack1Description.text = Globals.TextManager.GetText("PACK CONTENTS", "").Replace("#", "200");
		LabelPack1Description.maxChars = LabelPack1Description.text.Length;	
		LabelPack1Description.Commit();
		LabelPack2Description.text = Globals.TextManager.GetText("PACK CONTENTS", "").Replace("#", "200");
		LabelPack2Description.maxChars = LabelPack2Description.text.Length;	
		LabelPack2Description.Commit();
		LabelPack3Description.text = Globals.TextManager.GetText("PACK CONTENTS", "").Replace("#", "200");
		LabelPack3Description.maxChars = LabelPack3Description.text.Length;	
		LabelPack3Description.Commit();
				
		
		// Turn on/off buy buttons
		GoPackButtonBuy1.SetActive(!Globals.TheOptions.KulKar);
		GoPackButtonBuy2.SetActive(!Globals.TheOptions.KulKar2);
		GoPackButtonBuy3.SetActive(!Globals.TheOptions.KulKar3);
	}	

	/// <summary>
	/// Shows the wait panel before asking the IAP system to restore; the panel stays up until
	/// StopWaiting is called, for example through FinishThePurchase.
	/// </summary>
	public void ButtonRestore()
	{
		StartWaiting(Globals.TextManager.GetText("please wait", ""));
       
		NorvitiaIapSystem.Instance.RestoreItems();
	}

	/// <summary>
	/// When isExiting is set, the continue button quits the application; otherwise the panel is
	/// activated and, while the tutorial's touch stage is on, the menu buttons are kept hidden.
	/// </summary>
	public void ButtonContinue()
	{
		if (isExiting)
		{
			Application.Quit();
		}
		else
		{
			Activate();
			if (SceneMain.Instance.TheTutorial.TutorialTouchMessage)
			{
				SceneMain.Instance.GoButtonMenu.SetActive(false);
				SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);
			}
		}
	}

    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// Opens the on-screen keyboard; its result is read in Update once the keyboard reports done.
    /// </summary>
    public void ButtonPromoCode()
    {
        keyboard = TouchScreenKeyboard.Open("Enter code:", TouchScreenKeyboardType.Default, false, false, false, false);
    }
    
	public void ButtonBuyPack1()
	{
		PurchasePremium("pack1");
	}

	public void ButtonBuyPack2()
	{
		PurchasePremium("pack2");
	}

	public void ButtonBuyPack3()
	{
		PurchasePremium("pack3");
	}

	/// <summary>
	/// Opens an external web page, adding the platform type name in lower case as the query string.
	/// </summary>
	public void ButtonCheckOut()
	{
        Application.OpenURL("http://www.puzzlehouse.example/mahjongsolitairetitan/?"+NorvitiaPlatform.platformType.ToString().ToLower());
	}
	
	public GameObject PanelWaiting;
	public tk2dTextMesh LabelWaiting;
	public tk2dBaseSprite SpriteWaiting;
	public Transform TransformSpriteWaiting;
	public bool RotatingWaiting = false;
	
	/// <summary>
	/// Resets the spinner to no rotation so each wait starts from the same angle, then turns on
	/// rotation in Update and shows the panel.
	/// </summary>
	public void StartWaiting(string message)
	{
		LabelWaiting.text = message;
		LabelWaiting.maxChars = LabelWaiting.text.Length;
		LabelWaiting.Commit();
		
		TransformSpriteWaiting.localRotation = Quaternion.identity;
		RotatingWaiting = true;
		PanelWaiting.SetActive(true);
	}
	
	public void StopWaiting()
	{
		PanelWaiting.SetActive(false);
		RotatingWaiting = false;
	}
	
	/// <summary>
	/// Unlocks the pack in every case; a fresh purchase also shows the thanks box with the new
	/// board range, plays a sound and logs the days since install, while a restore only hides the
	/// panel if it is open.
	/// </summary>
	public void PurchaseWasSuccessful(bool restoring, string pack)
	{
		didFinishPurchase = true;
		UnlockPurchase(pack);
		
		if (!restoring)
		{
			int min = 0;
            int max = 0;
            // The range starts after the pack's board number: with pack1BoardNum 400, min is 401
            // and max is 401 + 200 - 1 = 600, shown as '401-600'; an unknown pack name leaves both
            // at 0.
            if (pack == "pack1")
            {
				min = SceneMain.Instance.TheBoardGroupList.pack1BoardNum+1;
                max = min + 200-1;
            }
            if (pack == "pack2")
            {
				min = SceneMain.Instance.TheBoardGroupList.pack2BoardNum+1;
                max = min + 200-1;
            }
            if (pack == "pack3")
            {
				min = SceneMain.Instance.TheBoardGroupList.pack3BoardNum+1;
                max = min + 200-1;
            }
			
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("thanks for your purchase", "").Replace("#", string.Format("{0}-{1}", min, max)), Globals.TextManager.GetText("ok", ""), "", "", MessageBoxPurchasedReply);
			SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundStar, false);
			
			// Days is today's date value minus the stored install date, both integers taken from
			// Globals.
			SceneMain.Instance.UnityAnalyticsLogEventWithParameters("Purchase After Days", new Dictionary<string, object>
			{
				{ "Days", Globals.GetTodaysDateAsInt()-Globals.TheOptions.InstallDate },
			});
		}
		else
		{
			if (IsActive)
			{
				Hide(0.01f, true);
			}
		}
	}
	
    /// <summary>
    /// Sets the pack's flag and appends its range entry, e.g. 'pack1-001-200,' from the D3 formats,
    /// to SortBoards only when 'pack1-001' is not already there, so repeated unlocks add it once.
    /// It then resets the ad check usage, saves the savegame and PlayerPrefs, rebuilds the board
    /// group list and hides the banner ad when an ad system exists.
    /// </summary>
    public void UnlockPurchase(string pack)
    {
		if (pack.CompareTo("pack1") == 0)
		{
	        Globals.TheOptions.KulKar = true;
			if (!Globals.TheOptions.SortBoards.Contains("pack1-001"))
			{
				Globals.TheOptions.SortBoards += string.Format("pack1-{0:D3}-{1:D3},", 1, 200);
			}
		}
        if (pack.CompareTo("pack2") == 0)
		{
	        Globals.TheOptions.KulKar2 = true;
			if (!Globals.TheOptions.SortBoards.Contains("pack2-001"))
			{
				Globals.TheOptions.SortBoards += string.Format("pack2-{0:D3}-{1:D3},", 1, 200);
			}
		}
        if (pack.CompareTo("pack3") == 0)
		{
	        Globals.TheOptions.KulKar3 = true;
			if (!Globals.TheOptions.SortBoards.Contains("pack3-001"))
			{
				Globals.TheOptions.SortBoards += string.Format("pack3-{0:D3}-{1:D3},", 1, 200);
			}
		}
				
	    NorvitiaNetwork.Instance.SetAdCheckUsage(0);
		Globals.TheSavegame.Save();
		PlayerPrefs.Save();
        SceneMain.Instance.TheBoardGroupList.ForceSetup();
        if (Globals.TheAdSystem != null)
        {
            Globals.TheAdSystem.HideBannerAd();
        }
    }

	/// <summary>
	/// Ends a purchase attempt whatever its outcome: hides the wait panel and clears both purchase
	/// flags so PurchasePremium accepts the next tap.
	/// </summary>
	public void FinishThePurchase()
	{
		StopWaiting();
		if (didFinishPurchase)
		{
			didFinishPurchase = false;
		}
		attemptingPurchase = false;
	}

	public void PurchasePremium(string pack)
	{
		// With no network the user gets a message, and neither the guard flag nor the wait panel
		// is touched.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("internet unavailable", ""), Globals.TextManager.GetText("OK", ""), "", "", null );
			return;
		}
		
		// A second tap while a request is pending does nothing.
		if (!attemptingPurchase)
		{
			Debug.Log("Attempting purchase.");
			attemptingPurchase = true;
			StartWaiting(Globals.TextManager.GetText("please wait", ""));
		
			NorvitiaIapSystem.Instance.BuyItem(pack);
		}
	}
	
	/// <summary>
	/// True only when none of the three pack flags is set; KjoptEnPakke is its exact negation.
	/// </summary>
	public bool KjoptIngenPakker()
	{
		return (!Globals.TheOptions.KulKar && !Globals.TheOptions.KulKar2 && !Globals.TheOptions.KulKar3);
	}

	public bool KjoptEnPakke()
	{
		return (Globals.TheOptions.KulKar || Globals.TheOptions.KulKar2 || Globals.TheOptions.KulKar3);
	}	
	
	/// <summary>
	/// True when at least one pack flag is unset; it is the exact negation of KjoptAllePakker.
	/// </summary>
	public bool IkkeKjoptAllePakker()
	{
		return (!Globals.TheOptions.KulKar || !Globals.TheOptions.KulKar2 || !Globals.TheOptions.KulKar3);
	}
	
	public bool KjoptAllePakker()
	{
		return (Globals.TheOptions.KulKar && Globals.TheOptions.KulKar2 && Globals.TheOptions.KulKar3);
	}

	/// <summary>
	/// Hides the panel whatever button result comes back.
	/// </summary>
	public void MessageBoxPurchasedReply(MessageBoxBehaviour.MSGBOX_RESULT result)
	{
		Hide(0, true);
	}

	#region Update ==========================================================
	void Update () 
	{				
		#region Rotate the "waiting" image on the upgrade panel
		if (RotatingWaiting)
		{
			// Turns -360 degrees per second about the z axis, one full turn each second, scaled by
			// frame time.
			if (TransformSpriteWaiting != null) TransformSpriteWaiting.Rotate(-Vector3.forward * 360 * Time.deltaTime);
		}
		#endregion
        
        #region Touch keyboard for promocode
        if ((keyboard != null) && keyboard.done)
        {
            // The entry is lower-cased and stripped of spaces, so 'App Of The Day' becomes
            // 'appoftheday'; any code containing 'app' is accepted.
            string code = keyboard.text.ToLower().Replace(" ", "").Trim();
            if (code.Contains("app"))
            {
                Globals.TheOptions.PromoCode = "appoftheday";
                Globals.TheSavegame.Save(true);
                if (Globals.TheAdSystem != null) Globals.TheAdSystem.HideBannerAd();
            
				SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Thanks! Removed ads, and new backgrounds are now unlocked!", Globals.TextManager.GetText("ok", ""), "", "", MessageBoxPurchasedReply);
                SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundStar, false);
				SceneMain.Instance.ResizedWindow();
            }
            else
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Code invalid. Please check it.", Globals.TextManager.GetText("ok", ""), "", "", null);
            }
            // Clearing the keyboard makes Update handle each finished entry only once.
            keyboard = null;
        }
        #endregion
    }
    #endregion
    
    public void MessageBoxKeyReply(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
    }
}
