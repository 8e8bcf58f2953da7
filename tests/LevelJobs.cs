/*
 * Plays level 2 from the menu through scripted look input and checks its rules. The cube scramble
 * repeats, look input orbits the rig and shifts every cube, and turning the view back to its start
 * locks every cube and wins. The result is written to PlayerPrefs before the menu returns.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class LevelJobs {
	// Level 2, picked from the menu with look input; ready once 2 s have passed.
	static CameraScript Level2(string prefs = null, bool ready = true) {
		Menu(prefs);
		// The two holds pan onto the level 2 tile and 2.6 s loads the level. The last wait sets
		// whether the test begins inside or after the first 2 s.
		Run("hold LookX 1 0.76", "hold LookY 1 0.4", "wait 2.6", ready ? "wait 2" : "wait 0");
		Assert.Equal(2, Application.loadedLevel);
		return Find("Player").GetComponent<CameraScript>();
	}

	// Turns about the rig's Y and then its X axis, each in that many frames, until the view is back
	// where the level started; the X turn then goes on for `beyond` frames more.
	static void TurnBack(int frames, int beyond = 0) {
		var d = Quaternion.Inverse(Find("Rig").rotation) * Vector3.forward;
		// Each angle becomes degrees, is halved because an input of 1 turns 2° per frame, and is
		// spread over the frames. For example, d = (1, 0, 0) gives atan2 = π/2, then 45, and 0.9
		// per frame over 50 frames.
		double x = Math.Asin(-d.y) * 90 / Math.PI / frames, y = Math.Atan2(d.x, d.z) * 90 / Math.PI / frames;
		// Each hold lasts frames × 0.02 s. Invariant keeps a dot as the decimal separator in any
		// culture.
		Run(FormattableString.Invariant($"hold LookX {y} {frames * 0.02}"), FormattableString.Invariant($"hold LookY {-x} {(frames + beyond) * 0.02}"));
	}

	// The rig's turn and every cube's position.
	static string Scramble() => Find("Rig").eulerAngles + " " + string.Join(" ", All<Cube>().Select(c => c.transform.position));

	[Fact]
	public void TheScrambleRepeatsAndLookInputOrbitsMovingEveryCubeAndAddingUpTheScore() {
		var player = Level2(ready: false);
		var start = Scramble();
		Assert.False(player.transform.GetChild(0).gameObject.active);
		Assert.True(Screen.lockCursor);
		// Every cube starts away from its slot, which is its parent transform.
		Assert.All(All<Cube>(), c => Assert.NotEqual(c.transform.parent.position.ToString(), c.transform.position.ToString()));
		Run("hold LookX 1 1");
		// Look input within the first 2 s moves neither the rig nor the cubes.
		Assert.Equal(start, Scramble());
		player = Level2(ready: false);
		Assert.Equal(start, Scramble());
		Run("wait 2");
		var (rig, cube) = (Find("Rig").position, All<Cube>()[0]);
		var from = cube.transform.position;
		Run("hold LookX 1 0.5");
		var change = Find("Rig").position - rig;
		Assert.Equal(15, (Find("Rig").position - Find("Center").position).magnitude, 3);
		// 25 frames of 2° on the 15-unit orbit, each a chord of 2 × 15 × sin 1°, give about 13.09.
		Assert.Equal(25 * 30 * Math.Sin(Math.PI / 180), player.Movement, 3);
		// Each axis of the rig's move shifts the cube along that axis's offset vector.
		Assert.Equal((from + cube.xOffset * change.x + cube.yOffset * change.y + cube.zOffset * change.z).ToString(), cube.transform.position.ToString());
	}

	[Fact]
	public void TurningBackLocksEveryCubeThenTheRecordIsSavedTheNextLevelOpensAndTheMenuReturns() {
		var prefs = Path.GetTempFileName();
		var player = Level2(prefs);
		TurnBack(50);
		// Fifty frames turn the view back slowly enough for every cube to lock.
		Assert.All(All<Cube>(), c => Assert.True(c.Locked));
		Assert.True(player.Won);
		Assert.Equal(player.Movement, PlayerPrefs.GetFloat("Level 2"));
		Assert.Equal(2, PlayerPrefs.GetInt("UnlockedLevels"));
		Run("wait 1.5");
		Assert.Equal(3, All<AudioObject>().Count(s => s.audio.clip.name.StartsWith("grow")));
		Run("wait 0.5");
		Assert.Equal("New Personal Record\n" + (int)player.Movement, Find("Text").GetComponent<TextMesh>().text);
		Assert.Equal(26, All<Cube>()[0].transform.parent.localScale.y, 3);
		Run("wait 4.6");
		// After 6.6 s in all the menu is back, with the rig over the level 2 tile and level 3
		// shown.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(7.5f, Find("Rig").position.x);
		Assert.True(Find("Level 3").GetComponent<LevelSelect>().visible.gameObject.active);
		Assert.Equal("" + (int)player.Movement, Find("Level 2").GetComponent<LevelSelect>().text.text);
		Assert.Equal("2", File.ReadAllLines(prefs).Single(l => l.StartsWith("UnlockedLevels=")).Split('=')[1]);
	}

	[Fact]
	public void NoLockInTheFirstTwoSecondsNorWhileTheViewSweepsFastThroughTheStart() {
		Level2(ready: false);
		var cube = All<Cube>()[0];
		var away = cube.transform.position;
		cube.transform.position = cube.transform.parent.position;
		Run("wait 1.5");
		Assert.False(cube.Locked);
		cube.transform.position = away;
		Run("wait 1");
		// Two frames of yaw and ten of pitch sweep past the start with MouseMove above 2, and no
		// cube locks.
		TurnBack(2, 8);
		Assert.All(All<Cube>(), c => Assert.False(c.Locked));
		Assert.True(Find("Player").GetComponent<CameraScript>().MouseMove > 2);
	}

	[Fact]
	public void ALockedCubeUnlocksWhenItsCentreLeavesTheSlot() {
		Level2();
		var cube = All<Cube>()[0];
		cube.transform.position = cube.transform.parent.position;
		Run("wait 0.02");
		Assert.True(cube.Locked);
		Run("hold LookX 1 1");
		Assert.False(cube.Locked);
		Assert.Equal(cube.collider.position.ToString(), cube.transform.position.ToString());
		Assert.NotEqual(cube.transform.parent.position.ToString(), cube.transform.position.ToString());
	}

	[Fact]
	public void AWorseScoreKeepsTheRecordAndAnEarlierLevelKeepsUnlockedLevels() {
		var prefs = Path.GetTempFileName();
		File.WriteAllText(prefs, "UnlockedLevels=5\nLevel 2=1\n");
		// Lower movement ranks better, so the stored 1 stays as the record and the stored count of
		// 5 is not lowered to 2.
		var player = Level2(prefs);
		TurnBack(50);
		Assert.True(player.Won);
		Run("wait 2");
		Assert.Equal("" + (int)player.Movement, Find("Text").GetComponent<TextMesh>().text);
		Assert.Equal(1, PlayerPrefs.GetFloat("Level 2"));
		Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevels"));
	}

	[Fact]
	public void TheViewZoomsOutWhileASlotIsOutOfViewAndBackOnceAllAreWellInside() {
		Level2();
		var start = Scramble();
		var slot = All<Cube>()[0].transform.parent;
		float Distance() => (Find("Rig").position - Find("Center").position).magnitude;
		slot.position += new Vector3(0, 40, 0);
		Run("wait 0.2");
		// Within 0.2 s of the slot leaving view, the rig backs out from 15 to 19–20 units.
		Assert.InRange(Distance(), 19, 20);
		slot.position -= new Vector3(0, 40, 0);
		Run("wait 0.5");
		Assert.Equal(15, Distance(), 3);
		// Left while zoomed out, the level starts again with the same scramble and no first-frame move.
		slot.position += new Vector3(0, 40, 0);
		// The rig returns over the level 2 tile in x, so only LookY is needed to pick it again.
		Run("wait 0.2", "press escape", "wait 8.5", "hold LookY 1 0.4", "wait 2.6");
		Assert.Equal(start, Scramble());
		Run("wait 2");
		Assert.Equal(0, Find("Player").GetComponent<CameraScript>().Movement, 3);
	}

	[Fact]
	public void EscapeInALevelReturnsToTheMenuWithNothingStored() {
		Level2();
		Run("press escape", "wait 6.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(PlayerPrefs.stored);
	}
}
