using System;
using UnityEngine;
using Xunit;

// The engine is static: tests run one at a time, each from a cleared engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Game {
	protected Game () {
		Engine.Clear();
	}

	protected static GameObject Make (string name, Vector3 position, params Type[] components) {
		var go = new GameObject(name, components);
		go.transform.position = position;
		return go;
	}

	protected static GameObject Child (string name, GameObject parent, Vector3 position, params Type[] components) {
		GameObject go = Make(name, position, components);
		go.transform.parent = parent.transform;
		return go;
	}

	protected static GameObject Prefab (string name, params Type[] components) {
		GameObject go = Make(name, Vector3.zero, components);
		Engine.MakePrefab(go);
		return go;
	}

	protected static void Run (int frames, params KeyCode[] keys) {
		for (int i = 0; i < frames; i++) Engine.Frame(keys);
	}

	// Holds the key while the letter flies, then lets it go.
	protected static void Fire (params KeyCode[] keys) {
		Run(40, keys);
		Run(1);
	}

	protected static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.01f) {
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
	}

	protected static string Text (GameObject go) {
		return go.GetComponent<TextMesh>().text;
	}

	// The player with its cameras, launch points, a locking area around it, the score and the letter.
	protected static GameObject Player () {
		GameObject player = Make("Player", Vector3.zero, typeof(Rigidbody), typeof(AudioSource), typeof(LetterLauncher));
		player.rigidbody.useGravity = false;
		var launcher = player.GetComponent<LetterLauncher>();
		Child("CameraLeft", player, Vector3.zero);
		Child("CameraRight", player, Vector3.zero);
		launcher.launchPositionLeft = Child("Left", player, new Vector3(-1, 0, 0));
		launcher.launchPositionRight = Child("Right", player, new Vector3(1, 0, 0));
		launcher.lockingArea = Child("Area", player, Vector3.zero, typeof(SphereCollider), typeof(LockingScript));
		var area = launcher.lockingArea.GetComponent<SphereCollider>();
		area.isTrigger = true;
		area.radius = 200;
		Make("TargetMark", Vector3.zero);
		Make("ScoreText", Vector3.zero, typeof(TextMesh), typeof(ScoreCounter));
		launcher.letterObject = Prefab("Letter", typeof(TextMesh), typeof(Rigidbody), typeof(SphereCollider), typeof(AudioSource), typeof(ShotBehaviour));
		launcher.letterObject.tag = "Letter";
		launcher.letterObject.rigidbody.useGravity = false;
		var shot = launcher.letterObject.GetComponent<ShotBehaviour>();
		shot.hormingVelocity = 50;
		shot.repelSound = new AudioClip();
		shot.destroyEffect = Prefab("Effect", typeof(AudioSource));
		GameObject board = Prefab("PointBillboard", typeof(TextMesh), typeof(Rigidbody), typeof(PointBillboardBehaviour));
		board.tag = "Billboard";
		board.GetComponent<PointBillboardBehaviour>().life = 10;
		return player;
	}

	// A lockable target carrying the text, standing still.
	protected static GameObject Target (string text, Vector3 position) {
		GameObject target = Make("Target", position, typeof(TextMesh), typeof(SphereCollider), typeof(TargetBehaviour));
		target.tag = "Target";
		target.GetComponent<TextMesh>().text = text;
		target.GetComponent<SphereCollider>().radius = 3;
		target.GetComponent<TargetBehaviour>().isLockableTarget = true;
		return target;
	}

	// A rider on a path from the origin: straight to (0,0,10) in 1 s, then bent by a control point to an
	// end point in 1 s; the points are made out of name order, and the head's upside object lies along +x.
	protected static PlayerMotionDriver Rider (GameObject timeManager) {
		GameObject player = Make("Player", Vector3.zero, typeof(Rigidbody), typeof(PlayerMotionDriver));
		player.rigidbody.useGravity = false;
		GameObject head = Make("WayPoints", Vector3.zero, typeof(WayPointParameters));
		head.GetComponent<WayPointParameters>().upsideObject = Make("Up", new Vector3(1, 0, 0));
		Point(head, "C", new Vector3(20, 0, 20), WayPointParameters.PointType.EndPoint, 1);
		Point(head, "A", new Vector3(0, 0, 10), WayPointParameters.PointType.WayPoint, 1);
		Point(head, "B", new Vector3(0, 0, 20), WayPointParameters.PointType.ControlPoint, 0);
		var driver = player.GetComponent<PlayerMotionDriver>();
		driver.wayPoints = head;
		driver.timeManagerObject = timeManager;
		driver.maxRotationDegree = 10000;
		return driver;
	}

	static void Point (GameObject head, string name, Vector3 position, WayPointParameters.PointType type, float deltaTime) {
		var point = Child(name, head, position, typeof(WayPointParameters)).GetComponent<WayPointParameters>();
		point.pointType = type;
		point.deltaTime = deltaTime;
	}
}
