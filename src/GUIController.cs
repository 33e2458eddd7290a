/*
 * Drives the menus and in-game HUD as one object that persists across scenes, showing and hiding
 * panels and reassigning a single backAction delegate on most transitions so that the Escape key
 * leads back to the screen that opened the current one. Start builds the level-select and
 * sensitivity widget lists from the scene hierarchy. Scene changes go through the "loading" scene
 * with Loader.levelToLoad set first, and OnLevelWasLoaded then switches between the gameplay HUD
 * and the menu. currentMenu and menuBackAction record where to return after overlays such as the
 * shop or settings. Multiplayer runs send level selection, exits and game over to tournament calls
 * instead of local scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GUIController : SingletonBehaviour<GUIController>
{

    /// <summary>
    /// Widgets of one level-select button, collected in Start from one child of levelGrid; after
    /// sorting, a Level's index in levels is the level index used by the GameManager arrays.
    /// </summary>
    internal class Level
    {
        public GameObject parent;
        public GameObject lockSprite;
        public UILabel score;
        /// <summary>
        /// Sorted by name in Start, so stars[j] is lit when the level has more than j stars.
        /// </summary>
        public List<UISprite> stars = new List<UISprite>();
    }

    public GameObject panelChooseRide;
    public GameObject panelChooseMode;
    public GameObject panelLevels;
    public GameObject panelSettings;
    public GameObject panelPause;
    public GameObject panelSummary;
    public GameObject panelSummaryFailed;
    public GameObject panelGame;
    public GameObject panelShop;
    public GameObject panelUnlockLevel;
    public GameObject panelAdNotAvailable;
    public GameObject panelContinue;
    public GameObject panelBuyContinue;
    public GameObject[] panelsHelp;
    public GameObject panelMoreGames;
    public GameObject loadingSplash;
    public Transform sensitivityParent;
    /// <summary>
    /// Panel to re-show when the shop or settings closes; DisableAll does not clear it, so it
    /// survives those overlays.
    /// </summary>
    GameObject currentMenu;
	/// <summary>
	/// Index into panelsHelp of the visible help page.
	/// </summary>
	int helpIdx;
	public bool multiplayerGame = false;

	public UILabel smallLevel;
	public UILabel bigLevel;
    public UILabel summaryBestTime;
	public UILabel summaryTime;
	public UILabel summaryTargetTime;
	public UILabel summaryScore;
	public UILabel summaryLevel;
	public UISprite[] summaryStars;

	public UILabel summaryFailedBestTime;
	public UILabel summaryFailedTargetTime;
	public UILabel summaryFailedLevel;
    public UILabel protectionsFromGameModeLabel;
	
	public UILabel[] worldRanks;	

	List<Level> levels = new List<Level>();
    public Transform levelGrid;
    [HideInInspector]
    public Timer timer;
    delegate void VoidDelegate();
    /// <summary>
    /// Run by Back when Escape is pressed; null makes the key do nothing, which is set during scene
    /// loads, game over and the continue screen.
    /// </summary>
    VoidDelegate backAction;
    /// <summary>
    /// Holds a single saved backAction while the shop or settings is open, restored when it closes.
    /// </summary>
    VoidDelegate menuBackAction;

    /// <summary>
    /// Static, so it keeps counting across scene loads; incremented on each single-player entry to
    /// the ride menu to space out interstitial ads.
    /// </summary>
    static int gameOverCount;
	/// <summary>
	/// Game overs counted since launch or since the first rating prompt; only ever held in memory.
	/// </summary>
	static int GoCount;

    List<UISprite> sensitivitySprites = new List<UISprite>();

    bool adForContinue;
    /// <summary>
    /// Static flag so that only the first instance survives: it is kept with DontDestroyOnLoad, and
    /// copies created when a scene containing this object loads again are destroyed.
    /// </summary>
    static bool menuCreated = false;
	void Awake()
	{
		if (!menuCreated)
		{
			menuCreated = true;
			DontDestroyOnLoad(gameObject);
			_instance = this;
		}
		else
		{
			// DestroyImmediate removes the duplicate before its Start can run and rebuild state on
			// top of the surviving instance.
			DestroyImmediate(gameObject);
		}
	}


    void Start()
    {
        DisableAll();
        if (GameManager.instance.inGame)
        {
            DisableProgressBar();
        }
        foreach (Transform child in levelGrid)
        {
            Level lev = new Level();
            lev.parent = child.gameObject;
            // Each level button's second child must hold "Label - score", "Lock" and "Stars"; if
            // any is missing, FindChild yields null and the chained call throws.
            lev.score = child.GetChild(1).FindChild("Label - score").GetComponent<UILabel>();
            lev.lockSprite = child.GetChild(1).FindChild("Lock").gameObject;

            foreach (Transform star in child.GetChild(1).FindChild("Stars"))
            {
                lev.stars.Add(star.GetComponent<UISprite>());
            }
            lev.stars.Sort((x, y) => string.Compare(x.name, y.name));
            levels.Add(lev);
        }

        // Ordinal name sort maps buttons to level indices, so names must sort in level order:
        // "Level10" would come before "Level2" unless numbers are zero-padded.
        levels.Sort((x, y) => (string.Compare(x.parent.name, y.parent.name)));

        foreach (Transform child in sensitivityParent)
        {
            sensitivitySprites.Add(child.FindChild("On").GetComponent<UISprite>());
        }
        // Sorted by parent name so that sprite i stands for sensitivity step i + 1 in
        // UpdateSensitivityGrid.
        sensitivitySprites.Sort((x, y) => (string.Compare(x.transform.parent.name, y.transform.parent.name)));
        UpdateSensitivityGrid();
        // When the scene starts directly in gameplay, the HUD is set up here because
        // OnLevelWasLoaded does not run for the first scene.
        if (GameManager.instance.inGame)
        {
            panelGame.SetActive(true);
            ShowLevel();
            timer = Timer.instance;
            backAction = Pause;
        }
        else
        {
            EnterChooseRide();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    void Back()
    {
        if (backAction != null)
        {
            backAction();
        }
    }

    /// <summary>
    /// Hides the main panels only; help pages, the loading splash and the progress bar are left as
    /// they are.
    /// </summary>
    void DisableAll()
    {
        panelChooseMode.SetActive(false);
        panelChooseRide.SetActive(false);
        panelLevels.SetActive(false);
        panelSettings.SetActive(false);
        panelPause.SetActive(false);
        panelSummary.SetActive(false);
        panelSummaryFailed.SetActive(false);
        panelGame.SetActive(false);
        panelShop.SetActive(false);
        panelUnlockLevel.SetActive(false);
        panelAdNotAvailable.SetActive(false);
        panelContinue.SetActive(false);
        panelBuyContinue.SetActive(false);
    }

    public void EnterChooseMode()
    {
        DisableAll();
        panelChooseMode.SetActive(true);
        currentMenu = panelChooseMode;
        backAction = EnterChooseRide;
    }

	/// <summary>
	/// Root menu: Escape here quits the application.
	/// </summary>
	public void EnterChooseRide()
	{
		if (!multiplayerGame)
		{
			// The counter is tested before it is incremented, so entries 1–3 show no ad and the
			// 4th, 7th, 10th… show one (count 3, 6, 9 at the test). Multiplayer exits skip both
			// the ad and the count.
			if (gameOverCount % 3 == 0 && gameOverCount != 0)
			{
				AdMobController.instance.ShowAd();
			}
			gameOverCount++;
		}
        AdMobController.instance.ShowBanner();
		DisableAll();
		panelChooseRide.SetActive(true);
		currentMenu = panelChooseRide;
		backAction = Application.Quit;
	}

	public void EnterShop()
	{
		DisableAll();
		panelShop.SetActive(true);
		// Saves the current Escape target so LeaveShop can restore it after the shop closes.
		menuBackAction = backAction;
		backAction = LeaveShop;
	}

	public void LeaveShop()
	{
		// Does not call DisableAll; it only swaps the shop for currentMenu.
		panelShop.SetActive(false);
		currentMenu.SetActive(true);
		backAction = menuBackAction;
	}
    public void EnterSettings()
    {
        DisableAll();
        panelSettings.SetActive(true);
        menuBackAction = backAction;
        backAction = LeaveSettings;
    }
    public void LeaveSettings()
    {
        DisableAll();
        currentMenu.SetActive(true);
        backAction = menuBackAction;
    }
    public void EnterLevels()
    {
		// A running multiplayer match cannot open level select.
		if(GameManager.instance.inGame && multiplayerGame) return;
        DisableAll();

        PrepareLevelSelection();
        panelLevels.SetActive(true);
        currentMenu = panelLevels;
        backAction = BackFromLevels;
    }
    /// <summary>
    /// Escape target from level select, chosen by game state. The end-of-game branch leaves
    /// backAction as BackFromLevels, so Escape there shows the same summary again.
    /// </summary>
    public void BackFromLevels()
    {
        DisableAll();
        if (GameManager.instance.inGame)
        {
			
			if (!GameManager.instance.gameEnded)
			{
				currentMenu = panelPause;
				panelPause.SetActive(true);
				backAction = Resume;
			}
			else
			{
				if (GameManager.instance.win)
				{
					currentMenu = panelSummary;
					panelSummary.SetActive(true);
				}
				else
				{
					currentMenu = panelSummaryFailed;
					panelSummaryFailed.SetActive(true);
				}
			}
        }
        else
        {
			if (multiplayerGame)
			{
				EnterChooseRide();
				// Cleared after EnterChooseRide, so that call still sees a multiplayer game and
				// skips the ad counter.
				multiplayerGame = false;
			}
			else{
				EnterChooseMode();
			}
        }
    }
    /// <summary>
    /// Finds the Level whose button was clicked through UICamera.selectedObject, then either starts
    /// that level or shows the unlock panel. backAction is cleared first so Escape cannot act
    /// during the load.
    /// </summary>
    public void SelectLevel()
    {
        backAction = null;
        GameObject go = UICamera.selectedObject;
        int i = levels.IndexOf(levels.FirstOrDefault(x => x.parent == go));
        if (GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][i] == 1)
        {
            GameManager.instance.currentLevel = i;
            // Scene index is level + 1 because 0 means the main menu, as LoadMainMenu uses.
            Loader.levelToLoad = i + 1;
			if (multiplayerGame)
			{
				if (GameManager.instance.inGame)
				{
					// Inside a match, choosing another level exits the current tournament with
					// score 0.
					NextpeerController.instance.PlayerExitsTournament(0);
				}
				else 
				{
					Nextpeer.LaunchDashboard();
				}
			}
			else
			{
				Instantiate(loadingSplash);
				panelLevels.SetActive(false);
				Application.LoadLevel("loading");
			}
        }
        else
        {
			ShowUnlockLevel(i);
        }
        

    }

    /// <summary>
    /// Advances one level but stays on the last one: with 10 levels and currentLevel 9, i stays 9
    /// and the same level reloads.
    /// </summary>
    public void NextLevel()
    {
        int i = 0;
        if (GameManager.instance.currentLevel < GameManager.instance.levels-1)
        {
            i = GameManager.instance.currentLevel + 1;
        }
        else
        {
            i = GameManager.instance.currentLevel;
        }
        if (GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][i] == 1)
        {
            GameManager.instance.currentLevel = i;
            Loader.levelToLoad = i + 1;
            DisableAll();
            Application.LoadLevel("loading");
        }
        else
        {
            ShowUnlockLevel(i);
			
        }


    }

	/// <summary>
	/// Both the video-ad and shop controllers receive the level, so either route can unlock it.
	/// </summary>
	void ShowUnlockLevel(int level)
	{
			DisableAll();
			panelUnlockLevel.SetActive(true);
		VideoAdsController.instance.levelToUnlock = level;
		ShopController.instance.levelToUnlock = level;
			backAction = CloseUnlockLevel;
	}

	public void CloseUnlockLevel()
	{
		panelUnlockLevel.SetActive(false);
        // Goes through EnterLevels so PrepareLevelSelection runs again and a level unlocked in the
        // meantime shows as open.
        EnterLevels();
	}

    /// <summary>
    /// Refreshes lock, score and stars for the selected car. Example: 2 stored stars with 3 star
    /// sprites lights j = 0 and 1 and hides j = 2. Locked levels only get their lock shown; their
    /// score and stars keep whatever was set earlier.
    /// </summary>
    void PrepareLevelSelection()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (GameManager.instance.levelsUnlocked[GameManager.instance.selectedCar][i] == 1)
            {
                levels[i].lockSprite.SetActive(false);
                levels[i].score.text = "" + GameManager.instance.levelScores[GameManager.instance.selectedCar][i];
                for (int j = 0; j < levels[i].stars.Count; j++)
                {
                    if (GameManager.instance.levelStars[GameManager.instance.selectedCar][i] > j)
                    {
                        levels[i].stars[j].enabled = true;
                    }
                    else
                    {
                        levels[i].stars[j].enabled = false;
                    }
                }
            }
            else
            {
                levels[i].lockSprite.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Pause and Resume point backAction at each other, so Escape toggles between them.
    /// </summary>
    public void Pause()
    {
        GameManager.instance.Pause();
        currentMenu = panelPause;
        panelGame.SetActive(false);
        panelPause.SetActive(true);
        backAction = Resume;
    }

    public void Resume()
    {
        GameManager.instance.Resume();
        panelPause.SetActive(false);
        panelGame.SetActive(true);
        backAction = Pause;
    }

	public void EndMultiplayerGame()
	{
		multiplayerGame = false;
		backAction = null;
		DisableAll();
		Loader.levelToLoad = 0;
		Application.LoadLevel("loading");
	}
    /// <summary>
    /// In multiplayer this only exits the tournament with score 0 and loads nothing here; single
    /// player loads scene 0 through the loading scene.
    /// </summary>
    public void LoadMainMenu()
    {
        backAction = null;
		if (multiplayerGame)
		{
            NextpeerController.instance.PlayerExitsTournament(0);
		}
		else{
	        DisableAll();
	        Loader.levelToLoad = 0;
	        Application.LoadLevel("loading");
		}

    }

    /// <summary>
    /// backAction is cleared even when a running multiplayer match makes the method return without
    /// reloading.
    /// </summary>
    public void Retry()
    {
        backAction = null;
        if (GameManager.instance.inGame && multiplayerGame)
        {
            return;
        }
        DisableAll();
        Loader.levelToLoad = (GameManager.instance.currentLevel + 1);
        Application.LoadLevel("loading");
    }

    /// <summary>
    /// Shows the end-of-run screen or, in multiplayer, reports the stored score for a win (0 for a
    /// loss) to the tournament.
    /// </summary>
    public void GameOver(bool win)
    {
        DisableAll();
        backAction = null;
		if (multiplayerGame)
		{
            NextpeerController.instance.PlayerExitsTournament((uint)(win ? GameManager.instance.levelScores[GameManager.instance.selectedCar][GameManager.instance.currentLevel] : 0));
		}
		else{
	        AdMobController.instance.ShowBanner();
			GoCount++;
			// Rating prompt steps through PlayerPrefs "FirstRateQuestion": at 0 it is shown on the
			// 3rd game over, the value becomes 1 and GoCount resets. At 1 it is shown again after
			// 6 more game overs and the value becomes 2, after which neither branch matches.
			if(GoCount >= 3 && PlayerPrefs.GetInt("FirstRateQuestion", 0) == 0){
				PlayerPrefs.SetInt("FirstRateQuestion", 1);
				RateUs.ShowRateDialog();
				GoCount = 0;
			}
			
			
			if(GoCount >= 6 && PlayerPrefs.GetInt("FirstRateQuestion", 0) == 1){
				PlayerPrefs.SetInt("FirstRateQuestion", 2);
				RateUs.ShowRateDialog();
			}
			
			GooglePlayController.instance.GetLeaderboard();
			if (win)
			{
				panelSummary.SetActive(true);
				currentMenu = panelSummary;
				summaryScore.text = "" + GameManager.instance.levelScores[GameManager.instance.selectedCar][GameManager.instance.currentLevel];
				// Times are formatted as mm:ss from TimeSpan components, which drops hours: 3725
				// seconds is 1 h 2 min 5 s and shows as "02:05".
				summaryBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryTime.text = TimeSpan.FromSeconds(Timer.instance.guiTime).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(Timer.instance.guiTime).Seconds.ToString("00");
				summaryTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryLevel.text = "MISSION " + (GameManager.instance.currentLevel + 1);

				foreach (UISprite star in summaryStars)
				{
					star.enabled = true;
				}
				// Shows the first Timer.score stars: with score 2 and 3 sprites, index 2 is
				// hidden. A score at or above the sprite count hides none.
				for (int i = Timer.instance.score; i < summaryStars.Length; i++)
				{
					summaryStars[i].enabled = false;
				}

			}
			else
			{
				currentMenu = panelSummaryFailed;
				summaryFailedBestTime.text = TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.levelTimes[GameManager.instance.selectedCar][GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryFailedTargetTime.text = TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Minutes.ToString("00") + ":" + TimeSpan.FromSeconds(GameManager.instance.targetTimes[GameManager.instance.currentLevel]).Seconds.ToString("00");
				summaryFailedLevel.text = "MISSION " + (GameManager.instance.currentLevel + 1);
				panelSummaryFailed.SetActive(true);
			}
		}
        
    }

    /// <summary>
    /// Shows the large level banner, then hides it after 2.4 s through Invoke, which counts scaled
    /// time, so a pause with timeScale 0 delays it. Level index 2 shows as "LEVEL 03".
    /// </summary>
    void ShowLevel()
    {
		bigLevel.transform.parent.gameObject.SetActive(true);
        smallLevel.text = "LEVEL " + (GameManager.instance.currentLevel+1).ToString("00");
        bigLevel.text = "LEVEL " + (GameManager.instance.currentLevel + 1).ToString("00");
        Invoke("DelayedLevelHide", 2.4f);
    }

    void DelayedLevelHide()
    {
        bigLevel.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any scene other than "menu" and "loading" is treated as gameplay. The loading scene only
    /// gets the banner hidden.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        AdMobController.instance.HideBanner();

        if (Application.loadedLevelName != "menu" && Application.loadedLevelName != "loading")
        {
            backAction = Pause;
            panelGame.SetActive(true);
            ShowLevel();
            timer = Timer.instance;
            timer.Reset();
            DisableProgressBar();
        }
        else if (Application.loadedLevelName == "menu")
        {
            EnterChooseRide();
        }
    }

    public void RestorePruchases()
    {
        ShopController.instance.RestorePurchases();
    }

    public void VideoNotAvailable(bool continueAd = false)
    {
        // Remembers whether the failed ad was for a continue or for a level unlock, so
        // CloseVideoNotAvailable can reopen the right panel.
        adForContinue = continueAd;
        panelAdNotAvailable.SetActive(true);
        panelBuyContinue.SetActive(false);
        panelUnlockLevel.SetActive(false);
        backAction = CloseVideoNotAvailable;
    }

    public void CloseVideoNotAvailable()
    {
        panelAdNotAvailable.SetActive(false);
        if (adForContinue)
        {
            backAction = CloseBuyProtections;
            panelBuyContinue.SetActive(true);
        }
        else
        {
            backAction = CloseUnlockLevel;
            panelUnlockLevel.SetActive(true);
        }
        adForContinue = false;
    }

    /// <summary>
    /// Opens an external web page in the system browser.
    /// </summary>
    public void ShowMoreGames()
    {
        Application.OpenURL("http://moregames.example/more-apps/index.php?id=android&account=studio");
    }

    public void CloseMoreGames()
    {
        
    }


    public void SharingReplay()
    {
        Everyplay.ShowSharingModal();
    }

    public void ShowReplay()
    {
        if (Everyplay.IsSupported())
        {
            Everyplay.Show();
        }
    }

    /// <summary>
    /// Freezes the run with timeScale 0 and turns off steering and vehicle sound while the continue
    /// offer is shown. backAction is null, so Escape is ignored here.
    /// </summary>
    public void ShowContinue()
    {
        backAction = null;
        TouchSteering.instance.enabled = false;
        VehicleManager.instance.currentVehicle.SoundOff();
        if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && !multiplayerGame)
            Everyplay.PauseRecording();
        Time.timeScale = 0;
        // -1 from the mode, or a bought protection, shows as "unlimited"; otherwise the remaining
        // count is shown.
        protectionsFromGameModeLabel.text = (GameManager.instance.crashProtectionsFromMode==-1 || GameManager.instance.crashProtectionBought) ? "unlimited" : "" + GameManager.instance.crashProtectionsFromMode;
        panelGame.SetActive(false);
        panelContinue.SetActive(true);
    }

    public void CancelContinue()
    {
        GameManager.instance.GameOver(false);
    }

    /// <summary>
    /// Checked in order: baby and kids modes continue for free, then a mode protection is spent,
    /// then a bought protection continues without a count, and otherwise the buy panel opens.
    /// Example: with a count of 1, one use leaves 0, and the next crash falls through to the bought
    /// check.
    /// </summary>
    public void UseContinue()
    {
        if (GameManager.instance.selectedMode == GameManager.GameModes.baby || GameManager.instance.selectedMode == GameManager.GameModes.kids)
        {
            ResumeFromContinue();
        }
        else if (GameManager.instance.crashProtectionsFromMode > 0)
        {
            GameManager.instance.crashProtectionsFromMode--;
            ResumeFromContinue();
        }
        else if (GameManager.instance.crashProtectionBought)
        {
            ResumeFromContinue();
        }
        else
        {
            ShowBuyProtections();
        }
    }

    void ShowBuyProtections()
    {
        panelContinue.SetActive(false);
        panelBuyContinue.SetActive(true);
        backAction = CloseBuyProtections;
    }

    public void CloseBuyProtections()
    {
        // Back on the continue panel, Escape does nothing again.
        backAction = null;
        panelBuyContinue.SetActive(false);
        panelContinue.SetActive(true);
    }

    public void ShowAdForContinue()
    {
        VideoAdsController.instance.adForContinue = true;
        VideoAdsController.instance.ShowVideoAd();
    }

    /// <summary>
    /// Undoes ShowContinue: respawns the vehicle, restores timeScale and steering, and shows the
    /// HUD.
    /// </summary>
    public void ResumeFromContinue()
    {
        VehicleManager.instance.currentVehicle.Stop();
        VehicleManager.instance.currentVehicle.RespawnAfterContinue();
        TouchSteering.instance.Reset();
        // timeScale must be 1 before the Invoke below, because Invoke counts scaled time and would
        // never fire at 0.
        Time.timeScale = 1;
        TouchSteering.instance.enabled = true;
        if (Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && !multiplayerGame)
            Everyplay.ResumeRecording();
        
        panelContinue.SetActive(false);
        panelBuyContinue.SetActive(false);
        panelGame.SetActive(true);
        VehicleManager.instance.currentVehicle.SoundOn();
        //Fix the camera on iphone
        //Force camera move
        TouchSteering.instance.guiCamera.gameObject.SetActive(false);
        // The GUI camera is off for 0.1 s, then FixCameraOnIphone turns it back on.
        Invoke("FixCameraOnIphone",0.1f);
        backAction = Pause;
    }

    void FixCameraOnIphone()
    {
        TouchSteering.instance.guiCamera.gameObject.SetActive(true);
    }

    public void OpenHelp()
    {
        backAction = CloseHelp;
        panelPause.SetActive(false);
        helpIdx = 0;
        panelsHelp[helpIdx].SetActive(true);
    }

    public void HelpNextPage()
    {
        panelsHelp[helpIdx].SetActive(false);
        // Pages wrap: with 3 pages, next from index 2 goes to 0 and previous from 0 goes to 2.
        helpIdx = (helpIdx == panelsHelp.Length - 1) ? 0 : helpIdx+1; 
        panelsHelp[helpIdx].SetActive(true);
    }

    public void HelpPreviousPage()
    {
        panelsHelp[helpIdx].SetActive(false);
        helpIdx = (helpIdx == 0) ? panelsHelp.Length - 1 : helpIdx - 1;
        panelsHelp[helpIdx].SetActive(true);
    }

    public void CloseHelp()
    {
        panelsHelp[helpIdx].SetActive(false);
        panelPause.SetActive(true);
        backAction = Resume;
    }

    public void SensitivityUp()
    {
        // Sensitivity stays in 0–10.
        if (GameManager.instance.settings.sensitivity < 10)
        {
            GameManager.instance.settings.sensitivity++;
            UpdateSensitivityGrid();
        }
    }


    public void SensitivityDown()
    {
        if (GameManager.instance.settings.sensitivity > 0)
        {
            GameManager.instance.settings.sensitivity--;
            UpdateSensitivityGrid();
        }
    }

    /// <summary>
    /// Lights sprite i when i &lt; sensitivity: 4 lights indices 0–3, and 0 lights none.
    /// </summary>
    void UpdateSensitivityGrid()
    {
        for (int i = 0; i < sensitivitySprites.Count; i++)
        {
            if (i <= GameManager.instance.settings.sensitivity-1)
            {
                sensitivitySprites[i].enabled = true;
            }
            else
            {
                sensitivitySprites[i].enabled = false;
            }
        }
    }
    public GameObject progressBar;
    public UISprite progressBarValue;
    public UILabel parkingSpeedLabel;
    public UILabel parkingEngineWarning;
    public UILabel parkingAcc;
    /// <summary>
    /// level is a 0–1 fill fraction, and the percentage is truncated: 0.756 shows "75%". Vehicle
    /// types other than cars and boats leave the speed label unchanged. The engine warning is
    /// visible while the engine is on.
    /// </summary>
    public void UpdateProgressBar(float level, float currentSpeed, bool engineOn)
    {
        progressBar.SetActive(true);
        progressBarValue.fillAmount = level;
        parkingAcc.text = (int)(level*100) + "%";

        switch (VehicleManager.instance.vehicleType)
        {
            case VehicleManager.VehicleTypes.cars:
                parkingSpeedLabel.text = "Speed: " + Mathf.Abs(currentSpeed).ToString("0.00") + " km/h ( max " + Mathf.Abs(VehicleManager.instance.currentVehicle.minParkingSpeed) + "km/h )";
                break;
            case VehicleManager.VehicleTypes.boats:
                parkingSpeedLabel.text = "Speed: " + Mathf.Abs(currentSpeed).ToString("0.00") + " kn/h ( max " + Mathf.Abs(VehicleManager.instance.currentVehicle.minParkingSpeed) + "kn/h )";
                break;
        }

        if (engineOn)
        {
            parkingEngineWarning.enabled = true;
        }
        else
        {
            parkingEngineWarning.enabled = false;
        }

    }

    public void DisableProgressBar()
    {
        progressBar.SetActive(false);
    }
	
	/// <summary>
	/// Writes the same rank into every world-rank label.
	/// </summary>
	public void UpdateRank(int rank)
	{
		foreach(UILabel label in worldRanks)
		{
			label.text = "" + rank;
		}
	}
	
	public void OpenLeaderboards()
	{
		GooglePlayController.instance.OpenLeaderBoards();
	}
	
	public void SelectMultiplayerGame()
	{
		if(NextpeerController.instance.nextpeerSupported){
			// The integer Random.Range excludes its upper bound, so the car index is 0 to cars −
			// 1.
			GameManager.instance.selectedCar = UnityEngine.Random.Range(0, GameManager.instance.cars);
			multiplayerGame = true;
			EnterLevels();
		}
	}
}
