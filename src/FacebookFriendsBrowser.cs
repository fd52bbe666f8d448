using UnityEngine;

/// <summary>
/// A paged friend list showing iNumberOfFriendsPerPage rows per page. Profile pictures are fetched
/// through SocialLibPlugin a few at a time, and a picked friend can be held behind a Yes/No popup.
/// </summary>
[System.Serializable]
public class FacebookFriendsBrowser: UIObject
{	
	public float fDispX;
	public float fDispW;
	public float fDispH;
	public float fFriendSize;
	public float fFriendSpacing;
	public int iFriendCount;
	public int iNumberOfPages;
	public string sFacebookID;
	
	public int iCurrentPage;							// Which page the user is currently viewing
	public int iSelectedFriendIndex;					// Which is the users currently selcted friend (For issuing challenges)
	public int iNumberOfFriendsPerPage;					// How many freiends per page, configurable thogh variable set in the constructor.
	
	public UIButtonObject[] pFriendButtons;				// A UIButtonObject for each friend on the page, for displaying pictures and names etc.
	public Texture2D[] pFriendPictures;
	public bool[] bUsedFriendImage;						// Bool to say wether we've loaded or not
	public Texture2D pDefaultFriendPicture;				// Default Friend picture (Used when bUsedFriendImage[x] = false
	public int iPageFriendStartIndex;
	public int iPageFriendEndIndex;
	public bool bSetupPage;								// Call setupPage on the next update.	

	public ScreenCollection pScreenCollection;
	public float fLinkTimer;
	public TaskManagerScript pTaskMgrScript;			// Task manager - access to textures etc
	public UIPaperObject pPaperBackground;				// Paperbackground for entire screen.
	public UIButtonObject pPrevButton;					// Prev Page button
	public UIButtonObject pNextButton;					// Next Page button
	public UITextObject pPageText;						// Text displaying 'Page 1 of 2'
	
	public int iMaxImagesToGetAtOnce;					// How many profile images should we acquire at once? Plugin doesn't handle this limit properly so we need to do it
	public int iGettingImages;							// Current number of images being acquired at once.

	public Texture2D pPrevImage;
	public Texture2D pNextImage;
	public Texture2D pPaperSlipImage;

	public float fImageLinkTimeOut;
	
	public int iPressedFriendIndex;
	public bool bShowConfirmDialog;
	public bool bShowingConfirmDialog;
	public string sConfirmDialogText;
	public string sTokenizedDialogText;
	public UIPaperObject pPopupBackground;
	public UITextObject pPopupText;
	public UIButtonObject pPopupYesButton;
	public UIButtonObject pPopupNoButton;
	
	public Texture2D pGreyOutTexture;
	
	public float fPaperMiddleHeight;
	
	public UIHeaderStickerObject pHeaderSticker;

