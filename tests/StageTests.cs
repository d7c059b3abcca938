/*
 * Xunit tests for one stage's shooting loop and outcomes. They aim by dragging the catapult, wind
 * by dragging the wheel and fire with the lever. They then check launch speed and angle, the
 * limits on charge and pitch, and medals and unlocks saved in PlayerPrefs. They also check the
 * failure timer, the result screens and the world-view camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : Play
{
	[Fact]
	public void AimWindAndReleaseThrowTheLoadedStoneAlongTheAim()
	{
		Start("stage 2");
		Drag("catapult", 640, 400, 640, 340);
		// A 60 px upward drag from y 400 gives a pitch of 36 degrees on rotX.
		Assert.Equal(36, Find("rotX").transform.eulerAngles.x, 2);
		Drag("wheel", 640, 300, 640, 360);
		Projectile stone = Get<Projectile>("stone");
		Lever();
		Assert.True(stone.GetIsThrown());
		Assert.Equal(stone.transform, Camera.main.transform.parent);
		Vector3 v = stone.rigidbody.velocity;
		// The expected speed is 70 × (0.2 + 120/780) = 70 × 0.3538 ≈ 24.77, checked to two decimal
		// places.
		Assert.Equal(70 * (0.2f + 120 / 780f), v.magnitude, 2);
		// Because the shot travels toward -z, atan2(v.y, -v.z) gives its elevation, which must
		// equal the 36-degree pitch.
		Assert.Equal(36, Mathf.Rad2Deg * (float)System.Math.Atan2(v.y, -v.z), 1);
		Host.Wait(1);
		Assert.NotNull(Find("cannon ball"));
		Assert.Contains(Host.Gui, d => d.Text == "currcorTexture" && d.Rect.x == 481);
	}

	[Fact]
	public void ChargeAndPitchStayWithinTheirLimits()
	{
		Start("stage 2");
		Drag("catapult", 640, 700, 640, -1000);
		// An extreme upward drag clamps the pitch at 58. An extreme downward drag clamps it at
		// 355, which is -5 wrapped into 0 to 360.
		Assert.Equal(58, Find("rotX").transform.localEulerAngles.x, 2);
		Drag("catapult", 640, -1000, 640, 2000);
		Assert.Equal(355, Find("rotX").transform.localEulerAngles.x, 2);
		Drag("wheel", 640, 0, 640, 3000);
		Lever();
		Host.Wait(0.1f);
		// Even an oversized wind drag keeps the launch speed within 60 to 84 after 0.1 s of
		// flight.
		Assert.InRange(Get<Projectile>("stone").rigidbody.velocity.magnitude, 60, 84);
	}

	[Fact]
	public void KillingEveryGoblinWinsAGoldMedalAndOpensTheNextStage()
	{
		Start("stage 2");
		Shoot();
		Host.Wait(12);
		Assert.True(State.won && !State.failed);
		// The value 3 for the won stage goes with the gold medal. The default of -1 proves that
		// "stage 3" was written as 0 and not left unset.
		Assert.Equal(3, PlayerPrefs.GetInt("stage 2"));
		Assert.Equal(0, PlayerPrefs.GetInt("stage 3", -1));
		Assert.True(Drew("goldMedaTexture"));
		Assert.True(Heard("sound princess 6"));
		Assert.All(GameObject.FindGameObjectsWithTag("tnt"), t => Assert.False(t.renderer.enabled));
		Host.Click(640, 528);
		Host.Frame();
		Assert.Equal("stage 3", Application.loadedLevelName);
	}

	[Fact]
	public void MedalIsSavedOnlyWhenBetterAndUnlockingKeepsAnEarnedOne()
	{
		// With medalLimits "0,0" the shot earns only bronze. The saved 2 for both stages must
		// stay, since bronze is not better and unlocking does not lower an earned value.
		Start("stage 2", "stage 2=2,stage 3=2", () => Get<WheelControl>("wheel").medalLimits = "0,0");
		Shoot();
		Host.Wait(12);
		Assert.True(Drew("brownzeMedaTexture"));
		Assert.Equal(2, PlayerPrefs.GetInt("stage 2"));
		Assert.Equal(2, PlayerPrefs.GetInt("stage 3"));
	}

	[Fact]
	public void FinalStageUnlocksNothingAndShowsTheCongratulations()
	{
		Start("stage 75");
		Shoot();
		Host.Wait(12);
		Assert.Equal(3, PlayerPrefs.GetInt("stage 75"));
		// Reading "stage 76" with a default of -1 proves that the final stage writes no pref for a
		// next one.
		Assert.Equal(-1, PlayerPrefs.GetInt("stage 76", -1));
		Assert.True(Drew("conTexture") && !Drew("nextStageTexture"));
	}

	[Fact]
	public void LastShotFailsFiveSecondsAfterItHitsUnlessItWins()
	{
		Start("stage 2", setup: () => SetShots("0"));
		Lever();
		Projectile stone = Get<Projectile>("stone");
		// Counting from the hit, the stage has not failed at 4.8 s but has failed by 5.2 s, which
		// brackets the five-second delay.
		while (!stone.GethasHit())
			Host.Frame();
		Host.Wait(4.8f);
		Assert.False(State.failed);
		Host.Wait(0.4f);
		Assert.True(State.failed && State.finished);
		Assert.True(Get<Animator>("goblin").GetBool("celebrate"));
		Assert.True(Heard("sound princess 4"));
		Host.Wait(5);
		Assert.True(Drew("failureTexture"));
		Host.Click(1222, 58);
		Host.Frame();
		Assert.Equal("stage 2", Application.loadedLevelName);
		Host.Key(KeyCode.Escape);
		Host.Frame();
		Assert.Equal("menu", Application.loadedLevelName);

		// The same single-shot stage must win instead when the shot is aimed by Shoot.
		Start("stage 2", setup: () => SetShots("0"));
		Shoot();
		Host.Wait(12);
		Assert.True(State.won && !State.failed);
	}

	[Fact]
	public void WorldViewFreesTheCameraWithinBoundsAndNextBallPutsItBack()
	{
		Start("stage 2", setup: () => SetShots("0"));
		Transform camera = Camera.main.transform, rig = camera.parent;
		Host.Click(1222, 270);
		Assert.Null(camera.parent);
		// Four full-height drags move the camera as far as it goes, and its z stays near -80.
		for (int i = 0; i < 4; i++)
			Drag("terrain", 640, 600, 640, 0);
		Assert.InRange(camera.position.z, -81, -79);
		Host.Click(1222, 270);
		Assert.Equal(rig, camera.parent);
		Lever();
		Host.Wait(1.2f);
		// After the shot, neither the world-view button nor the next-ball button may be drawn.
		Assert.False(Drew("worldView") || Drew("nextBall"));
	}
}
