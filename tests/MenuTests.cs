/*
 * Xunit tests that drive the menu scenes through the host as a player would, by clicking screen
 * points, sending keys and advancing frames or seconds. Each test starts with Play.Start, which
 * resets the host, writes the given prefs and runs one frame. Results are read back from what the
 * GUI drew, from PlayerPrefs, from Application.loadedLevelName, from host reports and from the
 * host's quit flag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void LevelSelectPlayOpensTheGridAndAnOpenStageLoads()
	{
		Start("menu");
		// The click lands on the button that the test name calls Play, and one more frame lets the
		// level grid draw both unlocked and locked entries.
		Host.Click(566, 392);
		Host.Frame();
		Assert.True(Drew("unlocked") && Drew("locked"));
		Host.Click(364, 52);
		Host.Frame();
		Assert.True(Drew("loading"));
		Assert.Equal("stage 1", Application.loadedLevelName);
	}

	[Fact]
	public void LockedStageDoesNothingAndTheNextPageReachesStage26()
	{
		// The prefs string "stage 26=1" is split at '=' into the key "stage 26" and the value "1",
		// so that stage counts as open before the first frame.
		Start("menu", "stage 26=1");
		Host.Click(566, 392);
		Host.Click(492, 52);
		// Half a second after clicking a locked entry, the scene must still be the menu.
		Host.Wait(0.5f);
		Assert.Equal("menu", Application.loadedLevelName);
		// The x value is the centre of a button one BUTTON_WIDTH wide whose right edge sits at
		// 1270. The long wait lets the page change finish.
		Host.Click(1270 - WheelControl.BUTTON_WIDTH / 2, 360);
		Host.Wait(10);
		Assert.True(Drew("brownse"));
		Host.Click(364, 52);
		Host.Frame();
		Assert.Equal("stage 26", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectLinksSoundAboutAndQuit()
	{
		Start("menu");
		float bw = WheelControl.BUTTON_WIDTH, x = 1270 - bw / 2;
		Host.Click(714, 392);
		Host.Click(566, 466);
		Host.Click(x, 30 + 2.5f * bw);
		Host.Click(x, 10 + bw / 2);
		// After these clicks the "soundOn" pref reads 1 and the listener is muted.
		Assert.Equal(1, PlayerPrefs.GetInt("soundOn"));
		Assert.Equal(0, AudioListener.volume);
		Host.Wait(5);
		// Reloading the menu shows that the muted state survives a scene load, since it is read
		// back from the pref.
		Application.LoadLevel("menu");
		Host.Wait(0.1f);
		Assert.True(Drew("soundOff"));
		Assert.Equal(0, AudioListener.volume);
		Host.Click(x, 20 + 1.5f * bw);
		Host.Click(676, 305);
		Host.Click(676, 365);
		// The five clicks since the start each reported one url.
		Assert.Equal(5, Host.Reports.Count(r => r.StartsWith("url ")));
		Host.Click(676, 425);
		Host.Frame();
		Assert.True(Drew("playTexture"));
		Host.Key(KeyCode.Escape);
		Assert.True(Host.HasQuit);
		// Start resets the host and clears the quit flag, so the second quit is checked on its
		// own.
		Start("menu");
		Host.Click(714, 466);
		Assert.True(Host.HasQuit);
	}

	[Fact]
	public void LoaderLoadsTheSceneNamedByLevelName()
	{
		// The pref value "Stage 2" loads the scene "stage 2". Without the pref, the loader falls
		// back to "menu".
		Start("LoadingScene", "LevelName=Stage 2");
		Assert.Equal("stage 2", Application.loadedLevelName);
		Assert.True(Drew("loading"));
		Start("LoadingScene");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void StartMenuTogglesSoundAndInversionShowsHiScoreAndPlays()
	{
		Start("MainMenu", "score=7");
		Assert.True(Drew("HI SCORE 7"));
		AudioSource music = Get<AudioSource>("musicHolder");
		Host.Click(720, 265);
		// The first click sets "sound" to 1 and stops the music. The second click starts it again.
		Assert.Equal(1, PlayerPrefs.GetInt("sound"));
		Assert.False(music.isPlaying);
		Host.Click(720, 265);
		Assert.True(music.isPlaying);
		Host.Click(720, 325);
		Assert.Equal(-1, PlayerPrefs.GetInt("inverted"));
		Host.Click(560, 325);
		Host.Click(560, 385);
		Host.Click(560, 365);
		Host.Click(720, 365);
		Host.Click(560, 425);
		Assert.Equal(3, Host.Reports.Count(r => r.StartsWith("url ")));
		Host.Click(560, 445);
		Assert.True(Host.HasQuit);
		Host.Click(560, 265);
		Host.Frame();
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void LoadingScreenAsksOnceForTheGameScene()
	{
		Start("Loading");
		Host.Wait(0.5f);
		Assert.True(Drew("Loading..."));
		// Exactly one report after half a second shows that the loading screen asks for the scene
		// only once, not every frame.
		Assert.Equal(1, Host.Reports.Count(r => r == "unknown scene GameScene"));
	}
}
