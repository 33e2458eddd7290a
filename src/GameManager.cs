/*
 * Holds one game state that lives on across scene loads: progress per car and level, settings, and
 * the state of the current run. Awake keeps a single instance and loads the progress arrays and
 * settings from PlayerPrefs. Each level load resets the run flags and the mode's crash
 * protections. GameOver stores the result of a won run, saves it, posts the score and then hands
 * the result to GUIController. Settings are written only when the application quits.
 */
using UnityEngine;

/// <summary>
/// Progress, settings and the state of the current run, kept across scenes. Progress is saved
/// when it changes, settings when the game quits. Modes are unlocked by the store at each start.
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
	/// <summary>
	/// Mode values index protectionsByMode and modesUnlocked, so their order matters.
	/// </summary>
	public enum GameModes
	{
		normal, fun, kids, baby
	}

	[System.Serializable]
	public class Settings
	{
		public bool muteFX;
		public bool muteMusic;
		public bool wheelSteering = true;
		public bool buttonSteering;
		public bool tiltSteering;
		public bool rightHanded = true;
		public int sensitivity = 5;
	}

	public Settings settings = new Settings();
	public int levels = 10;
	public int cars = 3;
	/// <summary>
	/// These are zeros unless set from outside, as the menu scene does.
	/// </summary>
	public float[] targetTimes = new float[10];

	[HideInInspector]
	public int selectedCar;
	[HideInInspector]
	public GameModes selectedMode;
	[HideInInspector]
	public int currentLevel;
	[HideInInspector]
	public int[][] levelsUnlocked;
	// The score of the last winning run; stars and times are the best.
	[HideInInspector]
	public int[][] levelScores;
	[HideInInspector]
	public int[][] levelStars;
	[HideInInspector]
	public float[][] levelTimes;

	[HideInInspector]
	public bool inGame, gameEnded, win, everythingSet, removeAds;
	[HideInInspector]
	public int crashProtectionsFromMode;
	[HideInInspector]
	public bool crashProtectionBought;

	// Crash protections a run starts with, by mode; -1 is unlimited.
	int[] protectionsByMode = { 0, 3, -1, -1 };
	/// <summary>
	/// Mode unlocks are not saved here. IsModeUnlocked treats normal as always unlocked.
	/// </summary>
	bool[] modesUnlocked = new bool[4];

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			// A second GameManager, such as one built when the menu scene loads again, is
			// destroyed at once. The return keeps it from overwriting the loaded progress.
			DestroyImmediate(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		// The arrays are sized from cars and levels here. Changing those fields later does not
		// resize them.
		levelsUnlocked = new int[cars][];
		levelScores = new int[cars][];
		levelStars = new int[cars][];
		levelTimes = new float[cars][];
		for (int car = 0; car < cars; car++)
		{
			levelsUnlocked[car] = new int[levels];
			levelScores[car] = new int[levels];
			levelStars[car] = new int[levels];
			levelTimes[car] = new float[levels];
			for (int level = 0; level < levels; level++)
			{
				// Car 1, level 4 gives the key "1_4", read as "unlocked1_4", "score1_4" and so on.
				string key = car + "_" + level;
				// The first level of every car is unlocked by default.
				levelsUnlocked[car][level] = PlayerPrefs.GetInt("unlocked" + key, level == 0 ? 1 : 0);
				levelScores[car][level] = PlayerPrefs.GetInt("score" + key, 0);
				levelStars[car][level] = PlayerPrefs.GetInt("stars" + key, 0);
				levelTimes[car][level] = PlayerPrefs.GetFloat("time" + key, 0);
			}
		}

		settings.muteFX = LoadSetting("muteFX", settings.muteFX);
		settings.muteMusic = LoadSetting("muteMusic", settings.muteMusic);
		settings.wheelSteering = LoadSetting("wheelSteering", settings.wheelSteering);
		settings.buttonSteering = LoadSetting("buttonSteering", settings.buttonSteering);
		settings.tiltSteering = LoadSetting("tiltSteering", settings.tiltSteering);
		settings.rightHanded = LoadSetting("rightHanded", settings.rightHanded);
		settings.sensitivity = PlayerPrefs.GetInt("sensitivity", settings.sensitivity);

		everythingSet = true;
		// MusicToggle needs the AudioSource on this object, which the menu scene adds.
		MusicToggle();
	}

	void OnLevelWasLoaded(int level)
	{
		Time.timeScale = 1;
		// Only level scenes count as in game.
		inGame = Application.loadedLevelName != "menu" && Application.loadedLevelName != "loading";
		gameEnded = false;
		win = false;
		crashProtectionsFromMode = protectionsByMode[(int)selectedMode];
	}

	void OnApplicationQuit()
	{
		SaveSetting("muteFX", settings.muteFX);
		SaveSetting("muteMusic", settings.muteMusic);
		SaveSetting("wheelSteering", settings.wheelSteering);
		SaveSetting("buttonSteering", settings.buttonSteering);
		SaveSetting("tiltSteering", settings.tiltSteering);
		SaveSetting("rightHanded", settings.rightHanded);
		PlayerPrefs.SetInt("sensitivity", settings.sensitivity);
		PlayerPrefs.Save();
	}

	bool LoadSetting(string key, bool value)
	{
		// Only a stored 1 reads as true. The current value is the default when the key is missing.
		return PlayerPrefs.GetInt(key, value ? 1 : 0) == 1;
	}

	void SaveSetting(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	void SaveProgress()
	{
		for (int car = 0; car < cars; car++)
		{
			for (int level = 0; level < levels; level++)
			{
				string key = car + "_" + level;
				PlayerPrefs.SetInt("unlocked" + key, levelsUnlocked[car][level]);
				PlayerPrefs.SetInt("score" + key, levelScores[car][level]);
				PlayerPrefs.SetInt("stars" + key, levelStars[car][level]);
				PlayerPrefs.SetFloat("time" + key, levelTimes[car][level]);
			}
		}
		PlayerPrefs.Save();
	}

	public void Pause()
	{
		Time.timeScale = 0;
		VehicleManager.instance.currentVehicle.SoundOff();
	}

	public void Resume()
	{
		Time.timeScale = 1;
		VehicleManager.instance.currentVehicle.SoundOn();
	}

	public void GameOver(bool win)
	{
		gameEnded = true;
		this.win = win;
		// Steering is reset and disabled for both a win and a loss.
		TouchSteering.instance.Reset();
		TouchSteering.instance.enabled = false;
		VehicleManager.instance.currentVehicle.SoundOff();

		if (win)
		{
			Timer timer = Timer.instance;
			int car = selectedCar;
			int level = currentLevel;
			levelStars[car][level] = Mathf.Max(levelStars[car][level], timer.score);
			// A stored time of 0 means no record yet, so the first winning time is always kept.
			if (levelTimes[car][level] == 0 || timer.guiTime < levelTimes[car][level])
			{
				levelTimes[car][level] = timer.guiTime;
			}
			// 1000 for each star, plus 10 for each whole second left of the target time.
			int score = timer.score * 1000 + Mathf.Max(0, (int)(targetTimes[level] - timer.guiTime)) * 10;
			// For example, 2 stars with a 40 s target and a time of 32.5 s gives 2000 + 7 × 10 =
			// 2070. The score is replaced even when it is lower than before.
			levelScores[car][level] = score;
			// The last level has no next level to unlock.
			if (level + 1 < levels)
			{
				levelsUnlocked[car][level + 1] = 1;
			}
			SaveProgress();
			GooglePlayController.instance.PostScore(score);
		}

		GUIController.instance.GameOver(win);
	}

	public void UnlockMode(GameModes mode)
	{
		modesUnlocked[(int)mode] = true;
	}

	public bool IsModeUnlocked(GameModes mode)
	{
		return mode == GameModes.normal || modesUnlocked[(int)mode];
	}

	public void UnlockLevel(int level)
	{
		// Only the selected car's level is unlocked.
		levelsUnlocked[selectedCar][level] = 1;
		SaveProgress();
	}

	public void UnlockAllLevels()
	{
		foreach (int[] car in levelsUnlocked)
		{
			for (int level = 0; level < levels; level++)
			{
				car[level] = 1;
			}
		}
		SaveProgress();
	}

	public void MusicToggle()
	{
		if (settings.muteMusic)
		{
			// When muted, the music is stopped. Otherwise it starts only if not already playing,
			// so an unmuted toggle never restarts the track.
			audio.Stop();
		}
		else if (!audio.isPlaying)
		{
			audio.loop = true;
			audio.Play();
		}
	}

	public void MusicOff()
	{
		audio.Stop();
	}

	/// <summary>
	/// Unlike MusicOff, this respects the mute setting.
	/// </summary>
	public void MusicOn()
	{
		MusicToggle();
	}
}
