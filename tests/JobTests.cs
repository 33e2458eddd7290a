// One test per job of JOBS.md, each played through the host's commands as a player would.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins with Play.Start, which puts every static field back to its first-start value
/// and points saved progress at a temp file, so no state carries over between tests. Parallel runs
/// are switched off for the assembly because every test drives the one engine.
/// </summary>
public class JobTests
{
	static GameManager GM => GameManager.instance;
	static GUIController Gui => GUIController.instance;
	/// <summary>
	/// Out holds everything printed since the last Play.Start, which swaps in a new writer. A
	/// Contains check therefore also sees output from earlier steps of the same test.
	/// </summary>
	static string Out => Play.output.ToString();
	/// <summary>
	/// Valid only once a level has spawned a vehicle.
	/// </summary>
	static Transform Vehicle => VehicleManager.instance.currentVehicle.transform;

	// Full gas then full brake until stopped over the spot: boats in level 1, cars in level 2.
	static readonly string[] boatWin = { "touch began 1152 331", "wait 9.5", "touch moved 1152 72", "wait 4", "touch ended 1152 72", "wait 1" };
	/// <summary>
	/// Same script as boatWin with 4.25 s of gas instead of 9.5 s. The gas time decides where the
	/// vehicle rolls to, then 4 s of full brake and 1 s with the lever released let it come to
	/// rest. y 331 and 72 are the full gas and full brake ends of the lever at x 1152, as "show"
	/// reports.
	/// </summary>
	static readonly string[] carWin = { "touch began 1152 331", "wait 4.25", "touch moved 1152 72", "wait 4", "touch ended 1152 72", "wait 1" };
	// Full brake from standstill reverses into the wall behind the spawn.
	static readonly string[] carCrash = { "touch began 1152 72", "wait 3.5", "touch ended 1152 72" };

	// A PlayerPrefs file with saved ints, given as "key=value".
	static string Saved(params string[] ints)
	{
		string path = Path.GetTempFileName();
		// Each pair becomes a tab-separated key, type and value line, so "stars0_0=2" is written
		// as "stars0_0\tint\t2". Replace turns every "=", so a value must not contain one.
		File.WriteAllLines(path, ints.Select(s => s.Replace("=", "\tint\t")));
		return path;
	}

	// Starts afresh (or on prefs), picks car C in normal mode and plays level N.
	static string Level(int n, int car = 1, string prefs = null)
	{
		// Play.Start returns the prefs path it used (a new temp file when null), and Level hands
		// it back so a test can restart on the same progress.
		prefs = Play.Start(prefs);
		// n.ToString("00") gives the two-digit names, so 2 becomes "Level02" and "level02". The
		// 2.1 s wait outlasts the loading scene, which the Levels test sees still current after
		// about 1.9 s and gone by about 2.1 s.
		Play.Do("tap Car" + car, "tap ModeNormal", "tap Level" + n.ToString("00"), "wait 2.1");
		// A locked level opens the unlock panel and stays in the menu, so this check stops a test
		// that forgot to unlock its level.
		Assert.Equal("level" + n.ToString("00"), Application.loadedLevelName);
		return prefs;
	}

	/// <summary>
	/// First throws when no root has that name, so a missing object fails the test at once.
	/// </summary>
	static GameObject Root(string name) => Engine.Roots.First(g => g.name == name);
	static GameObject Ui(string path) => Gui.transform.Find(path).gameObject;
	static string Text(string path) => Ui(path).GetComponent<UILabel>().text;
	static bool On(string path) => Ui(path).GetComponent<UISprite>().enabled;

	// The output of one "show".
	static string Show()
	{
		// Out spans the whole run, so its length before the command marks where this "show"
		// begins, and Substring keeps only that text.
		int at = Out.Length;
		Play.Do("show");
		return Out.Substring(at);
	}

	[Fact]
	public void Start_OpensChooseRideWithServicesStarted()
	{
		// Stars, muted music and sensitivity 3 must all be read back from the saved prefs at
		// start; stars0_0 shows up on Car1 as "2/30".
		Play.Start(Saved("stars0_0=2", "muteMusic=1", "sensitivity=3"));
		// The store reports an owned product; the start restores it.
		IAP.androidPurchasedItems = new List<GooglePurchase> { new GooglePurchase { productId = "protection" } };
		Play.Do("wait 0.02");
		Assert.True(Gui.panelChooseRide.activeSelf);
		Assert.False(Gui.panelChooseMode.activeSelf);
		Assert.Equal("2/30", Text("ChooseRide/Car1/Stars"));
		Assert.True(GM.settings.muteMusic);
		Assert.Equal(3, GM.settings.sensitivity);
		Assert.True(GM.crashProtectionBought);
		// Each service logs a line as it starts; the check only needs every line to appear
		// somewhere in the output.
		foreach (string s in new[] { "IAP: init", "Vungle: init", "AdColony: configured", "Google Play: signed in", "Nextpeer: init", "TapJoy: HandleTapjoyConnectSuccess", "InMobi: init", "MobileCore: init" })
			Assert.Contains(s, Out);
		Assert.True(AdMob.bannerShown);
		// A player already asked to sign in, and not signed in, is not asked again on a later launch.
		Play.Start(Saved("GPPrompt=1"));
		Assert.DoesNotContain("Google Play: signed in", Out);
	}

