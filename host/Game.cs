// The start: does the engine host's part. It builds the scenes and prefabs in code, wires their
// public fields as a scene would, and plays frames from typed commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game {
	const int pathLayer = 8, roadLayer = 9, trafficLayer = 10;
	static GameObject[] cars;
	static roadsPack[] tracks;
	static GameObject traffic;

	public static void Main (string[] args) {
		Boot (args.Length > 0 ? args [0] : Directory.GetCurrentDirectory ());
		Console.WriteLine (View ());
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			try {
				Command (line);
			} catch (Exception e) {
				Console.WriteLine ("error: " + e.Message);
			}
			Console.WriteLine (View ());
		}
		if (!Engine.quit) Application.Quit ();
	}

	/// <summary>Loads scene 0 with progress kept in dataPath and plays until the menu opens.</summary>
	public static void Boot (string dataPath) {
		Engine.Reset ();
		Application.persistentDataPath = dataPath;
		cars = new [] { Car (0, "Hatch", 0, 3000, 40), Car (1, "Coupe", 5000, 4000, 45), Car (2, "Super", 20000, 6000, 55) };
		tracks = new [] { Track ("roads0"), Track ("roads1") };
		traffic = Traffic ();
		Engine.scenes.Clear ();
		Engine.scenes.Add (("boot", BootScene));
		Engine.scenes.Add (("menu", Menu));
		Engine.scenes.Add (("levelload", () => Obj ("levelLoad").AddComponent<levelLoad> ()));
		Engine.scenes.Add (("T1", Race));
		Engine.Load (0);
		Engine.Play (3 * Engine.frameTime);
	}

	/// <summary>
	/// One typed command, then one frame: a button's method by name with an optional number, "music V",
	/// "key NAME", "throttle|brake|steer V", "wait SECONDS" or "background".
	/// </summary>
	public static void Command (string line) {
		string[] w = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		float n = w.Length > 1 && float.TryParse (w [1], out float v) ? v : 0;
		var car = worldControl.wc ? worldControl.wc.playerTransform.GetComponent<EVP.VehicleController> () : null;
		switch (w [0]) {
		case "wait": Engine.Play (n); return;
		case "key": Input.Press (w [1]); break;
		case "throttle": car.throttleInput = n; break;
		case "brake": car.brakeInput = n; break;
		case "steer": car.steerInput = n; break;
		case "music":
			mainMenu menu = Object.FindObjectOfType<mainMenu> ();
			menu.sldMusic.value = n;
			menu.setMusic ();
			break;
		case "background":
			Engine.Broadcast ("OnApplicationPause", true);
			Engine.Broadcast ("OnApplicationPause", false);
			break;
		default:
			var target = Object.FindObjectsOfType<MonoBehaviour> ()
				.Select (c => (c, m: c.GetType ().GetMethod (w [0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
				.FirstOrDefault (t => t.m != null);
			if (target.m == null) throw new ArgumentException ("no button calls " + w [0]);
			target.m.Invoke (target.c, target.m.GetParameters ().Length == 0 ? null : new object[] { (int)n });
			break;
		}
		// A scene loaded at the end of the frame gets one more, so its Start has run.
		string scene = Engine.sceneName;
		if (!Engine.quit) Engine.Frame ();
		if (Engine.sceneName != scene) Engine.Frame ();
	}

	/// <summary>The screen: the scene, each active UI object with its text, and the GUI labels.</summary>
	public static string View () {
		var s = new StringBuilder ("== " + Engine.sceneName + "\n");
		GameObject canvas = GameObject.FindGameObjectWithTag ("Canvas");
		if (canvas) Show (canvas.transform, "", s);
		foreach (string label in GUI.labels) s.Append ("[gui] " + label + "\n");
		return s.ToString ();
	}

	static void Show (Transform t, string indent, StringBuilder s) {
		foreach (Transform c in Enumerable.Range (0, t.childCount).Select (t.GetChild).Where (c => c.gameObject.activeSelf)) {
			Text text = c.GetComponent<Text> ();
			Image image = c.GetComponent<Image> ();
			Slider slider = c.GetComponent<Slider> ();
			s.Append (indent + c.gameObject.name + (text ? ": " + text.text.Replace ("\n", " | ") : "")
				+ (image && image.sprite ? " [" + image.sprite.name + "]" : "") + (slider ? " = " + slider.value : "") + "\n");
			Show (c, indent + "  ", s);
		}
	}

	static GameObject Obj (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
		var g = new GameObject (name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3 (x, y, z);
		return g;
	}

	static GameObject Label (string name, GameObject parent, string text = "") {
		GameObject g = Obj (name, parent);
		g.AddComponent<Text> ().text = text;
		return g;
	}

	static BoxCollider Box (GameObject g, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider b = g.AddComponent<BoxCollider> ();
		b.center = center;
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	// Sets each unset public field of m to the scene object of the same name.
	static void Wire (MonoBehaviour m) {
		foreach (FieldInfo f in m.GetType ().GetFields ().Where (f => f.GetValue (m) == null)) {
			GameObject g = Engine.all.FirstOrDefault (o => o.name == f.Name);
			if (g == null) continue;
			if (f.FieldType == typeof (GameObject)) f.SetValue (m, g);
			else if (typeof (Component).IsAssignableFrom (f.FieldType)) f.SetValue (m, g.GetComponent (f.FieldType));
		}
	}

	static GameObject Canvas () {
		GameObject canvas = Obj ("Canvas");
		canvas.tag = "Canvas";
		return canvas;
	}

	static void BootScene () {
		GameObject g = Obj ("DATA");
		g.AddComponent<DATA> ();
		g.AddComponent<adManager> ();
		g.AddComponent<gameLoad> ();
	}

	static void Menu () {
		GameObject ui = Canvas ();
		Label ("txtMoney", ui);
		GameObject[] panels = { Obj ("panelMain", ui), Obj ("panelCars", ui), Obj ("panelOptions", ui), Obj ("panelTracks", ui) };
		GameObject carsPanel = panels [1], options = panels [2], tracksPanel = panels [3];
		Label ("txtCarPrice", carsPanel);
		GameObject upgrades = Obj ("upgradesPanel", carsPanel);
		Label ("txtUpPower", upgrades);
		Label ("txtUpSpeed", upgrades);
		Label ("txtUpBrakes", upgrades);
		Obj ("buyCarButton", carsPanel);
		Obj ("selectCarButton", carsPanel);
		Obj ("sldMusic", options).AddComponent<Slider> ();
		Label ("txtOptSteering", options);
		GameObject density = Obj ("btnTraffic", options);
		density.AddComponent<Button> ();
		density.AddComponent<Image> ();
		Obj ("imgTrack", tracksPanel).AddComponent<Image> ();
		Label ("txtTrackPrice", tracksPanel);
		foreach (string b in new [] { "buyTrackButton", "selectTrackButton", "owButton", "twButton" }) Obj (b, tracksPanel);
		GameObject broke = Obj ("brokePanel", ui);
		broke.SetActive (false);
		Obj ("rewardedButton", broke);
		Label ("rewardPanelMSG", ui, "+500$").SetActive (false);

		GameObject pedestal = Obj ("pedestal");
		pedestal.AddComponent<rotatePedestal> ();
		pedestal.SetActive (false);
		Obj ("spawnPos", null, 0, 0.3f, 0);
		Obj ("camera", null, 0, 2, -8).tag = "MainCamera";

		GameObject g = Obj ("mainMenu");
		g.AddComponent<AudioSource> ();
		mainMenu m = g.AddComponent<mainMenu> ();
		m.uiPanels = panels;
		m.cars = cars;
		m.trackImages = new [] { new Sprite { name = "track0" }, new Sprite { name = "track1" } };
		m.td1 = new Sprite { name = "density1" };
		m.td2 = new Sprite { name = "density2" };
		m.td3 = new Sprite { name = "density3" };
		Wire (m);
	}

	static void Race () {
		worldControl w = Obj ("worldControl").AddComponent<worldControl> ();
		w.cars = cars;
		w.tracks = tracks;
		w.trafficCar = traffic;

		GameObject ui = Canvas ();
		foreach (string t in new [] { "txt_speed", "txt_speedAVG", "txt_distance" }) Label (t, ui);
		Label ("startScreen", ui, "GET READY");
		GameObject finish = Label ("finishScreen", ui, "FINISH");
		Label ("txt_earned", finish);
		finish.SetActive (false);
		Label ("pauseScreen", ui, "PAUSED").SetActive (false);

		GameObject cam = Obj ("myCamera");
		cam.tag = "MainCamera";
		camFollow follow = cam.AddComponent<camFollow> ();
		follow.distance = 6;
		follow.height = 2;

		GameObject g = Obj ("gameplayControl");
		g.AddComponent<AudioSource> ();
		Wire (g.AddComponent<gameplayControl> ());

		GameObject sky = Obj ("sky");
		sky.tag = "Skylight";
		sky.AddComponent<Light> ().color = new Color (1, 0.8f, 0.6f, 1);
		GameObject billboard = Obj ("billboard", null, 12, 4, 60);
		billboard.AddComponent<Renderer> ().material = new Material ();
		billboard.AddComponent<bbColorchange> ();
		GameObject tree = Obj ("tree", null, -12, 0, 40);
		tree.AddComponent<Renderer> ();
		tree.AddComponent<foilageHandler> ();
		Obj ("fps").AddComponent<FPSDisplay> ();
	}

	static GameObject Car (int id, string name, int price, float force, float top) {
		GameObject g = Obj (name);
		g.tag = "Player";
		g.AddComponent<Rigidbody> ().mass = 1200;
		Box (g, new Vector3 (0, 0.75f, 0), new Vector3 (2, 1.4f, 4.5f), false);
		EVP.VehicleController vc = g.AddComponent<EVP.VehicleController> ();
		vc.maxDriveForce = force * 4;
		vc.maxSpeedForward = top;
		vc.maxBrakeForce = 8000;
		g.AddComponent<EVP.VehicleAudio> ();
		g.AddComponent<rotateCar> ().enabled = false;
		playerCar p = g.AddComponent<playerCar> ();
		p.carID = id;
		p.carName = name;
		p.carPrice = price;
		p.myCar = vc;
		p.rndPaint = Obj ("body", g).AddComponent<Renderer> ();
		p.rndTaillights = Obj ("taillights", g, 0, 0.8f, -2.2f).AddComponent<Renderer> ();
		p.colors = new [] { "red", "blue", "black" }.Select (c => new Material { name = c }).ToArray ();
		p.brakesON = new Material { name = "brakesON" };
		p.brakesOFF = new Material { name = "brakesOFF" };
		p.sensor = Obj ("sensor", g, 0, 0.5f, 0).transform;
		p.camPosNose = Obj ("camPosNose", g, 0, 1.2f, 2).transform;
		p.pathMask = 1 << pathLayer;
		p.trafficMask = 1 << trafficLayer;
		return Engine.Prefab (g);
	}

	// A straight segment 100 m long with four 3.5 m lanes.
	static roadsPack Track (string name) {
		GameObject g = Obj (name + "_straight");
		Box (g, new Vector3 (0, 1, 50), new Vector3 (16, 2, 100), true);
		road r = g.AddComponent<road> ();
		GameObject surface = Obj ("surface", g);
		surface.layer = roadLayer;
		Box (surface, new Vector3 (0, -0.05f, 50), new Vector3 (16, 0.1f, 100), false);
		foreach (string side in new [] { "F", "B" }) {
			GameObject edge = Obj (side, g, side == "F" ? 7.5f : -7.5f, 0, 0);
			edge.layer = pathLayer;
			Box (edge, new Vector3 (0, 0.5f, 50), new Vector3 (0.2f, 1, 100), true);
			edge.AddComponent<path> ().direction = side;
		}
		r.spawnPoints = Obj ("spawnPoints", g);
		foreach (float x in new [] { -5.25f, -1.75f, 1.75f, 5.25f }) Obj ("lane", r.spawnPoints, x, 0, 60).AddComponent<tsGizmo> ();
		r.plrStartPos = Obj ("plrStartPos", g, 1.75f, 0, 5).transform;
		r.spawnNext = Obj ("spawnNext", g, 0, 0, 100).transform;
		roadsPack pack = Obj (name).AddComponent<roadsPack> ();
		pack.roadGroup = new [] { Engine.Prefab (g) };
		return Engine.Prefab (pack);
	}

	static GameObject Traffic () {
		GameObject g = Obj ("trafficCar");
		g.tag = "Traffic";
		g.layer = trafficLayer;
		g.AddComponent<Rigidbody> ().mass = 1200;
		Box (g, new Vector3 (0, 0.75f, 0), new Vector3 (2, 1.4f, 4.5f), false);
		trafficDriver d = g.AddComponent<trafficDriver> ();
		d.roadSurfaceMask = 1 << roadLayer;
		foreach (float z in new [] { 1.4f, -1.4f }) {
			foreach (float x in new [] { -0.8f, 0.8f }) {
				GameObject pivot = Obj ("wheel", g, x, 0.35f, z);
				tfcWheelParent p = pivot.AddComponent<tfcWheelParent> ();
				p.wheelRadius = 0.35f;
				p.roadSurfaceMask = 1 << roadLayer;
				p.steerable = z > 0;
				p.driverScript = d;
				tfcWheelRoatate spin = Obj ("tyre", pivot).AddComponent<tfcWheelRoatate> ();
				spin.wheelRadius = 0.35f;
				spin.driverScript = d;
			}
		}
		return Engine.Prefab (g);
	}
}
