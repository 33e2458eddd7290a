// Rules the jobs rest on, each reached through the host's scenes, then inputs or state set where play can't pin them.
using System.Linq;
using UnityEngine;
using Xunit;
using Modes = GameManager.GameModes;

/// <summary>
/// Each test reaches its screen by play, then writes inputs or state directly where play can't give
/// an exact value. TouchSteering is switched off whenever the test sets the pedals itself.
/// </summary>
public class RuleTests
{
	static GUIController G { get { return GUIController.instance; } }
	static GameManager GM { get { return GameManager.instance; } }
	static string Out { get { return Play.output.ToString(); } }

	// Into level n with car 1 in the given mode, unlocked first.
	static string Enter(int n, Modes mode = Modes.normal)
	{
		string prefs = Play.Start();
		GM.UnlockMode(mode);
		// The mode and the level (zero-based, car index 0) are opened first, so Enter(2) sets
		// [0][1] and no purchase dialog or unlock panel gets in the way.
		GM.levelsUnlocked[0][n - 1] = 1;
		string m = mode.ToString();
		// The button name is the capitalized mode, so "kids" becomes "ModeKids".
		Play.Do("tap Car1", "tap Mode" + char.ToUpper(m[0]) + m.Substring(1), "tap Level" + n.ToString("00"), "wait 2.1");
		Assert.Equal("level" + n.ToString("00"), Application.loadedLevelName);
		return prefs;
	}

	// The vehicle held still by the test (kinematic, so velocity stays as set) and the pedals set by the test.
	static BaseVehicle Hold()
	{
		// With TouchSteering off, the gasValue and breakValue written by Set stay as written.
		TouchSteering.instance.enabled = false;
		BaseVehicle v = VehicleManager.instance.currentVehicle;
		v.rigidbody.isKinematic = true;
		return v;
	}

	static void Set(BaseVehicle v, float speed, float gas = 0, float brake = 0, float seconds = 0)
	{
		v.rigidbody.velocity = v.transform.forward * speed;
		TouchSteering.instance.gasValue = gas;
		TouchSteering.instance.breakValue = brake;
		// One frame applies the new speed and pedals, then seconds runs the clock on; 0 means that
		// frame only.
		Engine.Frame();
		Engine.Wait(seconds);
	}

	static void Place(BaseVehicle v, float x, float z, float angle = 0, float speed = 0, float gas = 0)
	{
		// The height is kept so the vehicle stays on its ground or water.
		v.transform.position = new Vector3(x, v.transform.position.y, z);
		v.transform.rotation = Quaternion.Euler(0, angle, 0);
		Set(v, speed, gas);
	}

	static void Gear(CarControl car, int gear, float motor, float brake)
	{
		// Comparing tuples reports gear, motor and brake together when the check fails.
		Assert.Equal((gear, motor, brake), (car.gearInput, car.motorInput, car.brakeInput));
	}

