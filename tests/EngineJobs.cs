/*
 * Drives the whole game from its first scene with input lines and checks it against exact numbers:
 * the title's timing and scene change, the life of sound objects, and the menu's random animation
 * phases and speeds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class EngineJobs {
	[Fact]
	public void TitleGrowsThenStripesRunAndTheMenuLoadsAtFiveAndAHalfSeconds() {
		Start();
		Run("wait 1");
		Assert.Equal(new Vector3(1, 0.66215f, 1).ToString(), Find("Title").localScale.ToString());
		Assert.Equal("(-0.50, 1.33, -5.00)", Find("Logo").position.ToString());
		Run("wait 1.9");
		Assert.Empty(All<Plane>());
		Run("wait 2.5");
		Assert.Equal(21, All<Plane>().Length);
		Assert.Equal(0, Find("Title").localScale.x);
		Assert.Equal(0, Application.loadedLevel);
		Run("wait 0.2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("(0.00, 1.00, -10.00)", Find("Rig").position.ToString());
		Run("wait 5");
		Assert.Empty(All<Plane>());
	}

	[Fact]
	public void PlaySoundMakesOneSoundObjectAClipThatEndsRemovesAndNoneWhileSoundsAreOff() {
		Start();
		var player = Find("Player").GetComponent<CameraScript>();
		player.PlaySound(0);
		// The second call, made while the first clip still plays, adds no second object.
		player.PlaySound(0);
		Assert.Single(All<AudioObject>());
		player.PlaySound(1);
		Assert.Equal(2, All<AudioObject>().Length);
		// Both clips are 0.5 s long as set in Game.Title, so 0.6 s outlasts them.
		Run("wait 0.6");
		Assert.Empty(All<AudioObject>());
		CameraScript.playSounds = false;
		player.PlaySound(0);
		Assert.Empty(All<AudioObject>());
	}

	[Fact]
	public void MenuShowsTheTextsAndAnimatesItemsAndToysAtRandomPhaseAndSpeed() {
		var prefs = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(prefs, "UnlockedLevels=13\n");
		Start(prefs);
		Run("wait 5.6");
		Assert.Contains("spatial awareness", Find("Description").GetComponent<TextMesh>().text);
		Assert.Contains("Thank you for playing!", Find("Credits").GetComponent<TextMesh>().text);
		var items = All<LevelAnimation>().Select(l => l.animation).ToArray();
		Assert.Equal(12, items.Length);
		Assert.All(items, a => Assert.InRange(a["LevelSelect"].time, 0, a.clip.length));
		// Twelve distinct times mean no two items share a phase.
		Assert.Equal(12, items.Select(a => a["LevelSelect"].time).Distinct().Count());
		var toys = All<ToysAnimation>().Select(t => t.animation[t.animation.clip.name].speed).ToArray();
		Assert.Equal(12, toys.Length);
		Assert.All(toys, speed => Assert.InRange(speed, 1, 5));
		Assert.Equal(12, toys.Distinct().Count());
	}
}