	/// <summary>
	/// bShowDialog turns the confirm popup on. sDialogText is its message, and any "%FB_NAME%" in
	/// it is replaced by the picked friend's name.
	/// </summary>
	public FacebookFriendsBrowser(bool bShowDialog, string sDialogText)
	{
		fImageLinkTimeOut = 1.0f;
		// Keeps at most one profile picture request in flight at a time. LinkImages enforces this
		// cap itself.
		iMaxImagesToGetAtOnce = 1;
		// Create a tiny texture and set it to black (We will use this as the grey overlayer draw).
		Color[] blackPixels = new Color[2] { Color.black, Color.black };
		// A 2x1 black texture. Draw tints it with white at alpha 0.3, which gives a 30% black
		// overlay across the screen and for the row divider lines.
		pGreyOutTexture = new Texture2D(2, 1, TextureFormat.RGB24, false);
		pGreyOutTexture.SetPixels(blackPixels);
		pGreyOutTexture.Apply();		
		
		// -1 means no friend has been picked.
		iPressedFriendIndex = -1;

		pTaskMgrScript = (TaskManagerScript)GameObject.Find("ApplicationController").GetComponent(typeof(TaskManagerScript));
		
		iNumberOfFriendsPerPage = 14;		
		pDefaultFriendPicture = (Texture2D)Resources.Load("Textures/Button_UnknownPlayer", typeof(Texture2D));
		pPrevImage = (Texture2D)Resources.Load("Textures/Large_Left_Arrow", typeof(Texture2D));
		pNextImage = (Texture2D)Resources.Load("Textures/Large_Right_Arrow", typeof(Texture2D));
		pPaperSlipImage = (Texture2D)Resources.Load("Textures/Button_PaperSlip", typeof(Texture2D));
		// Row sizes come from one paper mid section. With 230, a row is 97.75 and the spacing is
		// 17.25, so two rows plus their spacing, 2 * (97.75 + 17.25), exactly fill one 230-high
		// mid section.
		fPaperMiddleHeight = 230f;
		fFriendSize = fPaperMiddleHeight * 0.425f;
		fFriendSpacing = fPaperMiddleHeight * 0.075f;

		// Set up some counters.
		iCurrentPage = 0;
		iSelectedFriendIndex = 0;
		iFriendCount = SocialLibPlugin.SL_GetFacebookFriendCount();
		// Rounds up to whole pages with integer division. For example, 30 friends give
		// (30 + 13) / 14 = 3 pages, and 28 give 2.
		iNumberOfPages = (iFriendCount + (iNumberOfFriendsPerPage-1))/iNumberOfFriendsPerPage;
				
		sFacebookID = SocialLibPlugin.SL_GetFacebookID();	

		// Work out the length of the screen.
		int iMidSections = GetMidSectionsForFriendNumber(iNumberOfFriendsPerPage);
			
		// Work out where the content area should go (Just add the required textures)
		fDispW = pTaskMgrScript.paperTop.width;		
		fDispX = (Screen.width - fDispW) / 2;	
		fDispH = pTaskMgrScript.paperTop.height + (iMidSections * fPaperMiddleHeight) + pTaskMgrScript.paperBottom.height;
		
		bUsedFriendImage = new bool[iNumberOfFriendsPerPage];
		pFriendPictures = new Texture2D[iNumberOfFriendsPerPage];
		
		// Create the screen colleciton.
		pScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, (fDispH * TaskManagerScript.uiScaleFactor.y * 1.1f)), iNumberOfFriendsPerPage + 1 + 3 + 2);	// Page background, Header, Page Text,
		
		// Paper Background
		Rect pDispRect = new Rect();
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		pDispRect.y = 10;	
		pDispRect.width = pTaskMgrScript.paperTop.width * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = pTaskMgrScript.paperTop.height * TaskManagerScript.uiScaleFactor.y;
		
		pPaperBackground = new UIPaperObject(pDispRect, iMidSections, 0.0f, pTaskMgrScript.paperTop, pTaskMgrScript.paperMiddle, pTaskMgrScript.paperBottom, true);	// Don't copy style, it's a reference
		pPaperBackground.SetMidSectionHeight(fPaperMiddleHeight * TaskManagerScript.uiScaleFactor.y);
		
		// Add the paper background to the scren colelction
		pScreenCollection.AddItem(pPaperBackground);

		// Create the header sticker
		pDispRect.width = pTaskMgrScript.headerSticker.width * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = 70 * TaskManagerScript.uiScaleFactor.y;
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperTop.width/2) * TaskManagerScript.uiScaleFactor.x - pDispRect.width/2;
		pDispRect.y = 10 + ((-15) * TaskManagerScript.uiScaleFactor.y);
		pHeaderSticker = new UIHeaderStickerObject(pDispRect, -2.2f, pTaskMgrScript.headerSticker, "Friends");
		pScreenCollection.AddItem(pHeaderSticker);
		
		// Create the page text
		pDispRect.width = 240 * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = 70 * TaskManagerScript.uiScaleFactor.y;
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperTop.width/2) * TaskManagerScript.uiScaleFactor.x - pDispRect.width/2;
		pDispRect.y = 10 + 70 * TaskManagerScript.uiScaleFactor.y;
		pPageText = new UITextObject(pDispRect, "", TextStyle.DROP_SHADOW, false);
		pPageText.m_anchor = TextAnchor.MiddleCenter;
		pScreenCollection.AddItem(pPageText);
					
		// Prev and next buttons.
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperTop.width/2 - ( (240f/2) + 70 + 10) ) * TaskManagerScript.uiScaleFactor.x;
		pDispRect.y = 10 + 70 * TaskManagerScript.uiScaleFactor.y;
		pDispRect.width = 70 * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = 70 * TaskManagerScript.uiScaleFactor.y;
		Rect style = pDispRect;
		// The button rect doubles as its style rect.
		pPrevButton = new UIButtonObject(pDispRect, style, 0, null, TextStyle.DROP_SHADOW, pPrevImage, 12, 0.423f, new Vector2(0.1f,0.1f));
		pPrevButton.GoToFullSize();
		pScreenCollection.AddItem(pPrevButton);
		
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperTop.width/2 + ( (240f/2) + 10) ) * TaskManagerScript.uiScaleFactor.x;
		style = pDispRect;
		pNextButton = new UIButtonObject(pDispRect, style, 0, null, TextStyle.DROP_SHADOW, pNextImage, 12, 0.423f, new Vector2(0.1f,0.1f));
		pNextButton.GoToFullSize();
		pScreenCollection.AddItem(pNextButton);
		
		//  Create each friend row
		pFriendButtons = new UIButtonObject[iNumberOfFriendsPerPage];
		for(int i=0;i<iNumberOfFriendsPerPage;i++)
		{			
			pDispRect.x = pTaskMgrScript.GetUIPositionOffsetX() + (70 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
			// iPageFriendStartIndex is still 0 here, so rows are laid out from 0 down the page.
			// SetupPage uses the same formula again later.
			pDispRect.y = 10 + pScreenCollection.m_positionOffset.y + (pTaskMgrScript.paperTop.height + fFriendSpacing + ((fFriendSize + fFriendSpacing) * (i - iPageFriendStartIndex))) * TaskManagerScript.uiScaleFactor.y;		// + midSection size
			pDispRect.width = fFriendSize * TaskManagerScript.uiScaleFactor.x;
			pDispRect.height = fFriendSize * TaskManagerScript.uiScaleFactor.y;	

			style = pDispRect;
			// The style rect has the position offset taken off its y, while the display rect
			// includes it.
			style.y = style.y - pTaskMgrScript.GetUIPositionOffsetY();
			style.width = (pTaskMgrScript.paperTop.width - 70) * TaskManagerScript.uiScaleFactor.x;
						
			pFriendButtons[i] = new UIButtonObject(pDispRect, style, 0, "", TextStyle.BLACK, pDefaultFriendPicture, 12, 0.423f, new Vector2(0.1f,0.1f));
			pFriendButtons[i].GoToFullSize();

			// Move text along nicely to show it nicely
			pFriendButtons[i].m_textObject.m_position.x = pFriendButtons[i].m_textObject.m_position.x + (fFriendSize + 10) * TaskManagerScript.uiScaleFactor.x;
			pFriendButtons[i].m_textObject.m_position.y = pFriendButtons[i].m_textObject.m_position.y - pTaskMgrScript.GetUIPositionOffsetY();
			pFriendButtons[i].m_textObject.m_position.width = (pTaskMgrScript.paperTop.width - (fFriendSize*2)) * TaskManagerScript.uiScaleFactor.x;
			pFriendButtons[i].m_textObject.m_anchor = TextAnchor.MiddleLeft;

			pScreenCollection.AddItem(pFriendButtons[i]);
			// A placeholder texture per slot. LoadImage later replaces its size and contents with
			// the downloaded PNG.
			pFriendPictures[i] = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		}	
		
		// Set up the confirm dialog paper background - at a standard position for all projects
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		pDispRect.y = 200 * TaskManagerScript.uiScaleFactor.y;
		pDispRect.width = pTaskMgrScript.paperTop.width * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = pTaskMgrScript.paperTop.height * TaskManagerScript.uiScaleFactor.y;
		
		// The popup is a single mid section, built here but not added to pScreenCollection.
		// DrawDialog draws it on its own, so it does not scroll with the list.
		pPopupBackground = new UIPaperObject(pDispRect, 1, 0.0f, pTaskMgrScript.paperTop, pTaskMgrScript.paperMiddle, pTaskMgrScript.paperBottom, true);	// Don't copy style, it's a reference

		// put text in the middle top of the mid paper
		pDispRect.x = (26 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
		pDispRect.y = (200 + 60) * TaskManagerScript.uiScaleFactor.y;
		pDispRect.width = pTaskMgrScript.paperMiddle.width * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = (fPaperMiddleHeight) * TaskManagerScript.uiScaleFactor.y;
		
		pPopupText = new UITextObject(pDispRect, "", TextStyle.DROP_SHADOW, false);		// use normal text
		pPopupText.m_anchor = TextAnchor.MiddleCenter;
		
		// create the 'yes' & 'No buttobs at 1/3 and 2/3rds across the midsection, 160 pix by 50pix
		pDispRect.width = 160 * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = 50 * TaskManagerScript.uiScaleFactor.y;
		// Yes sits at two thirds of the paper width and No at one third, each centred on that
		// point.
		pDispRect.x = ((26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperMiddle.width/3*2) * TaskManagerScript.uiScaleFactor.x) - (pDispRect.width/2);
		pDispRect.y = ((200 + 250) * TaskManagerScript.uiScaleFactor.y);
	
		style = pDispRect;
		pPopupYesButton = new UIButtonObject(pDispRect, style, 0, "Yes", TextStyle.DROP_SHADOW, pPaperSlipImage, 12, 1.0f, new Vector2(1,1));
		pPopupYesButton.GoToFullSize();

		pDispRect.width = 160 * TaskManagerScript.uiScaleFactor.x;
		pDispRect.height = 50 * TaskManagerScript.uiScaleFactor.y;
		pDispRect.x = ((26 + pTaskMgrScript.GetUIPlatformOffsetX() + pTaskMgrScript.paperMiddle.width/3) * TaskManagerScript.uiScaleFactor.x) - (pDispRect.width/2);
		pDispRect.y = ((200 + 250) * TaskManagerScript.uiScaleFactor.y);

		style = pDispRect;
		pPopupNoButton = new UIButtonObject(pDispRect, style, 0, "No", TextStyle.DROP_SHADOW, pPaperSlipImage, 12, 1.0f, new Vector2(1,1));
		pPopupNoButton.GoToFullSize();	
		
		// Finally set the confirm flags and get the friends
		this.bShowConfirmDialog = bShowDialog;
		this.bShowingConfirmDialog = false;
		this.sConfirmDialogText = sDialogText;
		
		// This must run last, because SetupPage needs the buttons, paper and text built above.
		// Start and end are still 0 here, so the FreeIconsForPage call inside it frees nothing.
		GoToPage(0);		
	}	
	
	/// <summary>
	/// Two rows fit per mid section, so this returns ceil(iNumber / 2) using integer division. For
	/// example, 14 gives 7, 3 gives 2, and 0 gives 0.
	/// </summary>
	public virtual int GetMidSectionsForFriendNumber(int iNumber)
	{
		return (iNumber + 1)/2;
	}

	/// <summary>
	/// Releases the plugin's cached pictures for the current page only, and skips empty slots past
	/// iPageFriendEndIndex.
	/// </summary>
	public virtual void FreeIconsForPage()
	{
		for(int i=iPageFriendStartIndex;i<iPageFriendStartIndex+iNumberOfFriendsPerPage;i++)
			if(i < iPageFriendEndIndex)
				SocialLibPlugin.SL_ClearFacebookFriendProfilePic(i);			
	}
	
	/// <summary>
	/// Wraps around from the first page to the last.
	/// </summary>
	public virtual void PrevPage()
	{
		if(iCurrentPage > 0)
			GoToPage(iCurrentPage - 1);
		else
			GoToPage(iNumberOfPages-1);
	}
	
	/// <summary>
	/// Wraps around from the last page to the first.
	/// </summary>
	public virtual void NextPage()
	{
		if(iCurrentPage < iNumberOfPages - 1)
			GoToPage(iCurrentPage + 1);
		else
			GoToPage(0);
	}
	
	/// <summary>
	/// Frees the old page's pictures before the indices move on, because FreeIconsForPage reads the
	/// current start and end. Widgets are not touched here. SetupPage runs on the next Update,
	/// where layout uses m_positionOffset.
	/// </summary>
	public virtual void GoToPage(int iPage)
	{
		FreeIconsForPage();
		iCurrentPage = iPage;
		iPageFriendStartIndex = iCurrentPage * iNumberOfFriendsPerPage;
		iPageFriendEndIndex = iPageFriendStartIndex + iNumberOfFriendsPerPage;
		
		// The end index is exclusive and clamped, so the last page can hold fewer than
		// iNumberOfFriendsPerPage friends.
		if(iPageFriendEndIndex > iFriendCount)
			iPageFriendEndIndex = iFriendCount;

		// Picture linking starts only after fImageLinkTimeOut seconds on the new page. The
		// in-flight count is reset because the old page's requests are no longer tracked.
		fLinkTimer = fImageLinkTimeOut;
		bSetupPage = true;
		iGettingImages = 0;
	}
	
	public virtual int GetPage()
	{
		return iCurrentPage;
	}
		
	public virtual int GetPageCount()
	{
		return iNumberOfPages;
	}

	/// <summary>
	/// Resizes the paper to the rows actually shown. Every slot gets the default picture and its
	/// square rect again, and slots past the end are disabled.
	/// </summary>
	public virtual void SetupPage()
	{
		// Determine the display size and calculate the mid sections etc
		int iMidSections = GetMidSectionsForFriendNumber(this.iPageFriendEndIndex - this.iPageFriendStartIndex);
		pPaperBackground.ReSize(pTaskMgrScript.paperTop, pTaskMgrScript.paperMiddle, pTaskMgrScript.paperBottom, iMidSections);
		float fHeight = pTaskMgrScript.paperTop.height + (iMidSections * fPaperMiddleHeight) + pTaskMgrScript.paperBottom.height;
		pScreenCollection.SetSize(new Rect(0,0,Screen.width, fHeight * TaskManagerScript.uiScaleFactor.y * 1.1f));
		
		for(int i=iPageFriendStartIndex;i<iPageFriendStartIndex+iNumberOfFriendsPerPage;i++)
		{
			Rect pDispRect = new Rect();			
			pDispRect.x = pTaskMgrScript.GetUIPositionOffsetX() + (70 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;			
			pDispRect.y = 10 + pScreenCollection.m_positionOffset.y + (pTaskMgrScript.paperTop.height + fFriendSpacing + ((fFriendSize + fFriendSpacing) * (i - iPageFriendStartIndex))) * TaskManagerScript.uiScaleFactor.y;		// + midSection size
			pDispRect.width = fFriendSize * TaskManagerScript.uiScaleFactor.x;
			pDispRect.height = fFriendSize * TaskManagerScript.uiScaleFactor.y;
			// Clearing the flag lets LinkImages fill this slot's picture again.
			bUsedFriendImage[i - iPageFriendStartIndex] = false;
			
			// Enable the button if there is a friend for this slot
			if(i < iPageFriendEndIndex)
			{
				pFriendButtons[i - iPageFriendStartIndex].SetText(SocialLibPlugin.SL_GetFacebookFriendName(i));
				pFriendButtons[i - iPageFriendStartIndex].m_textureObject.SetTexture(pDefaultFriendPicture);
				pFriendButtons[i - iPageFriendStartIndex].m_enabled = true;	
			}
			else
				// disable friend button
				pFriendButtons[i - iPageFriendStartIndex].m_enabled = false;
			
			pFriendButtons[i - iPageFriendStartIndex].m_textureObject.m_position = pDispRect;
			pFriendButtons[i - iPageFriendStartIndex].m_position = pDispRect;
		}
								
		pPageText.SetText("Page " + (iCurrentPage + 1) + " of " + iNumberOfPages);		
	}

	/// <summary>
	/// First pass: starts new requests while fewer than iMaxImagesToGetAtOnce are pending. A failed
	/// request is marked used, so the default picture stays and the slot frees up for another
	/// request. Second pass: puts any downloaded picture into its row once.
	/// </summary>
	public virtual void LinkImages()
	{
		for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
		{
			if (bUsedFriendImage[i - iPageFriendStartIndex] == false)
			{
				if (SocialLibPlugin.SL_FacebookFriendProfilePicRequestFailed(i) == 1)
				{
					bUsedFriendImage[i - iPageFriendStartIndex] = true;
					iGettingImages--;
				}
				else if ((SocialLibPlugin.SL_HaveFacebookFriendProfilePic(i) == 0) && (SocialLibPlugin.SL_RequestingFacebookFriendProfilePic(i) == 0) && (iGettingImages < iMaxImagesToGetAtOnce))
				{
					SocialLibPlugin.SL_RequestFacebookFriendProfilePic(i); // just initilises image load - store id for future reference.
					iGettingImages++;	// make a note of how many are being requested.
				}
			}
		}										

		for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
		{
			// Have we loaded the image and not used it?
			if((bUsedFriendImage[i - iPageFriendStartIndex] == false) && (SocialLibPlugin.SL_HaveFacebookFriendProfilePic(i) == 1))
			{			
				// Resize the image area so we don't distord, while keeping it square.
				float fImageMaxSize = fFriendSize * TaskManagerScript.uiScaleFactor.y;
				
				Rect pDispRect = new Rect();
				pDispRect.x = pTaskMgrScript.GetUIPositionOffsetX() + (70 + pTaskMgrScript.GetUIPlatformOffsetX()) * TaskManagerScript.uiScaleFactor.x;
				pDispRect.y = 10 + pScreenCollection.m_positionOffset.y + (pTaskMgrScript.paperTop.height + fFriendSpacing + ((fFriendSize + fFriendSpacing) * (i - iPageFriendStartIndex))) * TaskManagerScript.uiScaleFactor.y;		// + midSection size
				pDispRect.width = fFriendSize * TaskManagerScript.uiScaleFactor.x;
				pDispRect.height = fFriendSize * TaskManagerScript.uiScaleFactor.y;

				// Get the image
				byte[] bPicBytes = new byte[SocialLibPlugin.SL_GetFacebookFriendProfilePicPNGByteSize(i)];
				
				float fPicWidth = 0;
				float fPicHeight = 0;
				// If the PNG copy fails, the picture is treated as square at full size.
				if(SocialLibPlugin.SL_GetFacebookFriendProfilePicPNG(i, bPicBytes) == 1)
				{
					fPicWidth = SocialLibPlugin.SL_GetFacebookFriendProfilePicPNGWidth(i);
					fPicHeight = SocialLibPlugin.SL_GetFacebookFriendProfilePicPNGHeight(i);
				}
				else
				{
					fPicWidth = fImageMaxSize;
					fPicHeight = fImageMaxSize;
				}
				
				// Calculate the ratios.
				float fWidthRatio = fPicWidth/fPicHeight;
				float fHeightRatio = fPicHeight/fPicWidth;
				if (fPicWidth > fPicHeight)
				{
					pDispRect.height = fImageMaxSize * fHeightRatio;
					pDispRect.y = pDispRect.y + ((fImageMaxSize - pDispRect.height)/2f);
				}
				else
				{
					pDispRect.width = fImageMaxSize * fWidthRatio;
					pDispRect.x = pDispRect.x + ((fImageMaxSize - pDispRect.width)/2f);
				}
				// Set the picture in the button.
				// Bytes that do not load leave the default picture in place.
				if(pFriendPictures[i - iPageFriendStartIndex].LoadImage(bPicBytes))
				{
					pFriendPictures[i - iPageFriendStartIndex].Compress(false);
					pFriendButtons[i - iPageFriendStartIndex].m_textureObject.SetTexture(pFriendPictures[i - iPageFriendStartIndex]);
				}
				
				// And set the display.
				pFriendButtons[i - iPageFriendStartIndex].m_textureObject.m_position = pDispRect;
				pFriendButtons[i - iPageFriendStartIndex].m_position = pDispRect;				
								
				// Only use this once
				bUsedFriendImage[i - iPageFriendStartIndex] = true;
				
				// Frees a request slot so the next pass can ask for another picture.
				iGettingImages--;
			}
		}	
	}

	public override void Update(UIInputData uiInput)
	{
		// The pressed index lasts only until the start of the next Update. It is kept only while
		// the confirm popup is open, so callers must read it between Updates.
		if(bShowConfirmDialog == false || bShowingConfirmDialog == false)	// reset pressed freind if needed
			iPressedFriendIndex = -1;

		if(m_enabled)
		{		
			// Setup the page data
			if(bSetupPage == true)
			{
				SetupPage();
				bSetupPage = false;
			}

			// Work out what - if anything is visible and needs linking.
			if(fLinkTimer > 0)
				fLinkTimer -= Time.deltaTime;
			else
				LinkImages();
							
			for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
				pFriendButtons[i - iPageFriendStartIndex].Update(uiInput, pScreenCollection.GetScrolling());
		
			pPrevButton.Update(uiInput, pScreenCollection.GetScrolling());
			pNextButton.Update(uiInput, pScreenCollection.GetScrolling());	
			
			// While the popup is open, list input and scrolling are ignored and only Yes and No
			// respond.
			if(bShowingConfirmDialog == false)
			{			
				if(pScreenCollection.GetScrolling() == false)
				{
					if((uiInput.m_pressed == true) || (uiInput.m_touching == true))
					{												
						// Get the currently hoevered over buttin button.
						for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
							pFriendButtons[i - iPageFriendStartIndex].Check(uiInput.m_position, false);
							
						pPrevButton.Check(uiInput.m_position, false);
						pNextButton.Check(uiInput.m_position, false);

					}
					else if(uiInput.m_released == true)
					{
						// A release picks the page arrows first. Otherwise it picks the first
						// friend row under the pointer.
						if(pPrevButton.Check(uiInput.m_position, true))
							PrevPage();
						else if(pNextButton.Check(uiInput.m_position, true))
							NextPage();	
						else		// not arrow
						{
							// See which profile was selected, then mark it as selected and do stuff.
							for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
							if(pFriendButtons[i - iPageFriendStartIndex].Check(uiInput.m_position, true))
							{
								iPressedFriendIndex = i;
								
								if(bShowConfirmDialog == true)
								{
									// The popup text is rebuilt from the template each time, so
									// the placeholder stays available in sConfirmDialogText.
									sTokenizedDialogText = sConfirmDialogText.Replace("%FB_NAME%", SocialLibPlugin.SL_GetFacebookFriendName(i));
									pPopupText.SetText(sTokenizedDialogText);
									bShowingConfirmDialog = true;
								}
								break;								
							}
						}
					}
					else
					{
						// remove old hitting
						for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
							pFriendButtons[i - iPageFriendStartIndex].m_hoveredOver = false;
		
						pPrevButton.m_hoveredOver = false;
						pNextButton.m_hoveredOver = false;
					}
				}
				pScreenCollection.Move(uiInput);
			}
			else
			{
				// Do any confirm dialog checks.
				pPopupYesButton.Update(uiInput, false);
				pPopupNoButton.Update(uiInput, false);
	
				if((uiInput.m_pressed == true) || (uiInput.m_touching == true))
				{
					pPopupYesButton.Check(uiInput.m_position, false);
					pPopupNoButton.Check(uiInput.m_position, false);
				}
				else if(uiInput.m_released == true)
				{
					// Yes keeps iPressedFriendIndex and closes the popup, so GetPressedFriendIndex
					// returns it until the next Update resets it. No clears the index.
					if(pPopupYesButton.Check(uiInput.m_position, true))
						bShowingConfirmDialog = false;
					else if(pPopupNoButton.Check(uiInput.m_position, true))
					{
						iPressedFriendIndex = -1;
						bShowingConfirmDialog = false;	
					}						
				}											
			}
			
			// Clears hover highlights while dragging, so a scroll is not shown as a press.
			if(pScreenCollection.GetScrolling() == true)
			{
				// remove old hitting
				for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
					pFriendButtons[i - iPageFriendStartIndex].m_hoveredOver = false;
	
				pPrevButton.m_hoveredOver = false;
				pNextButton.m_hoveredOver = false;
			}
		}	
	}

	/// <summary>
	/// Frees the plugin pictures for the page on show and the textures made here, then drops all
	/// references.
	/// </summary>
	public virtual void OnDestroy()
	{
		FreeIconsForPage();
	
		// Free any textures we have allocated:
		for(int i=0;i<iNumberOfFriendsPerPage;i++)
		{
			// Dispose of the pFriendButtons
			pFriendButtons[i] = null;
			// Dispose of the pictures
			Object.Destroy(pFriendPictures[i]);
			pFriendPictures[i] = null;
		}	

		Object.Destroy(pGreyOutTexture);
		pGreyOutTexture = null;
		
		bUsedFriendImage = null;
		pFriendPictures = null;
		
		pScreenCollection = null;
		pPaperBackground = null;
		pHeaderSticker = null;
		pPageText = null;
		pPrevButton = null;
		pNextButton = null;
		pFriendButtons = null;
		
		pPopupBackground = null;
		pPopupText = null;
		pPopupYesButton = null;
		pPopupNoButton = null;
	}

	/// <summary>
	/// Draws the 30% dim first, then the list. DrawDialog is separate, so it can be drawn above
	/// everything else.
	/// </summary>
	public override void Draw()
	{
		if(m_enabled)
		{			
			// Grey out the screen behind the browser
			Rect dispRect = new Rect();
			dispRect.x = 0;
			dispRect.y = 0;
			dispRect.width = Screen.width;
			dispRect.height = Screen.height;
			
			Color greyOutColour = new Color();
			greyOutColour.r = 1;
			greyOutColour.g = 1;
			greyOutColour.b = 1;
			greyOutColour.a = 0.3f;		
			Graphics.DrawTexture(dispRect, pGreyOutTexture, dispRect, 0, 0, 0, 0, greyOutColour);
	
			pPaperBackground.Draw();
			pHeaderSticker.Draw();			
			pPrevButton.Draw();
			pNextButton.Draw();
			pPageText.Draw();
			
			for(int i=iPageFriendStartIndex;i<iPageFriendEndIndex;i++)
			{
				pFriendButtons[i - iPageFriendStartIndex].Draw();
				
				// Draw a grey line at the bottom of each button
				Rect lineDraw = new Rect();
				lineDraw.width = fDispW * 0.4f;
				lineDraw.height = 4 * TaskManagerScript.uiScaleFactor.y;
				lineDraw.x = fDispX + (fDispW * 0.3f); 
				// Each divider sits centred in the spacing below row i, one row pitch further down
				// than that row's top.
				lineDraw.y = 10 + pScreenCollection.m_positionOffset.y + (pTaskMgrScript.paperTop.height + ((fFriendSpacing * .5f) - (lineDraw.height * .5f)) + ((fFriendSize + fFriendSpacing) * (i + 1 - iPageFriendStartIndex))) * TaskManagerScript.uiScaleFactor.y;
				Graphics.DrawTexture(lineDraw, pGreyOutTexture, lineDraw, 0, 0, 0, 0, greyOutColour);
			}			
		}
	}
	
	public virtual void DrawDialog()
	{
		if(m_enabled && bShowingConfirmDialog == true)
		{			
			// Grey out the screen behind the dialog
			Rect dispRect = new Rect();
			dispRect.x = 0;
			dispRect.y = 0;
			dispRect.width = Screen.width;
			dispRect.height = Screen.height;
			
			Color greyOutColour = new Color();
			greyOutColour.r = 1;
			greyOutColour.g = 1;
			greyOutColour.b = 1;
			greyOutColour.a = 0.3f;		
			Graphics.DrawTexture(dispRect, pGreyOutTexture, dispRect, 0, 0, 0, 0, greyOutColour);
			
			pPopupBackground.Draw();
			pPopupText.Draw();
			pPopupYesButton.Draw();
			pPopupNoButton.Draw();			
		}
	}

	/// <summary>
	/// Returns -1 while confirmation is still pending, so a friend only counts as picked once Yes
	/// is pressed, or straight away when no popup is used.
	/// </summary>
	public virtual int GetPressedFriendIndex()
	{
		if(bShowConfirmDialog == true && bShowingConfirmDialog == true)
			return -1;
		
		return iPressedFriendIndex;
	}

	public virtual bool IsDialogOpen()
	{
		if(m_enabled)
			return bShowingConfirmDialog;
		return false;
	}
}
