// The host's part, as Unity's editor and player would do it: builds the scene in code, runs the stand-in
// engine's loop and takes typed keys from standard input, the characters of a line held together for one
// step. With the argument "gizmos" it draws the path as the editor does and ends.
using System;
using UnityEngine;

static class Program {
	const int FramesPerLine = 50;

	static void Main (string[] args) {
		GameObject player = BuildScene();
		if (args.Length > 0 && args[0] == "gizmos") {
			Engine.DrawGizmos();
			return;
		}
		string line;
		while ((line = Console.ReadLine()) != null) {
			// A letter is held by its lower-case code, any other character by its own code.
			KeyCode[] keys = Array.ConvertAll(line.ToCharArray(), c => (KeyCode)char.ToLowerInvariant(c));
			for (int i = 0; i < FramesPerLine; i++) {
				// Released in the step's last frame, so the next line presses its keys anew.
				if (!Engine.Frame(i < FramesPerLine - 1 ? keys : new KeyCode[0])) return;
			}
			Console.WriteLine(Text("ScoreText") + " " + Text("TimeText") + " player " + player.transform.position);
			foreach (GameObject target in GameObject.FindGameObjectsWithTag("Target")) {
				Console.WriteLine("  target " + target.GetComponent<TextMesh>().text + " " + target.transform.position);
			}
		}
	}

	static string Text (string name) {
		return GameObject.Find(name).GetComponent<TextMesh>().text;
	}

	static GameObject Make (string name, GameObject parent, Vector3 position, params Type[] components) {
		var go = new GameObject(name, components);
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.position = position;
		return go;
	}

	static GameObject Prefab (string name, params Type[] components) {
		GameObject go = Make(name, null, Vector3.zero, components);
		Engine.MakePrefab(go);
		return go;
	}

	static GameObject BuildScene () {
		GameObject player = Make("Player", null, Vector3.zero, typeof(Rigidbody), typeof(AudioSource), typeof(LetterLauncher), typeof(PlayerMotionDriver));
		player.rigidbody.useGravity = false;
		Make("CameraLeft", player, new Vector3(-0.03f, 0, 0), typeof(Camera), typeof(OVRImageEffectBase));
		Make("CameraRight", player, new Vector3(0.03f, 0, 0), typeof(Camera), typeof(OVRImageEffectBase));

		var launcher = player.GetComponent<LetterLauncher>();
		launcher.launchPositionLeft = Make("LaunchLeft", player, new Vector3(-1, -1, 1));
		launcher.launchPositionRight = Make("LaunchRight", player, new Vector3(1, -1, 1));
		launcher.lockingArea = Make("LockingArea", player, new Vector3(0, 0, 25), typeof(SphereCollider), typeof(LockingScript));
		launcher.lockingArea.GetComponent<SphereCollider>().isTrigger = true;
		launcher.lockingArea.GetComponent<SphereCollider>().radius = 25;

		launcher.letterObject = Prefab("Letter", typeof(TextMesh), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(ShotBehaviour));
		launcher.letterObject.rigidbody.useGravity = false;
		var shot = launcher.letterObject.GetComponent<ShotBehaviour>();
		shot.destroyEffect = Prefab("DestroyEffect", typeof(AudioSource));
		shot.repelSound = new AudioClip();
		shot.hormingVelocity = 50;

		GameObject target = Prefab("Target", typeof(TextMesh), typeof(Rigidbody), typeof(SphereCollider), typeof(TargetBehaviour));
		target.tag = "Target";
		target.GetComponent<SphereCollider>().radius = 3;
		target.GetComponent<TargetBehaviour>().isLockableTarget = true;
		target.GetComponent<TargetBehaviour>().effectLetter = Prefab("EffectLetter", typeof(TextMesh), typeof(Rigidbody), typeof(EffectLetterBehaviour));
		Prefab("PointBillboard", typeof(TextMesh), typeof(Rigidbody), typeof(PointBillboardBehaviour)).GetComponent<PointBillboardBehaviour>().initialVelocity = Vector3.up * 5;

		// The path: straight ahead, then a Bezier bend to the end point.
		GameObject wayPoints = Make("WayPoints", null, Vector3.zero, typeof(WayPointParameters));
		wayPoints.GetComponent<WayPointParameters>().upsideObject = Make("Up", wayPoints, Vector3.up * 10);
		WayPoint("P1", wayPoints, new Vector3(0, 0, 30), WayPointParameters.PointType.WayPoint, 15);
		WayPoint("P2", wayPoints, new Vector3(15, 0, 45), WayPointParameters.PointType.ControlPoint, 0);
		WayPoint("P3", wayPoints, new Vector3(30, 0, 45), WayPointParameters.PointType.EndPoint, 15);
		var driver = player.GetComponent<PlayerMotionDriver>();
		driver.wayPoints = wayPoints;
		driver.maxRotationDegree = 90;
		driver.timeManagerObject = Make("TimeManager", null, Vector3.zero, typeof(TimeManager));

		Make("ScoreText", null, Vector3.zero, typeof(TextMesh), typeof(ScoreCounter));
		Make("TimeText", null, Vector3.zero, typeof(TextMesh), typeof(TimeCounter));
		Make("TargetMark", null, Vector3.zero);
		Make("Quit", null, Vector3.zero, typeof(QuitCode));

		// One spawner of each kind below the player's way ahead, a second apart.
		foreach (TargetLetterSpawner.SpawnType type in Enum.GetValues(typeof(TargetLetterSpawner.SpawnType))) {
			var spawner = Make(type.ToString(), player, new Vector3(-10 + 10 * (int)type, -10, 25), typeof(TargetLetterSpawner)).GetComponent<TargetLetterSpawner>();
			spawner.spawnType = type;
			spawner.targetLetter = target;
			spawner.spawnInterval = 3;
			spawner.spawnPhaseShift = 2 - (int)type;
			spawner.initialVelocity = type == TargetLetterSpawner.SpawnType.LaunchingUp ? 10 : 2;
		}
		Make("Chaser", null, new Vector3(0, 5, -30), typeof(Rigidbody), typeof(HormingMotion)).rigidbody.useGravity = false;
		return player;
	}

	static void WayPoint (string name, GameObject wayPoints, Vector3 position, WayPointParameters.PointType type, float deltaTime) {
		var point = Make(name, wayPoints, position, typeof(WayPointParameters)).GetComponent<WayPointParameters>();
		point.pointType = type;
		point.deltaTime = deltaTime;
	}
}