	static GameObject Widget(string name)
	{
		// Returns the first object with that name that is active in its hierarchy, searching every
		// root.
		return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).First(g => g.name == name && g.activeInHierarchy);
	}

	// Into the wall behind the spawn.
	static void Crash()
	{
		Transform t = VehicleManager.instance.currentVehicle.transform;
		// z −8 lies inside the wall behind the spawn, and one frame lets the hit open the Continue
		// panel.
		t.position = new Vector3(0, t.position.y, -8);
		Engine.Frame();
		Assert.True(G.panelContinue.activeSelf);
	}

	[Fact]
	public void CarReversesOnlyAfterStopDelay()
	{
		Enter(2);
		var car = (CarControl)Hold();
		// Rolling forward with no pedal: forward gear, nothing applied.
		Set(car, 5, 0, 0, 1);
		Gear(car, 1, 0, 0);
		// At a stop, before 0.7 s: gas drives, both pedals give forward gear and nothing else, brake selects reverse without driving.
		Set(car, 0, 1, 1);
		Gear(car, 1, 0, 0);
		Set(car, 0, 1, 0);
		Gear(car, 1, 1, 0);
		// Brake held at a stop: after 0.55 s reverse is chosen but not driven; after 0.7 s the
		// brake pedal drives backwards with motor 1.
		Set(car, 0, 0, 1, 0.55f);
		Gear(car, -1, 0, 0);
		Engine.Wait(0.15f);
		Gear(car, -1, 1, 0);
		// Rolling forward the brake brakes and the delay starts again.
		Set(car, 5, 0, 1);
		Gear(car, 1, 0, 1);
		Assert.False(CarMain.instance.canReverse);
		// Stopping again restarts the count, so after 0.5 s there is reverse without drive.
		Set(car, 0, 0, 1, 0.5f);
		Gear(car, -1, 0, 0);
		// A short roll forward then a second stop: the delay counts from the second stop, not from the first one's pending call.
		Set(car, 5, 0, 1, 0.1f);
		Set(car, 0, 0, 1, 0.3f);
		Gear(car, -1, 0, 0);
	}

	[Fact]
	public void CarReverseNeedingStopWaitsForPedalRelease()
	{
		Enter(2);
		var car = (CarControl)Hold();
		// With reverseRequiresStop set, standing still with no pedal gives gear 0.
		CarMain.instance.reverseRequiresStop = true;
		Set(car, 0);
		Gear(car, 0, 0, 0);
		// Released at a stop: brake drives backwards (brake pedal is the gas), then gas forwards.
		Set(car, 0, 0, 1);
		Gear(car, -1, 1, 0);
		Set(car, 0, 1, 0);
		Gear(car, 1, 1, 0);
		// Braking clears the release: stopped with the brake still held stays in forward gear, braking.
		Set(car, 5, 0, 1);
		Gear(car, 1, 0, 1);
		Set(car, 0, 0, 1);
		Gear(car, 1, 0, 1);
		// Releasing both pedals at rest goes back to gear 0, which the backwards roll below relies
		// on.
		Set(car, 0);
		Gear(car, 0, 0, 0);
		// Rolling backwards after the release: any pedal picks reverse, so the gas pedal brakes.
		Set(car, -3, 1, 0);
		Gear(car, -1, 0, 1);
	}

	[Fact]
	public void ParkingAccuracyAndWin()
	{
		Enter(2);
		BaseVehicle car = Hold();
		ParkingArea pa = ParkingArea.instance;
		// distance (x offset, height ignored), angle -> distanceAcc, angleAcc, totalAcc
		foreach (var (d, a, dAcc, aAcc, total) in new[] { (0f, 0f, 100, 0, 100), (1f, 5f, 90, 18, 72), (2f, 8f, 72, 45, 27), (4.5f, -12f, 27, 81, 0), (7f, 20f, 0, 100, 0) })
		{
			// In each row totalAcc is distanceAcc minus angleAcc, floored at 0: 90 − 18 = 72, 72 −
			// 45 = 27, and 27 − 81 → 0. distanceAcc falls from 100 at an offset of 0 to 0 at 7.
			Place(car, d, 45, a);
			Assert.Equal((dAcc, aAcc, total), (pa.distanceAcc, pa.angleAcc, pa.totalAcc));
		}
		// Parked perfectly before the checkpoints: no win.
		Place(car, 0, 45);
		Place(car, 0, 15);
		Place(car, 0, 30);
		Assert.Equal(2, pa.checkpointIdx);
		Assert.False(GM.gameEnded);
		// Not with gas, not moving either way, not at 72 %.
		Place(car, 0, 45, 0, 0, 0.5f);
		Place(car, 0, 45, 0, 3);
		Place(car, 0, 45, 0, -3);
		Place(car, 1, 45, 5);
		Assert.False(GM.gameEnded);
		// Creeping at 0.5 with full accuracy and no gas counts as stopped, and it wins with the
		// summary shown.
		Place(car, 0, 45, 0, 0.5f);
		Assert.True(GM.gameEnded && GM.win && G.panelSummary.activeSelf);
	}

	[Fact]
	public void BoatReversingIsNotMostlyStopped()
	{
		Enter(1);
		BaseVehicle boat = Hold();
		Place(boat, 0, 15);
		Place(boat, 0, 30);
		// At ±3 the boat is not mostly stopped, so there is no win either way. At −0.5 it is
		// stopped and wins, and +0.5 counts as stopped too.
		foreach (float speed in new[] { 3f, -3f })
		{
			Place(boat, 0, 45, 0, speed);
			Assert.False(boat.MostlyStopped());
			Assert.False(GM.gameEnded);
		}
		Place(boat, 0, 45, 0, -0.5f);
		Assert.True(boat.MostlyStopped() && GM.gameEnded && GM.win);
		boat.rigidbody.velocity = boat.transform.forward * 0.5f;
		Assert.True(boat.MostlyStopped());
	}

	[Theory]
	[InlineData(Modes.normal, 0)]
	[InlineData(Modes.fun, 30)]
	[InlineData(Modes.kids, 60)]
	[InlineData(Modes.baby, 1000)]
	public void TimerStarsByMode(Modes mode, float extra)
	{
		Enter(1, mode);
		Timer t = Timer.instance;
		// The thresholds move with the mode's extra time. For normal, with a 40 s target: 39.5 → 3
		// stars, 40 → 2, 84.5 → 2, 85 → 1, 129.5 → 1, 130 → 0. star1 is on from 1 star, star2 from
		// 2 and star3 from 3.
		float target = GM.targetTimes[0] + extra;
		foreach (var (at, score) in new[] { (target - 0.5f, 3), (target, 2), (target + 44.5f, 2), (target + 45, 1), (target + 89.5f, 1), (target + 90, 0) })
		{
			// guiTime is written directly, and one frame recomputes the score from it.
			t.guiTime = at;
			Engine.Frame();
			Assert.Equal((score, score > 0, score > 1, score > 2), (t.score, t.star1.enabled, t.star2.enabled, t.star3.enabled));
		}
	}

	[Fact]
	public void BackKeyPerScreen()
	{
		// The back key closes only the top layer: pause in play, settings over pause, the shop
		// over mode choice, levels, and settings over ride choice. The game quits only from ride
		// choice.
		Enter(1);
		Play.Do("escape");
		Assert.True(G.panelPause.activeSelf && Time.timeScale == 0);
		Play.Do("tap Settings", "escape");
		Assert.True(G.panelPause.activeSelf && !G.panelSettings.activeSelf);
		Play.Do("escape");
		Assert.True(G.panelGame.activeSelf && !G.panelPause.activeSelf && Time.timeScale == 1);
		Play.Do("escape", "tap Menu", "wait 2.1", "tap Car1", "tap Shop", "escape");
		Assert.True(G.panelChooseMode.activeSelf && !G.panelShop.activeSelf);
		Play.Do("escape");
		Assert.True(G.panelChooseRide.activeSelf && !G.panelChooseMode.activeSelf);
		Play.Do("tap Car1", "tap ModeNormal", "escape");
		Assert.True(G.panelChooseMode.activeSelf && !G.panelLevels.activeSelf);
		Play.Do("escape", "tap Settings", "escape");
		Assert.True(G.panelChooseRide.activeSelf && !G.panelSettings.activeSelf && !Engine.quit);
		Play.Do("escape");
		Assert.True(Engine.quit);
	}

	// Protection bought: see ProtectionPurchase.
	[Theory]
	[InlineData(Modes.kids, true, -1)]
	[InlineData(Modes.fun, true, 2)]
	[InlineData(Modes.normal, false, 0)]
	public void ContinueByMode(Modes mode, bool resumes, int left)
	{
		// Kids resumes and leaves the count at −1, fun spends one of its 3, and normal has none so
		// it opens the buy panel. In every row the Continue panel closes.
		Enter(1, mode);
		Crash();
		Play.Do("tap Continue");
		Assert.Equal((resumes, resumes, !resumes, left), (G.panelGame.activeSelf, Time.timeScale == 1, G.panelBuyContinue.activeSelf, GM.crashProtectionsFromMode));
		Assert.False(G.panelContinue.activeSelf);
	}

	[Fact]
	public void LockedLevelsOpenUnlockPanel()
	{
		Play.Start();
		Play.Do("tap Car1", "tap ModeNormal", "tap Level03", "wait 2.1");
		// Level03's index 2 is stored in both the shop and the video controller, ready for either
		// way of unlocking it, and no scene loads.
		Assert.True(G.panelUnlockLevel.activeSelf && !G.panelLevels.activeSelf && Application.loadedLevelName == "menu");
		Assert.Equal((2, 2), (ShopController.instance.levelToUnlock, VideoAdsController.instance.levelToUnlock));
		Play.Do("escape");
		Assert.True(G.panelLevels.activeSelf && !G.panelUnlockLevel.activeSelf);
		Play.Do("tap Level01", "wait 2.1");
		// The win is declared directly, then level02 is locked again, so Next from level01 shows
		// the unlock panel inside the level, for index 1.
		GM.GameOver(true);
		GM.levelsUnlocked[0][1] = 0;
		Play.Do("tap Next", "wait 2.1");
		Assert.True(G.panelUnlockLevel.activeSelf && Application.loadedLevelName == "level01");
		Assert.Equal((0, 1), (GM.currentLevel, ShopController.instance.levelToUnlock));
	}

	[Fact]
	public void RecordsKeepBestStarsAndTimeAndTheLastScoreAndLoadBack()
	{
		string prefs = Enter(1);
		// time, stars -> best stars, best time, this run's score
		foreach (var (time, stars, best, bestTime, score) in new[] { (30f, 2, 2, 30f, 2100), (100f, 1, 2, 30f, 1000), (10f, 3, 3, 10f, 3300) })
		{
			Timer t = Timer.instance;
			t.guiTime = time;
			t.score = stars;
			// Stars and time keep the best, but the score keeps the latest: the 100 s one-star run
			// stores 1000 over 2100 while keeping 2 stars and 30 s. Every win unlocks level02.
			GM.GameOver(true);
			Assert.Equal((best, bestTime, score, 1), (GM.levelStars[0][0], GM.levelTimes[0][0], GM.levelScores[0][0], GM.levelsUnlocked[0][1]));
			Assert.Equal("" + score, G.summaryScore.text);
			Play.Do("tap Retry", "wait 2.1");
		}
		Play.Start(prefs);
		// After a restart the saved values load, and car index 1 has no stars.
		Assert.Equal((3, 10f, 3300, 1, 0), (GM.levelStars[0][0], GM.levelTimes[0][0], GM.levelScores[0][0], GM.levelsUnlocked[0][1], GM.levelStars[1][0]));
	}

	static string Unlocked(GameManager gm)
	{
		// Joins the unlocked optional modes in the order fun, kids, baby; the result is "" when
		// none are unlocked.
		return string.Join(" ", new[] { Modes.fun, Modes.kids, Modes.baby }.Where(gm.IsModeUnlocked));
	}

	[Theory]
	[InlineData("BuyBaby", "mode_baby", "baby")]
	[InlineData("BuyFun", "mode_fun", "fun")]
	[InlineData("BuyKids", "mode_kids", "kids")]
	[InlineData("RemoveAds", "removeads", "")]
	[InlineData("BuyAll", "mode_all", "fun kids baby")]
	public void ShopPurchase(string button, string id, string modes)
	{
		Play.Start();
		Play.Do("tap Car1", "tap Shop", "tap " + button, "answer yes", "wait 0.1");
		Assert.Contains("IAP: purchase " + id + ": not paid", Out);
		// Before completion nothing has changed. After it, every purchase also removes ads, and
		// BuyAll also opens every level for every car.
		Assert.Equal(("", false, true), (Unlocked(GM), GM.removeAds, AdMob.bannerShown));
		Widget(button).SendMessage("OnPurchaseCompleted", true);
		bool all = GM.levelsUnlocked.All(car => car.All(l => l == 1));
		Assert.Equal((modes, true, false, button == "BuyAll"), (Unlocked(GM), GM.removeAds, AdMob.bannerShown, all));
	}

	[Fact]
	public void ProtectionPurchase()
	{
		Enter(1);
		Crash();
		Play.Do("tap Continue", "tap BuyProtection", "answer yes", "wait 0.1");
		Assert.Contains("IAP: purchase protection: not paid", Out);
		Assert.True(G.panelBuyContinue.activeSelf && !GM.crashProtectionBought);
		Widget("BuyProtection").SendMessage("OnPurchaseCompleted", true);
		Assert.True(GM.crashProtectionBought && G.panelContinue.activeSelf && !G.panelBuyContinue.activeSelf);
		// Bought protection shows as "unlimited", and Continue then resumes play.
		Assert.Equal("unlimited", G.protectionsFromGameModeLabel.text);
		Play.Do("tap Continue");
		Assert.True(G.panelGame.activeSelf && !G.panelContinue.activeSelf && Time.timeScale == 1);
	}

	[Fact]
	public void LevelPurchase()
	{
		Play.Start();
		Play.Do("tap Car1", "tap ModeNormal", "tap Level04", "tap BuyLevel", "answer yes", "wait 0.1");
		Assert.Contains("IAP: purchase unlock_level: not paid", Out);
		Assert.True(G.panelUnlockLevel.activeSelf && GM.levelsUnlocked[0][3] == 0);
		Widget("BuyLevel").SendMessage("OnPurchaseCompleted", true);
		// Only level04 of car index 0 opens, while level03 and Car2's level04 stay locked;
		// levelToUnlock goes back to −1.
		Assert.Equal((1, 0, 0, -1), (GM.levelsUnlocked[0][3], GM.levelsUnlocked[0][2], GM.levelsUnlocked[1][3], ShopController.instance.levelToUnlock));
		Assert.True(G.panelLevels.activeSelf && !G.panelUnlockLevel.activeSelf);
	}

	[Fact]
	public void LockedModeAsksToBuy()
	{
		Play.Start();
		Play.Do("tap Car1");
		foreach (string mode in new[] { "Fun", "Kids", "Baby" })
		{
			Play.Do("tap Mode" + mode);
			Assert.True(DialogManager.Instance.isOpen);
			Assert.Equal("Would you like to unlock Mode " + mode + "?", DialogManager.Instance.title);
			// Answering no closes the dialog without a purchase.
			Play.Do("answer no", "wait 0.1");
		}
		Assert.DoesNotContain("IAP: purchase", Out);
		Play.Do("tap ModeBaby", "answer yes", "wait 0.1");
		Assert.Contains("IAP: purchase mode_baby: not paid", Out);
		Assert.True(Unlocked(GM) == "" && G.panelChooseMode.activeSelf && !DialogManager.Instance.isOpen);
		Widget("ModeBaby").SendMessage("OnModePurchaseSucceded", true);
		// Unlocked only: the player taps again to enter it.
		Assert.True(Unlocked(GM) == "baby" && G.panelChooseMode.activeSelf && GM.selectedMode == Modes.normal);
	}

	static GameObject Rate1 { get { return G.panelChooseRide.transform.Find("Rate1").gameObject; } }

	[Fact]
	public void RateHighStarsOpensStore()
	{
		string prefs = Play.Start();
		Play.Do("tap Rate1", "tap RateStar4");
		Assert.Equal("Rate us", DialogManager.Instance.title);
		// The rating is recorded and the button hidden as soon as a high star is picked, before
		// the dialog is answered. After a restart, ShowRateDialog shows nothing.
		Assert.True(DialogManager.Instance.isOpen && RateUs.IsRated() && !Rate1.activeSelf);
		Play.Do("answer yes");
		Assert.Contains("OpenURL: http://play.google.com/store/apps/details?id=com.example.parking&reviewId=0", Out);
		Assert.False(RateUs.instance.gameObject.activeSelf);
		Play.Start(prefs);
		RateUs.ShowRateDialog();
		Assert.True(RateUs.IsRated() && !Rate1.activeSelf && !RateUs.instance.gameObject.activeSelf);
	}

	[Theory]
	[InlineData("RateStar1", "1+Star")]
	[InlineData("RateStar3", "3+Stars")]
	public void RateLowStarsSendsMail(string star, string subject)
	{
		Play.Start();
		Play.Do("tap Rate1", "tap " + star);
		Transform mail = RateUs.instance.transform.Find("MailBG");
		Assert.True(mail.gameObject.activeSelf && !DialogManager.Instance.isOpen);
		// Submit sends the label's text form-encoded, "&" as %26 and spaces as '+'; one star gives
		// the singular "Star".
		mail.Find("TextBox").GetComponent<UIInput>().label.text = "Great & fun";
		Play.Do("tap Submit");
		Assert.Contains("WWW: GET http://reviews.example/php/send-mail-review.php?Email=reviews@mail.example&Name=Parking+Game&Subject=" + subject + "&Message=Great+%26+fun", Out);
		Assert.True(RateUs.IsRated() && !Rate1.activeSelf && !RateUs.instance.gameObject.activeSelf);
	}

	static Vector3[] Quads(Skidmarks s)
	{
		return s.GetComponent<MeshFilter>().mesh.vertices;
	}

	[Fact]
	public void SkidmarkStripsAndRing()
	{
		Enter(2);
		var s = (Skidmarks)Object.FindObjectOfType(typeof(Skidmarks));
		// The last argument is the previous mark's index, with −1 starting a new strip, and 0.3 is
		// the strip width. A third argument of −0.5 adds nothing and returns −1.
		int a = s.AddSkidMark(Vector3.zero, Vector3.up, 1, 0.3f, -1);
		int b = s.AddSkidMark(Vector3.forward, Vector3.up, 1, 0.3f, a);
		Assert.Equal(-1, s.AddSkidMark(Vector3.forward * 2, Vector3.up, -0.5f, 0.3f, b));
		int c = s.AddSkidMark(Vector3.right * 20, Vector3.up, 1, 0.3f, -1);
		Assert.Equal((0, 1, 2), (a, b, c));
		Engine.Frame();
		// One quad (the new strip isn't linked), a step long and the width wide.
		Vector3[] v = Quads(s);
		Assert.Equal(4, v.Length);
		// Four vertices per quad: v0 to v2 spans the 1-unit step between marks, and v0 to v1 spans
		// the 0.3 width.
		Assert.Equal(1, Vector3.Distance(v[0], v[2]), 3);
		Assert.Equal(0.3f, Vector3.Distance(v[0], v[1]), 3);
		// A ring of 4: links whose predecessor's slot was overwritten drop out.
		var go = new GameObject("SmallSkidmarks");
		// Kept inactive so that maxMarks is 4 before the component's start code runs.
		go.SetActive(false);
		go.AddComponent<MeshFilter>();
		var r = go.AddComponent<Skidmarks>();
		r.maxMarks = 4;
		go.SetActive(true);
		int last = -1;
		for (int i = 0; i < 6; i++)
			last = r.AddSkidMark(Vector3.forward * i, Vector3.up, 1, 0.3f, last);
		// Indices keep counting past the ring size, so the sixth mark returns 5.
		Assert.Equal(5, last);
		Engine.Frame();
		v = Quads(r);
		// Every quad left still spans one step, and marks at z 3 and 5 remain.
		for (int q = 0; q < v.Length; q += 4)
			Assert.Equal(1, Vector3.Distance(v[q], v[q + 2]), 3);
		Assert.Contains(v, p => p.z == 5);
		Assert.Contains(v, p => p.z == 3);
	}
}
