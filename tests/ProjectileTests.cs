/*
 * Xunit tests for the special shots, run on stage 2. Shot types are chosen through SetShots, and
 * props are placed in the setup hook before the first frame. ClickInFlight fires a shot and clicks
 * while it is airborne, which sets off its effect. The checks cover where the camera is parented,
 * host sound reports, the objects spawned and the objects removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProjectileTests : Play
{
	/// <summary>
	/// Firing, waiting 0.3 s and then clicking puts the click mid-flight. The further 0.1 s lets
	/// the effect run before the test asserts.
	/// </summary>
	static void ClickInFlight()
	{
		Lever();
		Host.Wait(0.3f);
		Host.Click(100, 600);
		Host.Wait(0.1f);
	}

	[Fact]
	public void StoneHitsHandsTheCameraBackAndGoes()
	{
		Start("stage 2");
		Lever();
		Projectile stone = Get<Projectile>("stone");
		Assert.Equal(stone.transform, Camera.main.transform.parent);
		// Advancing frame by frame until the hit makes the waits that follow count from the moment
		// of impact.
		while (!stone.GethasHit())
			Host.Frame();
		Host.Wait(1);
		// One second after the hit, the camera still follows the stone. By 3.5 s it has been
		// unparented and the next-ball button is drawn.
		Assert.Equal(stone.transform, Camera.main.transform.parent);
		Host.Wait(2.5f);
		Assert.Null(Camera.main.transform.parent);
		Assert.True(Drew("nextBall"));
		Assert.Null(Find("stone"));
	}

	[Fact]
	public void FireBallExplodesOnAClickPushesBodiesAndHandsTheCameraBackOnce()
	{
		Start("stage 2", setup: () =>
		{
			// "3,0" queues a fire ball and then a stone. The crate is placed within the blast
			// while the shot is airborne.
			SetShots("3,0");
			Place("crate", 0, 0.5f, -12);
		});
		ClickInFlight();
		Assert.True(Heard("sound fire ball 0"));
		Assert.True(Get<Rigidbody>("crate").velocity.magnitude > 10);
		Assert.Null(Find("flame"));
		Host.Wait(3.5f);
		Assert.Null(Camera.main.transform.parent);
		Assert.NotNull(Find("fire ball"));
		Host.Click(1222, 270);
		Host.Wait(5);
		// The click is the one StageTests uses for world view. Five seconds later the camera is
		// back under rotY.
		Assert.Equal(Find("rotY").transform, Camera.main.transform.parent);
	}

	[Fact]
	public void IceBallFreezesBodiesAroundItAndFrozenOnesDropAndShatter()
	{
		Start("stage 2", setup: () =>
		{
			SetShots("4");
			Place("crate", 0, 0.5f, -12);
			Place("balloon", 4, 12, -10);
			Place("cart", 8, 0.5f, -12);
		});
		ClickInFlight();
		Assert.True(Heard("sound ice ball 0"));
		// Assert.Single requires exactly one IceCube on the cart's first child, so freezing does
		// not stack.
		Assert.Single(Find("cart").transform.GetChild(0).gameObject.GetComponents<IceCube>());
		Assert.NotNull(Get<IceCube>("crate"));
		Assert.Equal("freezeTexture", Get<Renderer>("crate").material.mainTexture.name);
		Assert.Null(Get<Balloon>("balloon"));
		Host.Wait(0.5f);
		Assert.True(At("balloon").y < 11);
		Place("crate", 0, 10, -12);
		Host.Wait(2);
		Assert.Null(Find("crate")?.GetComponent<IceCube>());
		Assert.NotNull(Find("ice break"));
		Assert.True(Heard("sound sound 0"));
	}

	[Fact]
	public void RazorBallSplitsIntoThreeFanningBladesThatStopOnAHit()
	{
		Start("stage 2", setup: () => SetShots("2"));
		ClickInFlight();
		Razor[] blades = GameObject.FindGameObjectsWithTag("projectile").Select(g => g.GetComponent<Razor>()).Where(r => r != null).ToArray();
		Assert.Equal(3, blades.Length);
		Assert.All(blades, b => Assert.Null(b.transform.parent));
		Assert.Null(Camera.main.transform.parent);
		// A spread of more than 5 units each way on x shows that the blades fan out sideways.
		Assert.True(blades.Min(b => b.rigidbody.velocity.x) < -5 && blades.Max(b => b.rigidbody.velocity.x) > 5);
		Host.Wait(4.2f);
		Assert.All(blades, b => Assert.True(b.hasHit));
		Assert.True(Get<TerrainControl>("terrain").enableCameraControl);
		Assert.Null(Find("razor ball"));
	}
}
