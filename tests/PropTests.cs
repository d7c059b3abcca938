/*
 * Xunit tests for the props on stage 2: goblins, the princess, hit sounds, TNT barrels, the
 * balloon, the cart, the dragon, the rope and the tutorial. Most tests move objects in the setup
 * hook, or between waits, to stage an event. Each test then checks animator flags, textures, host
 * reports, positions or removed components.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests : Play
{
	[Fact]
	public void GoblinStandsThenDiesFromAHeavyBodyFromAboveOrFallingBelowMinus20()
	{
		Start("stage 2", setup: () =>
		{
			// A crate with ten times the default mass, dropped from y 20, is the heavy body from
			// above.
			Place("crate", -3, 20, -60);
			Get<Rigidbody>("crate").mass = 10;
		});
		GoblinController[] goblins = GameObject.FindGameObjectsWithTag("goblin").Select(g => g.GetComponent<GoblinController>()).ToArray();
		Host.Wait(10);
		Assert.False(goblins[0].GetIsAlive());
		Assert.True(goblins[0].GetComponent<Animator>().GetBool("isDead"));
		Assert.Equal("dieTexture", goblins[0].transform.GetChild(0).renderer.material.mainTexture.name);
		Assert.True(Heard("sound goblin 0"));
		Assert.True(goblins[1].GetIsAlive());
		// A y of -25 lies below the -20 limit named in the test, and one frame is enough for the
		// goblin to die.
		goblins[1].transform.position = new Vector3(100, -25, 0);
		Host.Frame();
		Assert.False(goblins[1].GetIsAlive());
	}

	[Fact]
	public void PrincessDiesFromAFallAndFailsTheStage()
	{
		Start("stage 2", setup: () => Place("princess", -40, 6, -100));
		Host.Wait(2);
		Assert.True(Get<Animator>("princess").GetBool("hasDied"));
		Assert.True(State.failed && State.finished && !State.won);
	}

	[Fact]
	public void HitSoundsPlayWithoutOverlappingThemselvesUnlessSoundIsOff()
	{
		foreach (int off in new[] { 0, 1 })
		{
			// The loop runs once with "soundOn" set to 0, where sounds must play, and once with it
			// set to 1, where none may play. This matches MenuTests, where 1 mutes.
			Start("stage 2", "soundOn=" + off, () =>
			{
				Place("crate", -8, 12, -60);
				Place("iron", 0, 30, -80);
				Place("wood", -20, 5, -80);
			});
			Host.Wait(3);
			// A report such as "sound sound 2" splits into three words, and the third parses to
			// the clip index 2.
			int[] sounds = Host.Reports.Where(r => r.StartsWith("sound sound ")).Select(r => int.Parse(r.Split(' ')[2])).ToArray();
			// Clip 2 must be reported exactly once, even though several bodies land, so it does
			// not overlap itself.
			Assert.Equal(off == 0 ? 1 : 0, sounds.Count(i => i == 2));
			Assert.Equal(off == 0, sounds.Any(i => i >= 4 && i <= 7));
			Assert.Equal(off == 0, sounds.Any(i => i == 1 || i >= 9));
		}
	}

	[Fact]
	public void DroppedBarrelExplodesSetsOffTheOtherAndDerailsTheCart()
	{
		GameObject[] barrels = null;
		Start("stage 2", setup: () =>
		{
			barrels = GameObject.FindGameObjectsWithTag("tnt");
			// One barrel is dropped from y 5 and the other sits on the ground nearby, so the
			// second can only go off through the first.
			barrels[0].transform.position = new Vector3(40, 5, -40);
			barrels[1].transform.position = new Vector3(40, 1, -55);
		});
		Host.Wait(2);
		Assert.All(barrels, b => Assert.False(b.renderer.enabled));
		Assert.Null(Get<VagonController>("cart"));
		Assert.Null(Get<FixedJoint>("cart"));
	}

	[Fact]
	public void BalloonHoldsWhileItsGoblinLivesThenRisesDropsItsCrateAndGoesAbove400()
	{
		Start("stage 2");
		Rigidbody crate = Get<Balloon>("balloon").crate;
		Host.Wait(2);
		// After two seconds the balloon must hold at y 12 to three decimal places while its goblin
		// lives.
		Assert.Equal(12, At("balloon").y, 3);
		float x = At("moving balloon").x;
		Host.Wait(1.5f);
		Assert.True(x > 30 && At("moving balloon").x < x);
		// Moving the goblin to y -30 kills it, which lets the balloon rise and drop its crate.
		GameObject.FindGameObjectWithTag("goblin").transform.position = new Vector3(-3, -30, -60);
		Host.Wait(1);
		Assert.True(At("balloon").y > 12 && crate.transform.position.y < 10);
		Host.Wait(3);
		Assert.Null(Get<Balloon>("balloon"));
		Assert.Null(Get<Collider>("balloon"));
	}

	[Fact]
	public void CartRollsTurnsBackAtAStopAndDerailsWhenHit()
	{
		Start("stage 2");
		Transform tire = Find("tire").transform;
		Host.Wait(0.5f);
		Assert.True(At("cart").x > 44);
		Assert.NotEqual(0, tire.localEulerAngles.y);
		Host.Wait(1);
		// Once the cart reaches a stop, goRight reads -1, meaning it has reversed.
		Assert.Equal(-1, Get<VagonController>("cart").goRight);
		Place("cart", At("cart").x, 2, -30);
		Host.Wait(0.7f);
		// Lifted to y 2, the cart falls back to 0.5 within about 0.7 s, to one decimal place.
		Assert.Equal(0.5f, At("cart").y, 1);
		Place("crate", At("cart").x, 0.5f, -30);
		Host.Frame();
		Assert.Null(Get<VagonController>("cart"));
	}

	[Fact]
	public void DragonPatrolsTheRopeFollowsItsEndsAndTheWaterfallStartsWarm()
	{
		Start("stage 2");
		// The waterfall emitter has already been simulated 10 times before the first frame is
		// checked.
		Assert.Equal(10, Get<ParticleEmitter>("waterfall").simulated);
		Host.Wait(5);
		float x = At("dragon").x;
		Host.Wait(1);
		Assert.True(x > 95 && At("dragon").x < x);
		Place("balloon", -8, 20, -60);
		Host.Frame();
		Assert.Equal(20, Get<LineRenderer>("rope prop").GetPosition(0).y);
		// Destroy takes effect at the end of a frame, so the crate goes in the first frame and the
		// rope prop is gone by the end of the second.
		UnityEngine.Object.Destroy(Get<Balloon>("balloon").crate.gameObject);
		Host.Frame();
		Host.Frame();
		Assert.Null(Find("rope prop"));
	}

	[Fact]
	public void TutorialGuidesANewStageAndLeavesAWonOne()
	{
		Start("stage 1");
		Assert.True(Drew("texture"));
		Host.Click(640, 360);
		Assert.Null(Find("tutorial"));
		Renderer[] pointers = { Get<Renderer>("pointer1"), Get<Renderer>("pointer2"), Get<Renderer>("pointer3") };
		Assert.True(pointers[0].enabled && !pointers[1].enabled);
		Drag("catapult", 640, 400, 640, 340);
		Host.Frame();
		Assert.True(pointers[1].enabled && !pointers[0].enabled);
		Drag("wheel", 640, 300, 640, 420);
		Host.Frame();
		Assert.True(pointers[2].enabled && !pointers[1].enabled);
		Lever();
		Assert.False(pointers[2].enabled);

		// With "stage 1" saved as 2, the stage counts as won, so the tutorial draws nothing, loses
		// its component and removes the pointers.
		Start("stage 1", "stage 1=2");
		Assert.False(Drew("texture"));
		Assert.Null(Find("tutorial").GetComponent<Tutorial>());
		Assert.Null(Find("pointer1"));
	}
}
