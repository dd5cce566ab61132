/*
 * Drives the game frame by frame through the shared Game base to check how the player fires
 * letters, locks onto targets and moves. Each test builds a player and targets, advances frames
 * with keys held or fired, and then checks letter bodies, target marks and text, billboards and
 * the score. Letter picks out a flying letter by its text, and Marked reads any child transform on
 * a target as its lock mark.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : Game {
	/// <summary>
	/// Returns the first match in the order the tag search gives, or null when no "Letter" object
	/// has that text.
	/// </summary>
	static GameObject Letter (string text) {
		return Array.Find(GameObject.FindGameObjectsWithTag("Letter"), l => Text(l) == text);
	}

	/// <summary>
	/// GetComponentsInChildren also returns the target's own Transform, so a count above one means
	/// the target has at least one child.
	/// </summary>
	static bool Marked (GameObject target) {
		return target.GetComponentsInChildren<Transform>().Length > 1;
	}

	[Fact]
	public void EachKeyLaunchesItsLetterFromItsSideWithThePlayersVelocity () {
		GameObject player = Player();
		player.rigidbody.velocity = new Vector3(0, 0, 5);
		Run(1, KeyCode.Q, KeyCode.P);
		GameObject q = Letter("Q"), p = Letter("P");
		Near(GameObject.Find("Left").transform.position + new Vector3(0, 0, 1.5f), q.transform.position);
		Near(GameObject.Find("Right").transform.position + new Vector3(0, 0, 1.5f), p.transform.position);
		// The 55 is the player's 5 plus 50 from the launch, so a letter keeps the player's forward
		// motion.
		Near(new Vector3(0, 0, 55), q.rigidbody.velocity);
		Assert.True(player.audio.isPlaying);
		// At 491 frames the letter still exists, and by 511 frames both letters are gone, so a
		// letter's lifetime ends between those two points.
		Run(490);
		Assert.True(q != null);
		Run(20);
		Assert.True(q == null && p == null);
	}

	[Fact]
	public void TheEarliestEnteredLiveTargetIsLockedAndKeepsItsMarkOnLeaving () {
		Player();
		GameObject first = Target("A", new Vector3(-5, 0, 20));
		Run(1);
		GameObject second = Target("A", new Vector3(0, 0, 20));
		Run(1);
		GameObject third = Target("A", new Vector3(5, 0, 20));
		Run(1);
		Assert.True(Marked(first) && Marked(second) && Marked(third));
		// With the first target destroyed, the second becomes the earliest entered live target, so
		// pressing A locks it. After both targets move far away, only that locked one keeps its
		// mark.
		Object.Destroy(first);
		Run(1);
		Run(1, KeyCode.A);
		second.transform.position = new Vector3(-1000, 0, 0);
		third.transform.position = new Vector3(1000, 0, 0);
		Run(1);
		Assert.True(Marked(second));
		Assert.False(Marked(third));
		// Locked and marked out of range, it comes back into range with its one mark.
		second.transform.position = new Vector3(0, 0, 20);
		Run(1);
		// Two transforms means the target plus one child, so coming back into range does not add a
		// second mark.
		Assert.Equal(2, second.GetComponentsInChildren<Transform>().Length);
	}

	[Fact]
	public void ALockedLetterHomesOnItsTargetAndScores () {
		Player();
		GameObject target = Target("AB", new Vector3(10, 5, 30));
		target.GetComponent<TargetBehaviour>().effectLetter = Prefab("EffectLetter", typeof(TextMesh), typeof(Rigidbody));
		Run(1);
		Fire(KeyCode.A);
		// A hit removes only the leading letter, and each hit adds one to the score.
		Assert.Equal("B", Text(target));
		Assert.Equal("A", Text(GameObject.Find("EffectLetter(Clone)")));
		Assert.True(GameObject.Find("Effect(Clone)").audio.isPlaying);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Letter"));
		Assert.Equal(1, GameObject.Find("ScoreText").GetComponent<ScoreCounter>().Score);
	}

	[Fact]
	public void AWrongLetterIsRepelledTowardTheLeftCamera () {
		Player();
		GameObject target = Target("B", new Vector3(-1, 0, 10));
		Run(1);
		Fire(KeyCode.C);
		GameObject letter = Letter("C");
		Assert.True(letter.rigidbody.velocity.z < 0);
		Assert.NotNull(letter.audio.clip);
		Assert.True(letter.audio.isPlaying);
		Assert.Equal("B", Text(target));
	}

	[Fact]
	public void LettersGoOnlyWhenHitPointsRunOutAndInnerHitsLeaveGaps () {
		Player();
		GameObject w = Target("W", new Vector3(-10, 0, 30)), word = Target("ABA", new Vector3(10, 0, 30));
		w.GetComponent<TargetBehaviour>().hitPoint = 5;
		Run(1);
		// With hitPoint 5, four hits leave W whole and the fifth removes it.
		for (int i = 0; i < 4; i++) Fire(KeyCode.W);
		Assert.Equal("W", Text(w));
		Fire(KeyCode.W);
		Assert.True(w == null);
		Fire(KeyCode.B);
		// Hitting the inner B leaves a space where it was, while a hit on an end letter shortens
		// the word, giving "A A" and then "A".
		Assert.Equal("A A", Text(word));
		Fire(KeyCode.A);
		Assert.Equal("A", Text(word));
		Fire(KeyCode.A);
		Assert.True(word == null);
	}

	[Fact]
	public void AnEmptiedTargetFacingThePlayerLeavesItsPointsOnABillboard () {
		Player();
		GameObject near = Target("A", new Vector3(-20, 0, 30)), far = Target("B", new Vector3(20, 0, 100));
		Run(1);
		// The far target's forward lies along the line from the origin to it, so it points away
		// from the player at the origin.
		Near(new Vector3(20, 0, 100).normalized, far.transform.forward);
		Fire(KeyCode.A, KeyCode.B);
		Assert.True(near == null && far == null);
		GameObject[] boards = GameObject.FindGameObjectsWithTag("Billboard");
		Assert.Equal(2, boards.Length);
		Assert.All(boards, b => Assert.Equal("10", Text(b)));
		Near(Vector3.one, boards[0].transform.localScale);
		// The near target is about 36 units away and keeps scale one. The far one is about 102
		// units away and scales by 102 / 50 ≈ 2.04.
		Near(Vector3.one * (new Vector3(20, 0, 100).magnitude / 50), boards[1].transform.localScale);
		// The 22 is two hits at one point each plus two billboards worth 10 each.
		Assert.Equal(22, GameObject.Find("ScoreText").GetComponent<ScoreCounter>().Score);
	}

	[Fact]
	public void HeldModifiersLetHJKLMoveAndYUTurnThePlayer () {
		GameObject player = Player();
		// J alone leaves the player still. With Space held it moves 10 along z in 50 frames, with
		// LeftShift H moves it 10 along -x, and with RightAlt U turns its forward to +x.
		Run(50, KeyCode.J);
		Near(Vector3.zero, player.transform.position);
		Run(50, KeyCode.Space, KeyCode.J);
		Near(new Vector3(0, 0, 10), player.transform.position);
		Run(50, KeyCode.LeftShift, KeyCode.H);
		Near(new Vector3(-10, 0, 10), player.transform.position);
		Run(50, KeyCode.RightAlt, KeyCode.U);
		Near(new Vector3(1, 0, 0), player.transform.forward);
	}
}
