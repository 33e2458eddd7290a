// The scenes the host builds in code, as a Unity project would hold them: 0 menu, 1..10 the levels, 11 loading.
using System;
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The menu's GUI root. Panel parents to it and targets it, so it must be set before any Panel
	/// call.
	/// </summary>
	static GameObject gui;

	public static void Register()
	{
		Engine.AddScene("menu", Menu);
		for (int i = 1; i <= 10; i++)
		{
			// A copy of the loop variable is taken so that each lambda captures its own number.
			// The for loop shares i, and every level would otherwise build with n = 11.
			int n = i;
			// The names run from "level01" to "level10".
			Engine.AddScene("level" + n.ToString("00"), () => Level(n));
		}
		Engine.AddScene("loading", () => Make("Loader", null).AddComponent<Loader>());
	}

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		// localPosition is set after parenting, so it is relative to the parent. A null parent
		// makes a scene root.
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Add<T>(Transform parent, string name) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static UILabel Label(Transform parent, string name, string text = "")
	{
		var l = Add<UILabel>(parent, name);
		l.text = text;
		return l;
	}

	// An NGUI button: on click it sends function to target.
	static GameObject Button(Transform parent, string name, string function, GameObject target)
	{
		var m = Add<UIButtonMessage>(parent, name);
		m.target = target;
		m.functionName = function;
		return m.gameObject;
	}

	// A panel under the GUI root with buttons to GUIController, given as "Name" or "Name=Function".
	static Transform Panel(string name, string buttons, bool active = false)
	{
		var p = Make(name, gui.transform);
		foreach (string b in buttons.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			Button(p.transform, b.Split('=')[0], b.Split('=').Last(), gui);
		// The buttons are built first and the panel is then deactivated. Only panels asked for
		// start active.
		p.SetActive(active);
		return p.transform;
	}

	static void Shop(Transform parent, string name, PluginsConfiguration.ShopItems item)
	{
		Add<ShopButtons>(parent, name).product = item;
	}

	static GameObject Box(Transform parent, string name, Vector3 at, Vector3 size, bool trigger = false)
	{
		var go = Make(name, parent, at.x, at.y, at.z);
		var b = go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		// Each box also gets a MeshRenderer besides its collider.
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static void Menu()
	{
		Make("MenuCamera", null, 0, 1, -10).AddComponent<Camera>().gameObject.AddComponent<MouseLook>();
		var gm = Make("GameManager", null);
		gm.AddComponent<AudioSource>();
		// Target times rise from 40 s for level 1 to 85 s for level 10 in 5 s steps. GameManager
		// scores by them.
		gm.AddComponent<GameManager>().targetTimes = new float[] { 40, 45, 50, 55, 60, 65, 70, 75, 80, 85 };

		// AdMobController's object is made before the GUI root (then moved under it) so that on a level load its
		// OnLevelWasLoaded (hiding the banner) comes before GUIController's, which shows it again in the menu.
		var admob = Make("AdMobController", null);
		// gui must be set here, before the first Panel call below.
		gui = Make("GUI", null);
		var g = gui.AddComponent<GUIController>();
		Transform p = Panel("ChooseRide", "Settings=EnterSettings Shop=EnterShop Leaderboards=OpenLeaderboards Multiplayer=SelectMultiplayerGame MoreGames=ShowMoreGames Replay=ShowReplay", true);
		g.panelChooseRide = p.gameObject;
		for (int i = 0; i < 3; i++)
		{
			var car = Add<SelectCarButton>(p, "Car" + (i + 1));
			car.carIndex = i;
			car.stars = Label(car.transform, "Stars");
		}
		Add<RateButton>(p, "Rate1").ButtonNumber = 0;
		// This rank label is kept so it can be reused in worldRanks next to the summary's rank.
		var rank = Label(p, "Rank", "-");

		p = Panel("ChooseMode", "Back=EnterChooseRide Shop=EnterShop");
		g.panelChooseMode = p.gameObject;
		string[] modes = { "ModeNormal", "ModeFun", "ModeKids", "ModeBaby" };
		for (int i = 0; i < 4; i++)
			Add<SelectModeButton>(p, modes[i]).mode = (GameManager.GameModes)i;

		p = Panel("Levels", "Back=BackFromLevels");
		g.panelLevels = p.gameObject;
		g.levelGrid = Make("Grid", p).transform;
		for (int i = 1; i <= 10; i++)
		{
			// All ten level buttons send SelectLevel to the GUI root. Each holds a Number label
			// and an Info group with a score label, a Lock sprite and three stars.
			Transform level = Button(g.levelGrid, "Level" + i.ToString("00"), "SelectLevel", gui).transform;
			Label(level, "Number", "" + i);
			Transform info = Make("Info", level).transform;
			Label(info, "Label - score", "0");
			Add<UISprite>(info, "Lock");
			Transform stars = Make("Stars", info).transform;
			for (int j = 1; j <= 3; j++)
				Add<UISprite>(stars, "Star" + j);
		}

		p = Panel("Settings", "Back=LeaveSettings SensitivityDown SensitivityUp");
		g.panelSettings = p.gameObject;
		string[] kinds = { "Wheel", "Buttons", "Tilt", "Music", "Sfx", "RightHand", "LeftHand" };
		// Wheel, Buttons and Tilt share group 0, Music and Sfx each have a group of their own, and
		// the two hand buttons share group 3.
		int[] group = { 0, 0, 0, 1, 2, 3, 3 };
		var sb = new SettingsButtons[7];
		for (int i = 0; i < 7; i++)
		{
			sb[i] = Add<SettingsButtons>(p, kinds[i]);
			sb[i].button = (SettingsButtons.SettingsButtonTypes)i;
			sb[i].buttonSprite = Add<UISprite>(sb[i].transform, "On");
		}
		for (int i = 0; i < 7; i++)
			sb[i].twinButtonsSprites = Enumerable.Range(0, 7).Where(k => k != i && group[k] == group[i]).Select(k => sb[k].buttonSprite).ToArray();
		g.sensitivityParent = Make("Sensitivity", p).transform;
		// S01..S10 are the ten sensitivity steps, each with an On sprite.
		for (int i = 1; i <= 10; i++)
			Add<UISprite>(Make("S" + i.ToString("00"), g.sensitivityParent).transform, "On");

		p = Panel("Shop", "Back=LeaveShop Restore=RestorePruchases");
		g.panelShop = p.gameObject;
		string[] products = { "BuyBaby", "BuyFun", "BuyKids", "RemoveAds", "BuyProtection", "BuyLevel", "BuyAll" };
		// Each product gets the ShopItems value with the same index.
		for (int i = 0; i < 7; i++)
			Shop(p, products[i], (PluginsConfiguration.ShopItems)i);

		p = Panel("UnlockLevel", "Back=CloseUnlockLevel");
		g.panelUnlockLevel = p.gameObject;
		Add<WatchVideo>(p, "WatchVideo");
		Shop(p, "BuyLevel", PluginsConfiguration.ShopItems.unlockLevel);

		p = Panel("AdNotAvailable", "OK=CloseVideoNotAvailable");
		g.panelAdNotAvailable = p.gameObject;
		Label(p, "Text", "No video available");

		p = Panel("Continue", "Continue=UseContinue GiveUp=CancelContinue");
		g.panelContinue = p.gameObject;
		g.protectionsFromGameModeLabel = Label(p, "Protections");

		p = Panel("BuyContinue", "Back=CloseBuyProtections WatchVideo=ShowAdForContinue");
		g.panelBuyContinue = p.gameObject;
		Shop(p, "BuyProtection", PluginsConfiguration.ShopItems.protection);

		g.panelPause = Panel("Pause", "Resume Retry Menu=LoadMainMenu Levels=EnterLevels Settings=EnterSettings Help=OpenHelp").gameObject;

		p = Panel("Summary", "Next=NextLevel Retry Menu=LoadMainMenu Levels=EnterLevels Share=SharingReplay Replay=ShowReplay Leaderboards=OpenLeaderboards");
		g.panelSummary = p.gameObject;
		g.summaryLevel = Label(p, "Mission");
		g.summaryScore = Label(p, "Score");
		g.summaryTime = Label(p, "Time");
		g.summaryBestTime = Label(p, "BestTime");
		g.summaryTargetTime = Label(p, "TargetTime");
		g.summaryStars = new[] { Add<UISprite>(p, "Star1"), Add<UISprite>(p, "Star2"), Add<UISprite>(p, "Star3") };
		// The menu's rank label and the summary's rank label are both kept in worldRanks.
		g.worldRanks = new[] { rank, Label(p, "Rank", "-") };
		Add<RateButton>(p, "Rate2").ButtonNumber = 1;

		p = Panel("SummaryFailed", "Retry Menu=LoadMainMenu Levels=EnterLevels Share=SharingReplay Replay=ShowReplay");
		g.panelSummaryFailed = p.gameObject;
		g.summaryFailedLevel = Label(p, "Mission");
		g.summaryFailedBestTime = Label(p, "BestTime");
		g.summaryFailedTargetTime = Label(p, "TargetTime");

		p = Panel("Game", "Pause");
		g.panelGame = p.gameObject;
		string[] cams = { "CamLeft", "CamRight", "CamTop", "CamFront", "CamAuto" };
		for (int i = 0; i < 5; i++)
			Add<CameraButtons>(p, cams[i]).button = (CameraButtons.CameraButtonTypes)i;
		Add<TurnButtons>(p, "SteerLeft").turnDirection = TurnButtons.TurnDirections.left;
		Add<TurnButtons>(p, "SteerRight").turnDirection = TurnButtons.TurnDirections.right;
		g.smallLevel = Label(p, "Level");
		// The big level text sits in a Label child of BigLevel, not on BigLevel itself.
		g.bigLevel = Label(Make("BigLevel", p).transform, "Label");
		var timer = Add<Timer>(p, "Timer");
		timer.timerMesh = Label(timer.transform, "Time");
		timer.star1 = Add<UISprite>(timer.transform, "Star1");
		timer.star2 = Add<UISprite>(timer.transform, "Star2");
		timer.star3 = Add<UISprite>(timer.transform, "Star3");
		g.progressBar = Make("ProgressBar", p);
		g.progressBarValue = Add<UISprite>(g.progressBar.transform, "Value");
		g.parkingAcc = Label(g.progressBar.transform, "Accuracy");
		g.parkingSpeedLabel = Label(g.progressBar.transform, "Speed");
		g.parkingEngineWarning = Label(g.progressBar.transform, "EngineWarning", "Engine on!");

		g.panelsHelp = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			p = Panel("Help" + (i + 1), "HelpNext=HelpNextPage HelpPrev=HelpPreviousPage HelpClose=CloseHelp");
			Label(p, "Text", "Help page " + (i + 1));
			g.panelsHelp[i] = p.gameObject;
		}
		g.panelMoreGames = Panel("MoreGames", "Close=CloseMoreGames").gameObject;
		// The GUITexture is added to the object Prefab returns. Show prints an active root with a
		// GUITexture as "splash".
		g.loadingSplash = Engine.Prefab(Make("LoadingSplash", null));
		g.loadingSplash.AddComponent<GUITexture>();

		p = g.transform;
		admob.transform.parent = p;
		admob.AddComponent<AdMobController>();
		Add<ShopController>(p, "ShopController");
		Add<VideoAdsController>(p, "VideoAdsController");
		Add<GooglePlayController>(p, "GooglePlayController");
		Add<NextpeerController>(p, "NextpeerController");
		Add<TapJoyController>(p, "TapJoyController");
		Add<InMobiController>(p, "InMobiController");
		Add<MobileCoreController>(p, "MobileCoreController");

		// The RateUs buttons target the RateUs object itself. There are two buttons named
		// "RateClose", and tap picks the first active one.
		var rate = Add<RateUs>(p, "RateUs");
		rate.Name = "Parking Game";
		rate.AndroidBundleID = "com.example.parking";
		var ru = rate.gameObject;
		p = Make("StarsBG", ru.transform).transform;
		string[] numbers = { "One", "Two", "Three", "Four", "Five" };
		for (int i = 0; i < 5; i++)
			Button(p, "RateStar" + (i + 1), "Star" + numbers[i] + "Pressed", ru);
		Button(p, "RateClose", "Close", ru);
		p = Make("MailBG", ru.transform).transform;
		// Find locates the TextBox just made, so its Label becomes the UIInput's label. This is
		// the field that "type TextBox ..." writes into.
		Add<UIInput>(p, "TextBox").label = Label(p.Find("TextBox"), "Label");
		Button(p, "Submit", "Submit", ru);
		Button(p, "RateClose", "Close", ru);
	}

	// A HUD element placed by HudElementController on the GUI camera's screen, 1 unit in front of it.
	static GameObject Hud(GameObject go, float x, float y)
	{
		var h = go.AddComponent<HudElementController>();
		h.IsScreenAligned = true;
		h.ScreenPositionOffset = new Vector3(x, y, 0);
		// The element sits 0.7 units in front of the camera.
		h.ZdistanceOffset = 0.7f;
		return go;
	}

	// Boats for odd levels, cars for even ones; the spawn faces +z, two checkpoints 15 m apart, then the parking spot.
	static void Level(int n)
	{
		// Odd levels use boats and even levels use cars, so level01 is a boat level.
		bool boats = n % 2 == 1;
		var cam = Make("Main Camera", null, 0, 8, -17);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var follow = cam.AddComponent<CamSmoothFollow>();
		follow.defaultShader = Shader.Find("Diffuse");
		follow.transparentShader = Shader.Find("Transparent/Diffuse");

		var spawn = Make("SpawnPoint", null, 0, boats ? 0.5f : 0.8f, 0);
		spawn.tag = "SpawnArea";
		if (boats)
		{
			// The water is a trigger box whose top is at y = 0. It is 400 by 400 and centred 100 m
			// ahead of the spawn.
			var water = Box(null, "Water", new Vector3(0, -5, 100), new Vector3(400, 10, 400), true);
			water.AddComponent<FloatableWater>();
			water.AddComponent<ScrollingUVs>();
			for (int i = 0; i < 4; i++)
				Make("Buoy" + (i + 1), null, i % 2 == 0 ? -6 : 6, 0, 10 + 10 * (i / 2)).AddComponent<Bobbing>().gameObject.AddComponent<MeshRenderer>();
		}
		else
		{
			// The ground's top surface is at y = 0.
			Box(null, "Ground", new Vector3(0, -0.5f, 100), new Vector3(400, 1, 400));
			var skid = Make("Skidmarks", null);
			skid.AddComponent<MeshFilter>();
			skid.AddComponent<MeshRenderer>();
			skid.AddComponent<Skidmarks>();
		}

		var vm = Make("VehicleManager", null).AddComponent<VehicleManager>();
		vm.vehicleType = boats ? VehicleManager.VehicleTypes.boats : VehicleManager.VehicleTypes.cars;
		vm.spawnPoint = spawn.transform;
		string[] names = boats ? new[] { "Skiff", "Airboat", "Speedboat" } : new[] { "Hatchback", "Pickup", "Van" };
		// Each level offers three vehicle prefabs of its type.
		vm.vehiclePrefabs = names.Select(name => Vehicle(name, boats)).ToArray();

		for (int i = 1; i <= 2; i++)
		{
			// The checkpoints are 14 m wide triggers at z = 15 and z = 30.
			var c = Box(null, "Checkpoint" + i, new Vector3(0, 1, 15 * i), new Vector3(14, 6, 2), true);
			c.tag = "checkpoint";
			c.AddComponent<UpDownBehaviour>().height = 0.5f;
		}
		// Obstacles: a rock beside the route, a wall behind the spawn (between the vehicle and the follow camera).
		foreach (var o in new[] { Box(null, "Rock", new Vector3(6, 1, 22), new Vector3(4, 4, 4)), Box(null, "Wall", new Vector3(0, 4, -10), new Vector3(12, 8, 1)) })
		{
			// Both obstacles use layer 8 and carry CollisionRespawn.
			o.layer = 8;
			o.AddComponent<CollisionRespawn>();
		}

		var spot = Make("ParkingSpot", null, 0, 0, 45);
		spot.tag = "ParkingArea";
		// Level 1 marks the spot with three ghost meshes and the other levels with particles.
		// parkingAreaType below follows the same rule.
		if (n == 1)
			foreach (string ghost in new[] { "Ghost1", "Ghost2", "Ghost3" })
				Add<MeshRenderer>(spot.transform, ghost);
		else
			Add<ParticleSystem>(spot.transform, "Particles");
		var parking = Make("Parking", null).AddComponent<ParkingArea>();
		parking.parkingAreaCenter = spot.transform;
		parking.parkingAreaType = n == 1 ? ParkingArea.ParkingAreaTypes.ghosts : ParkingArea.ParkingAreaTypes.particles;

		// The HUD: a camera far above the level; its "GUI" faces back at it, as GUIPositionController turns it.
		var guiCam = Make("GUICamera", null, 0, 1000, 0).AddComponent<Camera>();
		var hud = Make("GUI", guiCam.transform, 0, 0, 1);
		hud.transform.localRotation = Quaternion.Euler(0, 180, 0);
		hud.AddComponent<GUIPositionController>().guiCamera = guiCam;

		var ts = Make("TouchSteering", null).AddComponent<TouchSteering>();
		// Show projects HUD positions through this same GUI camera.
		ts.guiCamera = guiCam;
		// The lever: its gas collider spans screen heights 0.085..0.475, the stop pedal 0.016..0.076.
		var motor = Hud(new GameObject("Motor"), 0.1f, 0.28f);
		var power = Make("MotorPower", motor.transform);
		Add<MeshRenderer>(power.transform, "Bar");
		Add<MeshRenderer>(power.transform, "Glow");
		var lever = Make("MotorLever", motor.transform);
		foreach (var part in new[] { power, lever })
		{
			var s = part.AddComponent<MotorElementSetup>();
			s.rightSetup = new Vector3(0.03f, 0, 0);
			s.leftSetup = new Vector3(-0.03f, 0, 0);
		}
		// The gas box is 0.45 tall, centred on the motor. The brake box is 0.07 tall and centred
		// 0.27 below it.
		Box(motor.transform, "GasPedal", Vector3.zero, new Vector3(0.2f, 0.45f, 0.1f)).tag = "gasPedal";
		Box(motor.transform, "BrakePedal", new Vector3(0, -0.27f, 0), new Vector3(0.2f, 0.07f, 0.1f)).tag = "breakPedal";
		ts.motorPrefab = Engine.Prefab(motor);
		ts.steeringWheelPrefab = Engine.Prefab(Hud(new GameObject("SteeringWheel"), 0.2f, 0.25f));
		var buttons = new GameObject("SteeringButtons");
		Hud(Box(buttons.transform, "TurnLeft", Vector3.zero, new Vector3(0.25f, 0.25f, 0.1f)), 0.08f, 0.2f).tag = "turnLeft";
		Hud(Box(buttons.transform, "TurnRight", Vector3.zero, new Vector3(0.25f, 0.25f, 0.1f)), 0.25f, 0.2f).tag = "turnRight";
		ts.steeringButtonsPrefab = Engine.Prefab(buttons);
	}

	static GameObject Vehicle(string name, bool boat)
	{
		var v = new GameObject(name);
		// The Front marker below sits at half the collider length: z = 5 for a 10 m boat and z = 2
		// for a 4 m car.
		v.AddComponent<BoxCollider>().size = boat ? new Vector3(3, 2, 10) : new Vector3(2, 1.5f, 4);
		v.AddComponent<MeshRenderer>();
		BaseVehicle b;
		if (boat)
		{
			var bc = v.AddComponent<BoatControl>();
			bc.centerOfMass = Make("CenterOfMass", v.transform, 0, -0.5f, 0).transform;
			bc.propellerPosition = Make("PropellerPosition", v.transform, 0, -1, -5).transform;
			bc.engineSpume = Add<ParticleSystem>(v.transform, "Spume").transform;
			bc.engineSpume.localPosition = new Vector3(0, -0.5f, -5);
			Add<RotateRottotor>(v.transform, "Propeller").transform.localPosition = new Vector3(0, -0.8f, -5.2f);
			v.AddComponent<BoatCamera>();
			b = bc;
		}
		else
		{
			b = v.AddComponent<CarControl>();
			v.AddComponent<CarCameras>();
		}
		Make("Front", v.transform, 0, 1, boat ? 5 : 2);
		b.engineSound = Add<AudioSource>(v.transform, "EngineSound");
		b.crashSound = Add<AudioSource>(v.transform, "CrashSound");
		return Engine.Prefab(v);
	}
}