	[Fact]
	public void ChooseVehicle_ShowsStarsAndOpensChooseMode()
	{
		// Keys are indexed by car, then level: both keys here name car index 1, so Car2 shows 3 +
		// 2 = 5 while Car1 shows 0.
		Play.Start(Saved("stars1_0=3", "stars1_1=2"));
		Assert.Equal("0/30", Text("ChooseRide/Car1/Stars"));
		Assert.Equal("5/30", Text("ChooseRide/Car2/Stars"));
		Play.Do("tap Car2");
		// selectedCar is zero-based, so Car2 gives 1.
		Assert.Equal(1, GM.selectedCar);
		Assert.True(Gui.panelChooseMode.activeSelf);
		Assert.False(Gui.panelChooseRide.activeSelf);
	}

	[Fact]
	public void ChooseMode_UnlockedOpensLevelsLockedAsksToBuy()
	{
		Play.Start();
		Play.Do("tap Car1", "tap ModeKids");
		Assert.Equal("Would you like to unlock Mode Kids?", DialogManager.Instance.title);
		// The store answers that the purchase is not paid, so the mode stays locked and the levels
		// panel stays shut.
		Play.Do("answer yes", "wait 0.02");
		Assert.Contains("IAP: purchase mode_kids: not paid", Out);
		Assert.False(GM.IsModeUnlocked(GameManager.GameModes.kids));
		Assert.False(Gui.panelLevels.activeSelf);
		Play.Do("tap ModeNormal");
		Assert.True(Gui.panelLevels.activeSelf);
		Assert.Equal(GameManager.GameModes.normal, GM.selectedMode);
	}

	[Fact]
	public void Levels_ShowLocksScoresAndLoadThroughLoading()
	{
		// unlocked0_1 opens level02 for Car1, and level03 has no key so it stays locked. Level01
		// shows the saved score and 2 of its 3 stars.
		Play.Start(Saved("unlocked0_1=1", "score0_0=3260", "stars0_0=2"));
		Play.Do("tap Car1", "tap ModeNormal");
		Assert.Equal("3260", Text("Levels/Grid/Level01/Info/Label - score"));
		Assert.True(On("Levels/Grid/Level01/Info/Stars/Star2"));
		Assert.False(On("Levels/Grid/Level01/Info/Stars/Star3"));
		Assert.False(Ui("Levels/Grid/Level02/Info/Lock").activeSelf);
		Assert.True(Ui("Levels/Grid/Level03/Info/Lock").activeSelf);
		// A locked level opens the unlock panel instead of loading; Back returns to the grid.
		Play.Do("tap Level03");
		Assert.True(Gui.panelUnlockLevel.activeSelf);
		Play.Do("tap Back");
		// The tap without its frame, to see the splash before "loading" replaces the menu scene.
		GameObject level = Ui("Levels/Grid/Level02");
		// Setting selectedObject as a real tap would, then calling OnClick directly, runs the
		// click with no frame passing, so the splash can be seen before the scene changes.
		UICamera.selectedObject = level;
		level.SendMessage("OnClick");
		Assert.Contains(Engine.Roots, g => g.name == "LoadingSplash(Clone)");
		// "loading" is current after 0.02 s and still after 1.92 s, and level02 has replaced it
		// after 2.12 s.
		Play.Do("wait 0.02");
		Assert.Equal("loading", Application.loadedLevelName);
		Play.Do("wait 1.9");
		Assert.Equal("loading", Application.loadedLevelName);
		Play.Do("wait 0.2");
		Assert.Equal("level02", Application.loadedLevelName);
		// currentLevel is zero-based, so level02 gives 1.
		Assert.Equal(1, GM.currentLevel);
	}

