// The start (the engine's part a Unity player plays): loads the menu, then feeds typed input as the device and NGUI would and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		// Scenes are registered before Engine.Start, so the menu, the ten levels and the loading
		// scene are all known to the engine when it starts.
		Scenes.Register();
		Engine.Start();
		// As on a device, the first frame (GUIController.Start opening "choose ride") runs before any input.
		Engine.Frame();
		string line;
		// The loop ends when the engine's quit flag is set or when standard input runs out
		// (ReadLine returns null).
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Commands.Do(line);
	}
}

public static class Commands
{
	/// <summary>
	/// These component types mark a GameObject as a button: Tap picks such objects first, and Show
	/// puts their names in brackets.
	/// </summary>
	static readonly Type[] buttons = { typeof(UIButtonMessage), typeof(SelectCarButton), typeof(SelectModeButton), typeof(SettingsButtons), typeof(ShopButtons),
		typeof(WatchVideo), typeof(RateButton), typeof(CameraButtons), typeof(TurnButtons) };

	public static void Do(string line)
	{
		line = line.Trim();
		if (line == "" || line.StartsWith("#"))
			return;
		Console.WriteLine("> " + line);
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The argument text keeps its inner spaces, so "tap Label - score" gives rest "Label -
		// score". Because the line is trimmed, it always begins with a[0].
		string rest = line.Substring(a[0].Length).Trim();
		try
		{
			switch (a[0])
			{
				// A tap is a press followed by a release. The "press" and "release" commands send
				// only one half each.
				case "tap": Tap(rest, true, true); break;
				case "press": Tap(rest, true, false); break;
				case "release": Tap(rest, false, true); break;
				// The field name is one word and the rest is the text, so "type TextBox hello
				// world" writes "hello world" into TextBox.
				case "type": Type(a[1], rest.Substring(a[1].Length).TrimStart()); break;
				case "touch":
					// The arguments are PHASE X Y [FINGER], and the phase name is not
					// case-sensitive. For example, "touch began 100 200" puts finger 0 at (100,
					// 200) in phase Began.
					Input.SetTouch(a.Length > 4 ? int.Parse(a[4]) : 0, new Vector2(F(a[2]), F(a[3])), Enum.Parse<TouchPhase>(a[1], true));
					Engine.Frame();
					break;
				// Only the x axis of acceleration is set, and no frame runs here, so the tilt
				// first acts on the next frame that another command runs.
				case "tilt": Input.acceleration = new Vector3(F(a[1]), 0, 0); break;
				case "mouse":
					Input.SetAxis("Mouse X", F(a[1]));
					Input.SetAxis("Mouse Y", F(a[2]));
					Engine.Frame();
					break;
				case "escape":
					Input.PressKey(KeyCode.Escape);
					Engine.Frame();
					break;
				case "answer":
					if (!DialogManager.Instance.isOpen)
						Console.WriteLine("no dialog open");
					else
						DialogManager.Instance.Answer(Yes(a[1]));
					break;
				// Both video ad networks are switched on or off together.
				case "video": Vungle.available = AdColony.available = Yes(a[1]); break;
				case "wait": Engine.Wait(F(a[1])); break;
				case "show": Show(); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			// A missing word gives IndexOutOfRangeException, and a bad number or an unknown
			// "yes"/"no" word gives FormatException. An unknown touch phase gives
			// ArgumentException. Any other exception is not caught here.
			Console.WriteLine("bad arguments: " + line);
		}
	}

	static float F(string s)
	{
		// The invariant culture makes "0.5" parse the same whatever the system locale is.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static bool Yes(string s)
	{
		// Only these four lowercase words are accepted. "Yes", for example, throws and is reported
		// as bad arguments.
		if (s != "yes" && s != "no" && s != "on" && s != "off")
			throw new FormatException();
		return s == "yes" || s == "on";
	}

	// NGUI's part: the pressed widget becomes UICamera.selectedObject and gets OnPress, then OnClick on release.
	static void Tap(string name, bool down, bool up)
	{
		// Among the active objects with exactly this name, buttons come first. OrderBy is stable,
		// so tree order is kept within each group. With the Shop panel open, "tap Shop" still hits
		// a button named Shop rather than the panel.
		GameObject go = Active().Where(g => g.name == name).OrderBy(g => IsButton(g) ? 0 : 1).FirstOrDefault();
		if (go == null)
		{
			Console.WriteLine("no active widget " + name);
			return;
		}
		// selectedObject is set before the messages go out, so the handlers see the tapped object.
		UICamera.selectedObject = go;
		if (down)
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		if (up)
		{
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame();
	}

	// NGUI's part: what the player types into the text field NAME becomes its label's text.
	static void Type(string name, string text)
	{
		GameObject go = Active().FirstOrDefault(g => g.name == name && g.GetComponent<UIInput>() != null);
		if (go == null)
		{
			Console.WriteLine("no active text field " + name);
			return;
		}
		// The label's text is replaced directly, with no per-key events.
		go.GetComponent<UIInput>().label.text = text;
		Engine.Frame();
	}

	static IEnumerable<GameObject> Active(Transform t)
	{
		// The walk is depth-first in pre-order. An inactive object drops its whole subtree, which
		// matches activeSelf being checked at each level.
		return t.gameObject.activeSelf ? new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(Active)) : new GameObject[0];
	}

	static IEnumerable<GameObject> Active()
	{
		return Engine.Roots.SelectMany(r => Active(r.transform));
	}

	static bool IsButton(GameObject g)
	{
		return buttons.Any(t => g.GetComponent(t) != null);
	}

	static string Widget(GameObject g)
	{
		UILabel l = g.GetComponent<UILabel>();
		UISprite s = g.GetComponent<UISprite>();
		// The result is a suffix: the enabled label's text in quotes, then the sprite as ":off",
		// ":on" or a partial fill. For example, label "3" with fill 0.5 gives ` "3":0.50`.
		string r = l != null && l.enabled ? " \"" + l.text + "\"" : "";
		if (s != null)
			r += !s.enabled ? ":off" : s.fillAmount != 1 ? ":" + s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ":on";
		return r;
	}

	// One line per button or per top part of the panel, with the widgets below it; buttons with nothing to show go on the panel's line.
	static void Walk(GameObject g, List<string> lines, List<string> plain, bool head)
	{
		if (!g.activeSelf)
			return;
		bool button = IsButton(g);
		string w = Widget(g), own = button ? "[" + g.name + "]" : g.name;
		// at records the index of the line this node may add, so the check after the children can
		// find that line.
		int at = lines.Count;
		if (head || button)
			lines.Add(own + w);
		else if (w != "" && lines.Count > 0)
			lines[lines.Count - 1] += " " + g.name + w;
		foreach (Transform c in g.transform)
			Walk(c.gameObject, lines, plain, false);
		// If the line is still just the bare name, nothing below added to it. That line is
		// dropped, and a bare button moves to the panel's line instead, for example "[Settings]"
		// in ChooseRide.
		if ((head || button) && lines[at] == own)
		{
			lines.RemoveAt(at);
			if (button)
				plain.Add(own);
		}
	}

	static string P(Vector3 v)
	{
		// x and y are rounded to whole pixels, and z is left out.
		return string.Format(CultureInfo.InvariantCulture, "{0:0},{1:0}", v.x, v.y);
	}

	public static void Show()
	{
		var c = CultureInfo.InvariantCulture;
		GameManager gm = GameManager.instance;
		Console.WriteLine(string.Format(c, "scene {0} ({1}), time {2:0.00} s{3}", Application.loadedLevelName, Application.loadedLevel, Time.time, Time.timeScale == 0 ? ", paused" : ""));
		if (gm != null)
			Console.WriteLine("game: car Car" + (gm.selectedCar + 1) + ", mode " + gm.selectedMode + ", level " + (gm.currentLevel + 1) + (gm.inGame ? ", in game" : ""));
		// Each child of an active GUI root is one panel, and its children are walked as heads. A
		// panel prints only if something in it shows.
		foreach (GameObject root in Engine.Roots.Where(r => r.activeSelf))
			if (root.GetComponent<GUIController>() != null)
				foreach (Transform t in root.transform)
				{
					var lines = new List<string>();
					var plain = new List<string>();
					if (t.gameObject.activeSelf)
						foreach (Transform k in t)
							Walk(k.gameObject, lines, plain, true);
					if (lines.Count + plain.Count > 0)
						Console.WriteLine("panel " + t.name + (plain.Count > 0 ? ": " + string.Join(" ", plain) : "") + string.Concat(lines.Select(l => "\n  " + l)));
				}
			else if (root.GetComponent<GUITexture>() != null)
				Console.WriteLine("splash " + root.name);
		DialogManager d = DialogManager.Instance;
		if (d.isOpen)
			Console.WriteLine("dialog \"" + d.title + "\": " + d.message + " [yes: " + d.yesLabel + "] [no: " + d.noLabel + "]");
		Console.WriteLine("banner " + (AdMob.bannerShown ? "shown" : "hidden"));
		VehicleManager vm = VehicleManager.instance;
		// Without a current vehicle, as in the menu, the vehicle, input and HUD lines are skipped.
		if (vm == null || vm.currentVehicle == null)
			return;
		BaseVehicle v = vm.currentVehicle;
		Transform vt = v.transform;
		// This is the forward component of the velocity, so it is negative when reversing.
		float speed = v.rigidbody != null ? Vector3.Dot(v.rigidbody.velocity, vt.forward) : 0;
		// Adding 0f turns -0 into +0, so near-zero values print as "0.0" rather than "-0.0". The
		// heading is rounded before the modulo, so 359.6 prints as 0.
		Console.WriteLine(string.Format(c, "vehicle {0} {1} at ({2:0.0}, {3:0.0}, {4:0.0}) heading {5:0} speed {6:0.00} m/s", vm.vehicleType, v.name, vt.position.x + 0f, vt.position.y + 0f, vt.position.z + 0f, Math.Round(vt.eulerAngles.y) % 360, speed + 0f));
		TouchSteering ts = TouchSteering.instance;
		ParkingArea pa = ParkingArea.instance;
		Console.WriteLine(string.Format(c, "input steer {0:0.00} gas {1:0.00} brake {2:0.00}; checkpoints {3}/{4}, parking accuracy {5}%", ts.steerValue, ts.gasValue, ts.breakValue, pa.checkpointIdx, pa.checkpoints.Count, pa.totalAcc));
		Camera cam = ts.guiCamera;
		string hud = "";
		foreach (GameObject g in Active(cam.transform))
		{
			Vector3 s = cam.WorldToScreenPoint(g.transform.position);
			if (float.IsNaN(s.x))
				continue;
			// The three y values are fixed fractions of the camera height. With pixelHeight 1000
			// they are 460 (full gas), 280 (idle) and 100 (full brake).
			if (g.tag == "gasPedal")
				hud += string.Format(c, " lever x {0:0} (y {1:0} full gas, {2:0} idle, {3:0} full brake);", s.x, cam.pixelHeight * 0.46f, cam.pixelHeight * 0.28f, cam.pixelHeight * 0.1f);
			else if (g.tag == "breakPedal")
				hud += " stop " + P(s) + ";";
			else if (g.tag == "turnLeft" || g.tag == "turnRight")
				hud += " " + g.tag + " " + P(s) + ";";
			else if (g.name.StartsWith("SteeringWheel"))
				hud += " wheel " + P(s) + ";";
		}
		if (hud != "")
			Console.WriteLine("hud (touch pixels):" + hud.TrimEnd(';'));
	}
}
