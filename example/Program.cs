// The start: it does Unity's part and no more. It builds each level's objects as its scene would, with blank
// placeholder art and sounds named after the fields that hold them, starts at level 1, turns each line of
// standard input into the mouse ("X Y" a click, "X Y hold" the button held there), runs four seconds of
// frames after it and prints what the screen shows.
using System;
using System.Reflection;
using UnityEngine;

/** The Program plays the game from standard input, starting at the main menu.
 */
public static class Program {

	/// <summary>
	/// About 240 frames at 1/60 s, well past a cube's half turn (36 frames) or the camera's quarter
	/// turn (18).
	/// </summary>
	public const float stepSeconds = 4;

	// the part of the view that the screen shows
	private const float screenHalfWidth = 6;
	private const float screenHalfHeight = 4;

	public static void Main () {
		start();
		Console.Write(screen());
		string line;
		while((line = Console.ReadLine()) != null) {
			step(line, stepSeconds);
			Console.Write(screen());
		}
	}

	public static void start () {
		Time.deltaTime = 1 / 60f;
		// The builder must be set before load, which calls it.
		Engine.levels = build;
		Engine.load(1);
		Engine.frame(new Vector3(0, 0, 0), false);
	}

	// the button pressed at the point for one frame, then released (or held) there for the given time
	public static void step (string line, float seconds) {
		string[] words = line.Split(' ');
		Vector3 mouse = new Vector3(float.Parse(words[0]), float.Parse(words[1]), 0);
		// Fewer than two numbers throws; any third word but "hold" lets the button go.
		bool hold = words.Length > 2 && words[2] == "hold";
		// This frame always presses, so the next one without hold is the release that
		// GetMouseButtonUp reports.
		Engine.frame(mouse, true);
		float time = 0;
		// Even zero seconds runs one frame, the release, so the click lands but nothing has time
		// to finish.
		do {
			Engine.frame(mouse, hold);
			time += Time.deltaTime;
		} while(time < seconds);
	}

	public static string screen () {
		Camera camera = Camera.main;
		string text = "level " + Application.loadedLevel + ", camera turned " + camera.transform.eulerAngles.y + "\n";
		foreach(Collider collider in UnityEngine.Object.FindObjectsOfType<Collider>()) {
			Vector3 point = camera.WorldToScreenPoint(collider.transform.position);
			// Left out: disabled colliders, depth 0 or less (behind the camera) and anything past
			// the screen's edges.
			if(!collider.enabled || point.z <= 0 || Math.Abs(point.x) > screenHalfWidth || Math.Abs(point.y) > screenHalfHeight) {
				continue;
			}
			Material material = collider.renderer.material;
			text += screenPoint(collider.gameObject) + ": " + collider.gameObject.name + " (" + material.name + ", " + material.color + ")";
			// Only a cube's Cube child has a collider, so the RotateCube and the monster tag sit
			// on its parent.
			RotateCube cube = collider.transform.parent == null ? null : collider.transform.parent.GetComponent<RotateCube>();
			if(cube != null && cube.facingPlayer) {
				text += " shows " + cube.gameObject.tag;
			}
			text += "\n";
		}
		return text;
	}

	// where a click hits the object
	public static string screenPoint (GameObject go) {
		Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
		// Two decimals keep the point inside the 1-unit box round the centre; step parses it back
		// in the same culture.
		return point.x.ToString("0.##") + " " + point.y.ToString("0.##");
	}

	private static void build (int level) {
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();

		if(level == 1) {
			fill(camera.AddComponent<MenuController>());
			camera.AddComponent<AudioSource>();
			menuItem("StartMenuItem", 0, 1, 0);
			menuItem("OptionsMenuItem", 0, -1, 0);
			menuItem("Sound Button", 4, -3, 0);
			// the options, where the camera looks after a quarter turn clockwise
			menuItem("EasyMenuItem", 10, 1, -10);
			menuItem("MediumMenuItem", 10, 0, -10);
			menuItem("HardMenuItem", 10, -1, -10);
			GameObject music = new GameObject("Music Handler") { tag = "Music Handler" };
			music.AddComponent<MusicScript>();
			music.AddComponent<AudioSource>();
		}

		if(level == 2) {
			InputController input = camera.AddComponent<InputController>();
			camera.AddComponent<RotateCW>();
			camera.AddComponent<RotateCCW>();
			// the pause menu, where the camera looks after a quarter turn clockwise
			input.resumeObject = menuItem("ResumeMenuItem", 10, 1, -10);
			input.quitObject = menuItem("QuitToMainMenuItem", 10, -1, -10);
			menuItem("Pause Button", 5, 3, 0);

			GameObject controller = new GameObject("GameController") { tag = "GameController" };
			fill(controller.AddComponent<GameGridController>());
			GenMonsterCubes generator = controller.AddComponent<GenMonsterCubes>();
			fill(generator);
			controller.AddComponent<ParticleSystemManager>().matchParticleSystem = matchParticleSystem();
			controller.AddComponent<AudioSource>();
			generator.defaultCube = defaultCube();
		}

		if(level == 4) {
			new GameObject("Loading").AddComponent<LoadGameLevel>();
		}
	}

	private static GameObject menuItem (string tag, float x, float y, float z) {
		GameObject item = new GameObject(tag) { tag = tag };
		item.transform.position = new Vector3(x, y, z);
		item.AddComponent<Renderer>().material = new Material(tag);
		item.AddComponent<Collider>();
		return item;
	}

	// the prefab: a root with RotateCube, children Cube (the clickable box), Back (the monster) and Frame
	private static GameObject defaultCube () {
		GameObject cube = new GameObject("defaultCube");
		cube.AddComponent<RotateCube>();
		foreach(string name in new string[] { "Cube", "Back", "Frame" }) {
			GameObject part = new GameObject(name);
			part.transform.parent = cube.transform;
			part.AddComponent<Renderer>();
		}
		cube.transform.Find("Cube").gameObject.AddComponent<Collider>();
		// Out of the scene, the prefab never updates or takes clicks; only its copies do.
		Engine.prefab(cube);
		return cube;
	}

	private static GameObject matchParticleSystem () {
		GameObject effect = new GameObject("matchParticleSystem");
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<AudioSource>();
		Engine.prefab(effect);
		return effect;
	}

	// blank placeholder materials and sounds, named after the fields that hold them
	private static void fill (Component component) {
		// GetFields without flags lists public fields only; private ones stay unset.
		foreach(FieldInfo field in component.GetType().GetFields()) {
			if(field.FieldType == typeof(Material)) {
				field.SetValue(component, new Material(field.Name));
			}
			if(field.FieldType == typeof(AudioClip)) {
				field.SetValue(component, new AudioClip(field.Name));
			}
		}
	}
}
