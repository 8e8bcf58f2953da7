/*
 * Drives the level menu with look input, or sets the rig's position directly, and checks what gets
 * picked, where the view stops, which levels and scores show, and how the music, sound and escape
 * controls behave.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuJobs {
	static void Aim(float x, float y) => Find("Rig").position = new Vector3(x, y, -10);

	static string Material(string name) => Find(name).GetComponent<Renderer>().sharedMaterial.name;

	[Fact]
	public void LookInputPansOntoAnUnlockedLevelWhichPlaysItsSoundAndLoadsWithCameraScriptInCharge() {
		Menu();
		Run("hold LookX 1 0.76", "hold LookY 1 0.4");
		Assert.Equal("grow Yellow", Assert.Single(All<AudioObject>()).audio.clip.name);
		Run("wait 2.6");
		Assert.Equal(2, Application.loadedLevel);
		Assert.NotNull(Find("Center"));
		var player = Find("Player");
		Assert.False(player.GetComponent<MenuCameraScript>().enabled);
		Assert.True(player.GetComponent<CameraScript>().enabled);
	}

	[Fact]
	public void NothingIsPickedInTheFirstTwoSecondsNorALockedLevel() {
		Start();
		// 5.6 + 1.8 = 7.4 s is short of the 7.6 s that Menu waits, so resting on the level 2 tile
		// picks nothing.
		Run("wait 5.6");
		Aim(7.5f, 2.5f);
		Run("wait 1.8");
		Assert.Empty(All<AudioObject>());
		Aim(7.5f, -0.5f);
		Run("wait 3");
		Assert.Empty(All<AudioObject>());
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void TheViewStopsAtItsBounds() {
		var rig = Menu();
		Run("hold LookX 10 2", "hold LookY 10 1");
		// Input far past the edges stops at x 35.25, y 6 and at x -2, y -4.
		Assert.Equal("(35.25, 6.00, -10.00)", rig.position.ToString());
		Run("hold LookX -10 2", "hold LookY -10 1");
		Assert.Equal("(-2.00, -4.00, -10.00)", rig.position.ToString());
	}

	[Fact]
	public void ClearedLevelsShowWithTheirScoresAndTheTotalOnceAllTwelveAre() {
		var prefs = Path.GetTempFileName();
		// Levels 2 to 13 score l.5 and each shows truncated. Level 13 reads 13 and the total reads
		// 2 + … + 13 = 90, not the raw 96.
		File.WriteAllLines(prefs, new[] { "UnlockedLevels=13" }.Concat(Enumerable.Range(2, 12).Select(l => $"Level {l}={l}.5")));
		Menu(prefs);
		Assert.Equal(12, All<LevelSelect>().Count(l => l.visible.gameObject.active && !l.transparent.gameObject.active));
		Assert.Equal("13", Find("Level 13").GetComponent<LevelSelect>().text.text);
		Assert.Equal("90", Find("TotalScore").GetComponent<TextMesh>().text);
		File.WriteAllText(prefs, "UnlockedLevels=4\nLevel 2=3\n");
		Menu(prefs);
		// With UnlockedLevels=4, levels 2 to 5 are unlocked, and no total appears.
		Assert.Equal(new[] { 2, 3, 4, 5 }, All<LevelSelect>().Where(l => l.Unlocked && l.visible.gameObject.active).Select(l => l.level));
		Assert.Null(Find("TotalScore"));
	}

	[Fact]
	public void TheRayOnMusicFlipsItOnceAndStopsOrStartsTheMusic() {
		Menu();
		var music = Find("Player").audio;
		Aim(0, 4);
		// Resting on Music for 0.48 s flips it once; it flips again only after the ray leaves and
		// returns.
		Run("wait 0.48");
		Assert.Equal("Gray", Material("Music"));
		Assert.False(music.isPlaying);
		Aim(0, 1);
		Run("wait 0.1");
		Aim(0, 4);
		Run("wait 0.1");
		Assert.Equal("Score", Material("Music"));
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void AfterTheSoundsToggleNoEffectPlaysAndAFreshMenuShowsItOff() {
		Menu();
		Aim(0, -2);
		Run("wait 0.1");
		Assert.Equal("Gray", Material("Sounds"));
		Run("wait 0.5");
		Aim(7.5f, 2.5f);
		Run("wait 0.1");
		Assert.Empty(All<AudioObject>());
		Run("wait 4.5", "press escape", "wait 6.6");
		Assert.Equal(1, Application.loadedLevel);
		Run("wait 0.1");
		Assert.Equal("Gray", Material("Sounds"));
	}

	[Fact]
	public void EscapeInTheMenuQuits() {
		Menu();
		// Escape in the menu sets Application.quit within 1 s.
		Run("press escape", "wait 1");
		Assert.True(Application.quit);
	}
}