	[Fact]
	public void LevelStart_SpawnsVehicleAndSetsUpTheLevel()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		var car = VehicleManager.instance.currentVehicle;
		Assert.Equal("Hatchback(Clone)", car.name);
		Assert.True(Vector3.Distance(Vehicle.position, VehicleManager.instance.spawnPoint.position) < 0.1f);
		Assert.NotNull(VehicleManager.instance.GetComponent<CarMain>());
		var follow = Camera.main.GetComponent<CamSmoothFollow>();
		Assert.Same(Vehicle, follow.target);
		Assert.Equal(car.GetComponent<CarCameras>().viewDistance, follow.distance);
		// Only the first checkpoint is active at start; the second checkpoint and the spot appear
		// in turn, as CheckpointsAndParking shows.
		Assert.False(Root("ParkingSpot").activeSelf);
		Assert.True(Root("Checkpoint1").activeSelf);
		Assert.False(Root("Checkpoint2").activeSelf);
		Assert.Equal("LEVEL 02", Text("Game/BigLevel/Label"));
		Assert.True(Ui("Game/BigLevel").activeSelf);
		// The timer restarts with the level, so it has run at most 0.2 s here.
		Assert.InRange(Timer.instance.guiTime, 0, 0.2f);
		string show = Show();
		// The control layout printed here is where every touch coordinate in these tests comes
		// from: the lever at x 1152 with full gas at y 331, idle at 202 and full brake at 72, a
		// stop button, and the wheel centred at 256,180. No "turnLeft" means steering buttons are
		// not part of the default layout.
		Assert.Contains("lever x 1152 (y 331 full gas, 202 idle, 72 full brake); stop 1152,33; wheel 256,180", show);
		Assert.DoesNotContain("turnLeft", show);
		Play.Do("wait 2.4");
		Assert.False(Ui("Game/BigLevel").activeSelf);
	}

	[Fact]
	public void DriveBoat_LeverPushesFloatingBoat()
	{
		Level(1);
		var boat = (BoatControl)VehicleManager.instance.currentVehicle;
		Transform prop = Vehicle.Find("Propeller");
		// Four seconds of full gas must move the boat over 3 units forward while it stays between
		// y −0.5 and 1.5, that is, still afloat.
		Play.Do("touch began 1152 331", "wait 4");
		Assert.True(TouchSteering.instance.gasValue > 0.9f);
		Assert.True(Vehicle.position.z > 3, "z " + Vehicle.position.z);
		Assert.InRange(Vehicle.position.y, -0.5f, 1.5f);
		Assert.True(boat.speed > 2, "speed " + boat.speed);
		Assert.True(boat.engineSound.pitch > 0.4f, "pitch " + boat.engineSound.pitch);
		Assert.True(boat.engineSpume.particleSystem.emissionRate > 90);
		// At full gas the propeller must turn more than 10° in one 0.02 s step.
		Quaternion q = prop.localRotation;
		Play.Do("wait 0.02");
		Assert.True(Quaternion.Angle(q, prop.localRotation) > 10, "spin " + Quaternion.Angle(q, prop.localRotation));
		float speed = boat.speed;
		Play.Do("touch moved 1152 72", "wait 3");
		Assert.True(TouchSteering.instance.breakValue > 0.8f);
		Assert.True(boat.speed < speed - 2, "speed " + boat.speed);
		// A boat that already has a rigidbody when it starts gets a new one.
		var copy = (GameObject)Object.Instantiate(boat.gameObject);
		Play.Do("wait 0.02");
		Assert.True(copy.rigidbody && copy.rigidbody.mass == boat.mass);
	}

	[Fact]
	public void DriveCar_PedalsMoveCarAndBrakingLeavesSkidMarks()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		var car = (CarControl)VehicleManager.instance.currentVehicle;
		// gearInput 1 is forward and −1 reverse, as the held-brake check below shows.
		Play.Do("touch began 1152 331", "wait 3");
		Assert.Equal(1, car.gearInput);
		Assert.True(car.motorInput > 0.9f);
		Assert.True(Vehicle.position.z > 8, "z " + Vehicle.position.z);
		float speed = car.speed;
		Play.Do("touch moved 1152 72", "wait 1.5");
		Assert.True(car.brakeInput > 0);
		Assert.True(car.speed < speed);
		// Braking at speed must have added triangles to the skid mesh.
		var skid = (Skidmarks)Object.FindObjectOfType(typeof(Skidmarks));
		Assert.NotEmpty(skid.GetComponent<MeshFilter>().mesh.triangles);
		// Held until stopped, the brake pedal then drives backwards.
		Play.Do("wait 3");
		Assert.Equal(-1, car.gearInput);
		// speed is signed, so below −1 means moving backwards.
		Assert.True(car.speed < -1, "speed " + car.speed);
	}

	[Fact]
	public void Steer_ByWheelButtonsAndTilt()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		var ts = TouchSteering.instance;
		// y 250 lies between idle (202) and full gas (331), so the car rolls on part gas while the
		// wheel is used.
		Play.Do("touch began 1152 250", "wait 2");
		// Drag the wheel clockwise with a second finger, from its top to its bottom.
		Play.Do("touch began 256 280 1");
		// Finger 1 follows the wheel rim, radius 100 around 256,180, in 10° steps from 80° (about
		// 273,278) through 0° (356,180) to −90° (256,80). That is clockwise, down the right-hand
		// side.
		for (int a = 80; a >= -90; a -= 10)
			Play.Do(string.Format("touch moved {0:0} {1:0} 1", 256 + 100 * Mathf.Cos(a * Mathf.Deg2Rad), 180 + 100 * Mathf.Sin(a * Mathf.Deg2Rad)));
		Assert.True(ts.steerValue > 0.05f, "steer " + ts.steerValue);
		Play.Do("wait 0.5");
		float heading = Vehicle.eulerAngles.y;
		// Steering clockwise must leave the heading between 1° and 90°.
		Assert.InRange(heading, 1, 90);
		Play.Do("touch ended 356 180 1", "wait 0.5");
		// Lifting the wheel finger must bring steering back to exactly 0.
		Assert.Equal(0, ts.steerValue);
		// Button steering is chosen from the pause menu's settings. Holding SteerLeft must give a
		// negative steer and turn the heading left by more than 1°.
		Play.Do("tap Pause", "tap Settings", "tap Buttons", "tap Back", "tap Resume", "press SteerLeft", "wait 0.5");
		Assert.True(ts.steerValue < -0.5f, "steer " + ts.steerValue);
		Play.Do("wait 0.5");
		Assert.True(Mathf.DeltaAngle(heading, Vehicle.eulerAngles.y) < -1, "heading " + Vehicle.eulerAngles.y);
		// With tilt steering, a tilt of 0.5 must give a steer above 0.5.
		Play.Do("release SteerLeft", "tap Pause", "tap Settings", "tap Tilt", "tap Back", "tap Resume", "tilt 0.5", "wait 0.5");
		Assert.True(ts.steerValue > 0.5f, "steer " + ts.steerValue);
	}

	[Fact]
	public void Camera_FollowsTurnsAndSeesThroughObstacles()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		Transform cam = Camera.main.transform;
		var wall = Root("Wall").GetComponent<Renderer>();
		Play.Do("wait 1");
		Vector3 back = Vehicle.position - cam.position;
		// The horizontal distance from camera to car is about 17 units, and back.z > 16 puts the
		// camera behind the car along z.
		Assert.InRange(new Vector3(back.x, 0, back.z).magnitude, 16.5f, 17.5f);
		Assert.True(back.z > 16);
		// The wall behind the spawn stands between the camera and the car.
		Assert.Equal("Transparent/Diffuse", wall.material.shader.name);
		Play.Do("tap CamTop", "wait 0.1");
		// Precision 1 compares after rounding to one decimal place, so the top view must sit 30
		// units above the car.
		Assert.Equal(Vehicle.position.y + 30, cam.position.y, 1);
		Play.Do("tap CamFront", "wait 0.1");
		Assert.Equal(Vehicle.Find("Front").position, cam.position);
		// Holding CamLeft for 1 s brings cameraRotation to about 90°.
		Play.Do("press CamLeft", "wait 1", "release CamLeft", "wait 1");
		Assert.InRange(TouchSteering.instance.cameraRotation, 85, 95);
		Assert.InRange(cam.eulerAngles.y, 30, 95);
		// CamAuto plus 3 s of gas brings the view back behind the car, at a yaw of 0°–10°.
		Play.Do("tap CamAuto", "touch began 1152 331", "wait 3");
		Assert.InRange(cam.eulerAngles.y, 0, 10);
		Assert.Equal("Diffuse", wall.material.shader.name);
	}

	[Fact]
	public void CheckpointsAndParking_CountShowProgressAndWin()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		var pa = ParkingArea.instance;
		// On part gas the first checkpoint is passed within 6 s and the second within 8 s, and
		// only then does the spot appear.
		Play.Do("touch began 1152 250", "wait 6");
		Assert.Equal(1, pa.checkpointIdx);
		Assert.True(Root("Checkpoint2").activeSelf);
		Assert.False(Root("ParkingSpot").activeSelf);
		Play.Do("wait 2");
		Assert.Equal(2, pa.checkpointIdx);
		Assert.True(Root("ParkingSpot").activeSelf);
		// Rolling over the spot with gas: the bar warns and there is no win.
		Play.Do("wait 2");
		Assert.True(Gui.progressBar.activeSelf);
		Assert.Equal(pa.totalAcc + "%", Gui.parkingAcc.text);
		Assert.Contains(" km/h", Gui.parkingSpeedLabel.text);
		Assert.True(Gui.parkingEngineWarning.enabled);
		Assert.False(GM.gameEnded);
		// Retry restarts the level; carWin then stops over the spot with the pedals released,
		// which wins at over 75 %.
		Play.Do("touch ended 1152 250", "tap Pause", "tap Retry", "wait 2.1");
		Play.Do(carWin);
		Assert.True(GM.win);
		Assert.True(pa.totalAcc > 75);
	}

	[Fact]
	public void TimerAndStars_CountTimeAndDropStars()
	{
		Level(1);
		var t = Timer.instance;
		Play.Do("wait 3");
		Assert.Equal("00:03 SEC", t.timerMesh.text);
		// Stars drop at 40, 85 and 130 s, each 45 s after the last. Each pass waits until 0.1 s
		// before a mark, then 0.2 s past it; for 85 the score goes from 3 − (int)(85/45) = 2 to 1.
		// Waits are measured from guiTime so rounding does not build up, and InvariantCulture
		// keeps a dot as the decimal sign.
		foreach (float at in new float[] { 40, 85, 130 })
		{
			Play.Do("wait " + (at - 0.1f - t.guiTime).ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.Equal(3 - (int)(at / 45), t.score);
			Play.Do("wait 0.2");
			Assert.Equal(2 - (int)(at / 45), t.score);
		}
		// 130.1 s is shown as "02:10", and with a score of 0 no star stays on.
		Assert.Equal("02:10 SEC", t.timerMesh.text);
		Assert.False(t.star1.enabled || t.star2.enabled || t.star3.enabled);
	}

	[Fact]
	public void Win_RecordsSavesAndShowsSummary()
	{
		string prefs = Level(1);
		// The boat script finishes in 13 s, under the 40 s target, so all three stars show along
		// with 3260 points.
		Play.Do(boatWin);
		Assert.True(Gui.panelSummary.activeSelf);
		Assert.Equal("MISSION 1", Text("Summary/Mission"));
		Assert.Equal("3260", Text("Summary/Score"));
		Assert.Equal("00:13", Text("Summary/Time"));
		Assert.Equal("00:13", Text("Summary/BestTime"));
		Assert.Equal("00:40", Text("Summary/TargetTime"));
		Assert.All(Gui.summaryStars, s => Assert.True(s.enabled));
		Assert.Equal(3260, PlayGameServices.best["normal"]);
		Assert.False(RateUs.instance.gameObject.activeSelf);
		// The third game over asks for a rating.
		Play.Do("tap Retry", "wait 2.1", "touch began 1152 72", "wait 5", "tap GiveUp", "tap Retry", "wait 2.1", "touch began 1152 72", "wait 5");
		Assert.False(RateUs.instance.gameObject.activeSelf);
		Play.Do("tap GiveUp");
		Assert.True(RateUs.instance.gameObject.activeSelf);
		// Restarting on the same prefs must read back the stars, score and time that the win
		// saved, and level02's unlock.
		Play.Start(prefs);
		Assert.Equal("3/30", Text("ChooseRide/Car1/Stars"));
		Assert.Equal(3260, GM.levelScores[0][0]);
		Assert.InRange(GM.levelTimes[0][0], 13, 14);
		Assert.Equal(1, GM.levelsUnlocked[0][1]);
	}

	[Fact]
	public void Crash_OffersContinueRespawnsOrGivesUp()
	{
		Play.Start(Saved("unlocked0_1=1"));
		Play.Do("tap Car1");
		// Fun mode (3 protections) bought, completed through the button's own handler.
		Ui("ChooseMode/ModeFun").SendMessage("OnModePurchaseSucceded", true);
		Play.Do("tap ModeFun", "tap Level02", "wait 2.1");
		Play.Do(carCrash);
		// A crash plays the crash sound and stops time (timeScale 0) behind the Continue panel,
		// which shows fun mode's 3 protections.
		Assert.True(VehicleManager.instance.currentVehicle.crashSound.isPlaying);
		Assert.True(Gui.panelContinue.activeSelf);
		Assert.Equal("3", Text("Continue/Protections"));
		Assert.Equal(0, Time.timeScale);
		// Continue spends one protection (3 → 2), restarts time and puts the car back within 0.5
		// of the spawn.
		Play.Do("tap Continue", "wait 0.5");
		Assert.Equal(2, GM.crashProtectionsFromMode);
		Assert.True(Gui.panelGame.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Vector3.Distance(Vehicle.position, VehicleManager.instance.spawnPoint.position) < 0.5f, "at " + Vehicle.position);
		Play.Do(carCrash);
		// Even with protections left, GiveUp ends the run on the failed summary for level 2.
		Play.Do("tap GiveUp");
		Assert.True(Gui.panelSummaryFailed.activeSelf);
		Assert.Equal("MISSION 2", Text("SummaryFailed/Mission"));
	}

	[Fact]
	public void Menus_PauseHelpBackRetryNextAndMainMenu()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		Play.Do("tap Pause");
		Assert.True(Gui.panelPause.activeSelf);
		Assert.Equal(0, Time.timeScale);
		Play.Do("tap Help", "tap HelpNext");
		Assert.True(Gui.panelsHelp[1].activeSelf);
		Play.Do("tap HelpPrev");
		Assert.True(Gui.panelsHelp[0].activeSelf);
		Play.Do("tap HelpClose", "tap Resume");
		Assert.True(Gui.panelGame.activeSelf);
		Assert.Equal(1, Time.timeScale);
		// The back key opens the pause menu in play, and pressing it again while paused resumes.
		Play.Do("escape");
		Assert.True(Gui.panelPause.activeSelf);
		Play.Do("escape", "wait 1", "tap Pause", "tap Retry", "wait 2.1");
		Assert.InRange(Timer.instance.guiTime, 0, 0.2f);
		Play.Do(carWin);
		// Next after a win loads the following level.
		Play.Do("tap Next", "wait 2.1");
		Assert.Equal("level03", Application.loadedLevelName);
		Play.Do("tap Pause", "tap Menu", "wait 2.1");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Gui.panelChooseRide.activeSelf);
		// The back key steps back through the menus: from levels to mode choice, then from mode
		// choice to ride choice.
		Play.Do("tap Car1", "tap ModeNormal", "escape");
		Assert.True(Gui.panelChooseMode.activeSelf);
		Play.Do("escape");
		Assert.True(Gui.panelChooseRide.activeSelf);
	}

	[Fact]
	public void Settings_SteeringSoundHandAndSensitivity()
	{
		string prefs = Play.Start();
		// Sensitivity starts at 5: one Up gives 6, and two Downs then give 4. Choosing Buttons
		// turns off wheel and tilt, and LeftHand clears rightHanded.
		Play.Do("tap Settings", "tap Buttons", "tap Music", "tap Sfx", "tap LeftHand", "tap SensitivityUp");
		var s = GM.settings;
		Assert.True(s.buttonSteering && !s.wheelSteering && !s.tiltSteering);
		Assert.True(On("Settings/Buttons/On"));
		Assert.False(On("Settings/Wheel/On"));
		Assert.True(s.muteMusic);
		Assert.False(GM.audio.isPlaying);
		Assert.True(s.muteFX);
		Assert.False(s.rightHanded);
		Assert.Equal(6, s.sensitivity);
		Play.Do("tap SensitivityDown", "tap SensitivityDown");
		Assert.Equal(4, s.sensitivity);
		Assert.True(On("Settings/Sensitivity/S04/On"));
		Assert.False(On("Settings/Sensitivity/S05/On"));
		Play.Do("tap Back");
		Assert.True(Gui.panelChooseRide.activeSelf);
		// Quitting and then starting on the same prefs checks that every setting was saved.
		Play.Do("quit");
		Level(1, 1, prefs);
		s = GM.settings;
		Assert.True(s.buttonSteering && s.muteMusic && s.muteFX && !s.rightHanded);
		Assert.Equal(4, s.sensitivity);
		// The left-handed layout moves the lever to x 128, and RightHand puts it back at 1152.
		Assert.Contains("lever x 128 ", Show());
		Play.Do("tap Pause", "tap Settings", "tap RightHand");
		Assert.Contains("lever x 1152 ", Show());
	}

	[Fact]
	public void Shop_AsksGoesToStoreRestoresAndAppliesPurchase()
	{
		Play.Start();
		Play.Do("tap Shop");
		Assert.True(Gui.panelShop.activeSelf);
		Play.Do("tap RemoveAds");
		Assert.Equal("Would you like to Remove Ads?", DialogManager.Instance.title);
		// An unpaid answer changes nothing: ads stay on.
		Play.Do("answer yes", "wait 0.02");
		Assert.Contains("IAP: purchase removeads: not paid", Out);
		Assert.False(GM.removeAds);
		Assert.True(AdMob.bannerShown);
		Play.Do("tap Restore");
		Assert.Contains("IAP: restore", Out);
		// A paid answer, given through the button's own completion handler.
		Ui("Shop/RemoveAds").SendMessage("OnPurchaseCompleted", true);
		Assert.True(GM.removeAds);
		Assert.False(AdMob.bannerShown);
		// Fun mode bought the same way lets ModeFun open the levels straight away instead of
		// asking to buy.
		Play.Do("tap BuyFun", "answer yes", "wait 0.02");
		Ui("Shop/BuyFun").SendMessage("OnPurchaseCompleted", true);
		Play.Do("tap Back");
		Assert.True(Gui.panelChooseRide.activeSelf);
		Play.Do("tap Car1", "tap ModeFun");
		Assert.True(Gui.panelLevels.activeSelf);
		Assert.Equal(GameManager.GameModes.fun, GM.selectedMode);
	}

	[Fact]
	public void VideoAds_UnlockLevelAndContinueOrNotAvailable()
	{
		Play.Start();
		Play.Do("tap Car1", "tap ModeNormal", "tap Level02");
		Assert.True(Gui.panelUnlockLevel.activeSelf);
		// With no video ready a notice panel appears, and OK returns to the unlock panel.
		Play.Do("tap WatchVideo");
		Assert.True(Gui.panelAdNotAvailable.activeSelf);
		Play.Do("tap OK");
		Assert.True(Gui.panelUnlockLevel.activeSelf);
		// "video on" makes a video ready. Watching it unlocks level02 for Car1 ([0][1]) and
		// returns to the grid with that lock gone.
		Play.Do("video on", "tap WatchVideo", "wait 0.02");
		Assert.Contains("Vungle: video shown", Out);
		Assert.Equal(1, GM.levelsUnlocked[0][1]);
		Assert.True(Gui.panelLevels.activeSelf);
		Assert.False(Ui("Levels/Grid/Level02/Info/Lock").activeSelf);
		Play.Do("tap Level02", "wait 2.1");
		Play.Do(carCrash);
		// In normal mode, with no protections, Continue offers a video, and watching it puts the
		// car back near the spawn and resumes play.
		Play.Do("tap Continue", "tap WatchVideo", "wait 0.5");
		Assert.True(Gui.panelGame.activeSelf);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Vector3.Distance(Vehicle.position, VehicleManager.instance.spawnPoint.position) < 0.5f, "at " + Vehicle.position);
	}

	[Fact]
	public void Ads_BannerInMenusInterstitialEveryThirdReturnNoneOnceRemoved()
	{
		Play.Start();
		Assert.True(AdMob.bannerShown);
		// Two returns from mode choice to ride choice show no interstitial, but the third one
		// does.
		Play.Do("tap Car1", "tap Back", "tap Car1", "tap Back", "wait 0.02");
		Assert.DoesNotContain("interstitial", Out);
		Play.Do("tap Car1", "tap Back", "wait 0.02");
		Assert.Contains("AdMob: interstitial shown", Out);
		Play.Do("tap Car1", "tap ModeNormal", "tap Level01", "wait 2.1");
		Assert.False(AdMob.bannerShown);
		Play.Do("tap Pause", "tap Menu", "wait 2.1");
		Assert.True(AdMob.bannerShown);
		Play.Do("tap Shop");
		Ui("Shop/RemoveAds").SendMessage("OnPurchaseCompleted", true);
		Play.Do("tap Back");
		// Only output after the removal counts: three more returns show no interstitial, and the
		// banner stays hidden.
		int at = Out.Length;
		for (int i = 0; i < 3; i++)
			Play.Do("tap Car1", "tap Back", "wait 0.02");
		Assert.DoesNotContain("interstitial", Out.Substring(at));
		Assert.False(AdMob.bannerShown);
	}

	[Fact]
	public void RateUs_StarsLeadToStoreOrMailAndStayHidden()
	{
		string prefs = Play.Start();
		Play.Do("tap Rate1");
		Assert.True(RateUs.instance.gameObject.activeSelf);
		// Two stars open the mail form. Submit sends the text URL-encoded in a GET, with spaces as
		// '+', then closes the panel and hides the rate button.
		Play.Do("tap RateStar2");
		Assert.True(RateUs.instance.transform.Find("MailBG").gameObject.activeSelf);
		Play.Do("type TextBox Nice game", "tap Submit");
		Assert.Contains("WWW: GET http://reviews.example/php/send-mail-review.php?Email=reviews@mail.example&Name=Parking+Game&Subject=2+Stars&Message=Nice+game", Out);
		Assert.False(RateUs.instance.gameObject.activeSelf);
		Assert.False(Ui("ChooseRide/Rate1").activeSelf);
		// The rated state is saved: on the same prefs the button stays hidden, while fresh prefs
		// bring it back.
		Play.Start(prefs);
		Assert.False(Ui("ChooseRide/Rate1").activeSelf);
		Play.Start();
		// Five stars ask through a dialog and open the store page on yes.
		Play.Do("tap Rate1", "tap RateStar5");
		Assert.Equal("Rate us", DialogManager.Instance.title);
		Play.Do("answer yes");
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.parking&reviewId=0", Out);
		Assert.False(RateUs.instance.gameObject.activeSelf);
		Assert.False(Ui("ChooseRide/Rate1").activeSelf);
	}

	[Fact]
	public void Leaderboards_OpenAndShowLoadedRank()
	{
		Level(2, 1, Saved("unlocked0_1=1"));
		// The rank shows "-" until a score is posted; the win makes it 1 on both the summary and
		// the ride panel.
		Assert.Equal("-", Text("Summary/Rank"));
		Play.Do(carWin);
		Assert.Equal("1", Text("Summary/Rank"));
		Assert.Equal("1", Text("ChooseRide/Rank"));
		Play.Do("tap Leaderboards");
		Assert.Contains("Google Play: leaderboards shown", Out);
	}

	[Fact]
	public void Tournament_RandomRideLevelStartsReportsScoreAndEnds()
	{
		Play.Start();
		var cars = new HashSet<int>();
		// Each Multiplayer tap picks the ride afresh, and across five picks at least two different
		// cars must come up.
		for (int i = 0; i < 5; i++)
		{
			Play.Do("tap Multiplayer");
			cars.Add(GM.selectedCar);
			Play.Do("tap Back");
		}
		Assert.True(cars.Count > 1);
		Play.Do("tap Multiplayer");
		Assert.True(Gui.multiplayerGame);
		Assert.True(Gui.panelLevels.activeSelf);
		Play.Do("tap Level01", "wait 2.1");
		Assert.Contains("Nextpeer: tournament starts", Out);
		Assert.Equal("level01", Application.loadedLevelName);
		Play.Do(boatWin);
		// The score is stored under whichever car was picked and is the one reported when the
		// tournament ends.
		int score = GM.levelScores[GM.selectedCar][0];
		Assert.True(score > 3000);
		Assert.Contains("Nextpeer: tournament over, score " + score, Out);
		// 2.5 s after the end the game returns to the menu with multiplayer switched off.
		Play.Do("wait 2.5");
		Assert.Equal("menu", Application.loadedLevelName);
		Assert.True(Gui.panelChooseRide.activeSelf);
		Assert.False(Gui.multiplayerGame);
	}

	[Fact]
	public void ReplaysAndMoreGames_ShareReplayAndMoreGamesPage()
	{
		Play.Start();
		// Replay shows nothing before any game; after a given-up game, Share then Replay starts
		// sharing, still without showing.
		Play.Do("tap MoreGames", "tap Replay");
		Assert.Contains("OpenURL: http://moregames.example/more-apps/index.php?id=android&account=studio", Out);
		Assert.DoesNotContain("Everyplay: shown", Out);
		Play.Do("tap Car1", "tap ModeNormal", "tap Level01", "wait 2.1", "touch began 1152 72", "wait 5", "tap GiveUp", "tap Share", "tap Replay");
		Assert.Contains("Everyplay: sharing", Out);
		Assert.DoesNotContain("Everyplay: shown", Out);
	}

	[Fact]
	public void SceneHelpers_PlaceHudAnimateLookAndLoad()
	{
		Play.Start();
		Transform look = Root("MenuCamera").transform;
		// This mouse input turns the menu camera to a yaw of 30° and a pitch of 345°, that is
		// −15°.
		Play.Do("mouse 2 1");
		Assert.Equal(30, look.localEulerAngles.y, 1);
		Assert.Equal(345, look.localEulerAngles.x, 1);
		var go = new GameObject("Loading");
		// The object stays inactive until splash is set, so LoadingScreen's start code already
		// sees it. The splash must then fill the 1280×720 screen, and build index 1 must load one
		// frame later.
		go.SetActive(false);
		var splash = go.AddComponent<GUITexture>();
		go.AddComponent<LoadingScreen>().splash = splash;
		go.SetActive(true);
		Assert.Equal(new Rect(0, 0, 1280, 720), splash.pixelInset);
		Play.Do("wait 0.02");
		Assert.Equal(1, Application.loadedLevel);
		Transform gui = Root("GUICamera").transform;
		// The HUD sits one unit in front of the GUI camera.
		Assert.Equal(gui.position + gui.forward, gui.Find("GUI").position);
		Transform lever = gui.Find("GUI/Motor(Clone)/MotorLever");
		// To three decimals, the lever sits 0.03 to the right for right hand, and LeftHand mirrors
		// it to −0.03.
		Assert.Equal(0.03f, lever.localPosition.x, 3);
		Transform buoy = Root("Buoy1").transform, check = Root("Checkpoint1").transform, prop = Vehicle.Find("Propeller");
		Quaternion q = prop.localRotation;
		float by = buoy.position.y, cy = check.position.y;
		// Over 1 s the buoys bob around 0, the checkpoints around 1, the water texture scrolls
		// past 0.9 and the propeller turns even at idle.
		Play.Do("wait 1");
		Assert.NotEqual(by, buoy.position.y);
		Assert.InRange(buoy.position.y, -0.1f, 0.1f);
		Assert.NotEqual(cy, check.position.y);
		Assert.InRange(check.position.y, 0.5f, 1.5f);
		Assert.True(Root("Water").GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x > 0.9f);
		Assert.NotEqual(q, prop.localRotation);
		Play.Do("tap Pause", "tap Settings", "tap LeftHand");
		Assert.Equal(-0.03f, lever.localPosition.x, 3);
		Assert.Contains("lever x 128 ", Show());
	}
}
