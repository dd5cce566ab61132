/*
 * Builds spawners, counters, a time manager, a path-riding player, a chaser, effects and quit and
 * image-effect components on bare objects, and checks each one's behaviour over counted frames
 * through the shared Game base. The first tests share small helpers. Spawner names and configures
 * a TargetLetterSpawner, TargetPrefab supplies the tagged prefab that spawners launch, and Targets
 * lists live targets sorted by x so that results can be matched to the spawner that made them. The
 * timing checks rest on 50 frames per second, as the score and time tests show.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;
using SpawnType = TargetLetterSpawner.SpawnType;

public class WorldTests : Game {
	/// <summary>
	/// The object is named after the spawn type, and the caller chooses its position.
	/// </summary>
	static TargetLetterSpawner Spawner (SpawnType type, Vector3 position, GameObject target) {
		var spawner = Make(type.ToString(), position, typeof(TargetLetterSpawner)).GetComponent<TargetLetterSpawner>();
		spawner.spawnType = type;
		spawner.targetLetter = target;
		return spawner;
	}

	static GameObject TargetPrefab () {
		GameObject target = Prefab("Target", typeof(TextMesh), typeof(Rigidbody), typeof(TargetBehaviour));
		target.tag = "Target";
		return target;
	}

	/// <summary>
	/// Spawners are placed 100 apart along x, so sorting by x lines the array up with the enum
	/// order as long as targets stay near their spawner.
	/// </summary>
	static GameObject[] Targets () {
		return GameObject.FindGameObjectsWithTag("Target").OrderBy(t => t.transform.position.x).ToArray();
	}

	[Fact]
	public void SpawnersLaunchTargetsAfterTheirDelayOnTheirIntervalForTheirLife () {
		GameObject target = TargetPrefab();
		foreach (SpawnType type in Enum.GetValues(typeof(SpawnType))) {
			var spawner = Spawner(type, new Vector3(100 * (int)type, 0, 0), target);
			spawner.activationDelay = 1;
			spawner.spawnInterval = 2;
			spawner.spawnPhaseShift = 0.5f;
			spawner.targetLife = 1;
		}
		int frames = 0;
		// The loop counts frames until the first target appears. 124 to 127 frames is about 2.5 s
		// at 50 frames per second.
		for (; Targets().Length == 0; frames++) Engine.Frame();
		Assert.InRange(frames, 124, 127);
		GameObject[] spawned = Targets();
		Assert.Equal(3, spawned.Length);
		// The first type launches at speed 20 under gravity and within 60° of straight up, since
		// its y velocity must be at least 20 cos 60° = 10.
		Rigidbody up = spawned[0].rigidbody;
		Near(new Vector3(0, 2.5f, 0), spawned[0].transform.position);
		Assert.Equal(20, up.velocity.magnitude, 3);
		Assert.InRange(up.velocity.y, 20 * Math.Cos(Math.PI / 3) - 0.01, 20.01);
		Assert.True(up.useGravity);
		// The other two types launch straight up at 20, and the first of them has no gravity.
		Assert.All(spawned.Skip(1), t => Near(new Vector3(0, 20, 0), t.rigidbody.velocity));
		Assert.False(spawned[1].rigidbody.useGravity);
		Assert.Single(Text(spawned[1]));
		Assert.Equal(10 * Text(spawned[2]).Length, spawned[2].GetComponent<TargetBehaviour>().point);
		// 51 more frames is just over the 1 s targetLife, so all targets are gone. At 101 frames,
		// about the 2 s spawnInterval, a new set of three appears.
		Run(51);
		Assert.Empty(Targets());
		Run(50);
		Assert.Equal(3, Targets().Length);
	}

	[Fact]
	public void SpawnedLettersAndWordsStayInRangeAndWIsWorthFiveHitsAndTenfoldPoints () {
		GameObject target = TargetPrefab();
		foreach (SpawnType type in new[] { SpawnType.Liner, SpawnType.MultiLetters }) {
			var spawner = Spawner(type, Vector3.zero, target);
			// With an interval of one frame's delta, each type spawns on about every frame for 200
			// frames.
			spawner.spawnInterval = Time.deltaTime;
			// This seed's first value is exactly 1.
			Random.seed = 24917099;
			Run(200);
			spawner.enabled = false;
		}
		foreach (GameObject t in Targets()) {
			var tb = t.GetComponent<TargetBehaviour>();
			Assert.Matches("^[A-Z]+$", Text(t));
			// W gets 5 hit points and 100 points. Every other word gets 1 hit point and 10 points
			// per letter.
			Assert.Equal(Text(t) == "W" ? 5 : 1, tb.hitPoint);
			Assert.Equal(Text(t) == "W" ? 100 : 10 * Text(t).Length, tb.point);
		}
		Assert.Contains(Targets(), t => Text(t) == "W");
	}

	[Fact]
	public void TheScoreCountsUpAFrameAtATimeWithARatePerMinuteOverTenSeconds () {
		GameObject text = Make("ScoreText", Vector3.zero, typeof(TextMesh), typeof(ScoreCounter));
		var score = text.GetComponent<ScoreCounter>();
		Run(1);
		for (int second = 0; second < 12; second++) {
			score.addScore(1);
			Run(50);
		}
		// Twelve adds come one second apart. The last ten seconds hold 10 points, and 10 × 6 gives
		// a rate of 60 per minute.
		Assert.Equal("SCORE:12 RATE:60", Text(text));
		score.addScore(30);
		Run(10);
		// Only 10 frames have passed since the 30 was added, so the display has counted up just 10
		// of it.
		Assert.StartsWith("SCORE:22 ", Text(text));
	}

	[Fact]
	public void TheRoundEndsWhenTheTimeReachesZero () {
		var manager = Make("TimeManager", Vector3.zero, typeof(TimeManager)).GetComponent<TimeManager>();
		manager.readyTime = 0;
		GameObject text = Make("TimeText", Vector3.zero, typeof(TextMesh), typeof(TimeCounter));
		text.GetComponent<TimeCounter>().timeLimit = 3;
		Run(1);
		Assert.Equal("TIME:3", Text(text));
		Run(149);
		Assert.Equal("TIME:1", Text(text));
		Assert.Equal(TimeManager.GameState.Playing, manager.State);
		Run(10);
		Assert.Equal("TIME:0", Text(text));
		// Reaching zero switches the manager to Ending, and the display then stays at 0 rather
		// than going negative.
		Assert.Equal(TimeManager.GameState.Ending, manager.State);
		Run(100);
		Assert.Equal("TIME:0", Text(text));
	}

	[Fact]
	public void OnlyPlayingMovesThePlayerAndElapsedCountsFromPlay () {
		var manager = Make("TimeManager", Vector3.zero, typeof(TimeManager)).GetComponent<TimeManager>();
		manager.readyTime = 1;
		Transform player = Rider(manager.gameObject).transform;
		// At 49 frames, about 0.98 s, the state is still Ready and the player has not moved.
		Run(49);
		Assert.Equal(TimeManager.GameState.Ready, manager.State);
		Near(Vector3.zero, player.position);
		// By 75 frames, 1.5 s, the state is Playing and the player has covered about 5 along z.
		Run(26);
		Assert.Equal(TimeManager.GameState.Playing, manager.State);
		// Play began one ready time after Start, which ran at 0.02 s.
		Assert.Equal(1.5f - 1.02f, manager.Elapsed, 2);
		Near(new Vector3(0, 0, 5), player.position, 0.3f);
		// Ending: the path no longer steers, so the player is neither bent nor stopped by it.
		manager.State = TimeManager.GameState.Ending;
		Run(100);
		Near(player.position.z * Vector3.forward, player.position);
		Assert.InRange(player.position.z, 24, 26);
	}

	[Fact]
	public void ThePlayerRidesStraightAndBezierSegmentsOnTimeAndStopsAtTheEnd () {
		PlayerMotionDriver driver = Rider(Make("Clock", Vector3.zero));
		Transform player = driver.transform;
		Run(26);
		// After 26 frames the player is at (0, 0, 5), tilted so that its up lies halfway between
		// +x and +y.
		Near(new Vector3(0, 0, 5), player.position);
		Near(new Vector3(1, 1, 0).normalized, player.up, 0.02f);
		// Giving way point C a look object makes the player turn to face that object on the
		// following stretch.
		GameObject.Find("C").GetComponent<WayPointParameters>().lookingObject = Make("Look", new Vector3(100, 0, 0));
		Run(38);
		Vector3 a = player.position;
		Run(12);
		Vector3 b = player.position;
		Run(12);
		// Arc-length timing: even speed along the curve.
		Assert.Equal((b - a).magnitude, (player.position - b).magnitude, 0.1);
		Near((new Vector3(100, 0, 0) - player.position).normalized, player.forward);
		// By 140 frames the player has stopped at (20, 0, 20), and its rigidbody is kinematic.
		Run(40);
		Near(new Vector3(20, 0, 20), player.position);
		Assert.True(driver.rigidbody.isKinematic);
	}

	[Fact]
	public void WithoutWayPointsThePlayerIsPushedOnce () {
		PlayerMotionDriver driver = Make("Player", Vector3.zero, typeof(Rigidbody), typeof(PlayerMotionDriver)).GetComponent<PlayerMotionDriver>();
		driver.rigidbody.useGravity = false;
		driver.timeManagerObject = Make("Clock", Vector3.zero);
		driver.initialVelocity = new Vector3(0, 0, 3);
		// Without gravity or way points, the initial velocity of 3 carries the player to z = 3 in
		// 50 frames, or 1 s.
		Run(50);
		Near(new Vector3(0, 0, 3), driver.transform.position);
	}

	[Fact]
	public void TheEditorDrawsSegmentsControlAndUpLinesAndALabelEach () {
		Rider(Make("Clock", Vector3.zero));
		TextWriter console = Console.Out;
		var output = new StringWriter();
		// Console.Out is swapped out to capture the gizmo drawing as text, then put back at once
		// so that later output still reaches the console.
		Console.SetOut(output);
		Engine.DrawGizmos();
		Console.SetOut(console);
		string[] lines = output.ToString().Split('\n');
		// Lines are counted by colour: 11 red and 2 blue, plus one green line from the origin to
		// (1, 0, 0) and two text labels, one of them at (0, 5, 5).
		Assert.Equal(11, lines.Count(l => l.StartsWith("line") && l.Contains("RGBA(1.000, 0.000, 0.000")));
		Assert.Equal(2, lines.Count(l => l.StartsWith("line") && l.Contains("RGBA(0.000, 0.000, 1.000")));
		Assert.Contains("line (0.0, 0.0, 0.0) (1.0, 0.0, 0.0) RGBA(0.000, 1.000, 0.000, 1.000)", lines);
		Assert.Contains("text (0.0, 5.0, 5.0) d10 t1 v10", lines);
		Assert.Equal(2, lines.Count(l => l.StartsWith("text")));
	}

	[Fact]
	public void AChaserAcceleratesTowardThePlayerFacingAway () {
		Make("Player", new Vector3(0, 0, 10));
		GameObject chaser = Make("Chaser", Vector3.zero, typeof(Rigidbody), typeof(HormingMotion));
		chaser.rigidbody.useGravity = false;
		Run(1);
		// After one frame, with the player 10 ahead on z, the chaser moves toward it at 2 while
		// facing -z, away from it.
		Near(new Vector3(0, 0, 2), chaser.rigidbody.velocity);
		Near(new Vector3(0, 0, -1), chaser.transform.forward);
	}

	[Fact]
	public void EffectsLaunchAndEndThemselves () {
		GameObject letter = Make("EffectLetter", Vector3.zero, typeof(EffectLetterBehaviour));
		GameObject board = Make("PointBillboard", Vector3.zero, typeof(Rigidbody), typeof(PointBillboardBehaviour));
		board.rigidbody.useGravity = false;
		board.GetComponent<PointBillboardBehaviour>().initialVelocity = Vector3.up;
		// The board keeps its initial velocity and is gone by frame 55. The letter outlives it and
		// is gone by frame 105.
		Run(45);
		Near(Vector3.up, board.rigidbody.velocity);
		Run(10);
		Assert.True(board == null && letter != null);
		Run(50);
		Assert.True(letter == null);
	}

	[Fact]
	public void EscapeQuits () {
		Application.isEditor = true;
		Make("Quit", Vector3.zero, typeof(QuitCode));
		// With isEditor set, Frame returns true on an ordinary frame and false on the frame where
		// Escape is pressed.
		Assert.True(Engine.Frame());
		Assert.False(Engine.Frame(KeyCode.Escape));
	}

	[Fact]
	public void ImageEffectsDisableThemselvesOnlyWhereUnsupported () {
		var unsupported = Make("CameraLeft", Vector3.zero, typeof(Camera), typeof(OVRImageEffectBase)).GetComponent<OVRImageEffectBase>();
		Run(1);
		// The first effect runs its startup before support is turned on and disables itself. The
		// second sees support and stays enabled.
		SystemInfo.supportsImageEffects = true;
		var supported = Make("CameraRight", Vector3.zero, typeof(Camera), typeof(OVRImageEffectBase)).GetComponent<OVRImageEffectBase>();
		Run(1);
		Assert.False(unsupported.enabled);
		Assert.True(supported.enabled);
	}
}
