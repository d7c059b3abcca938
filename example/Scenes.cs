// The host's part: the scenes of the Build Settings, built in code as the engine would load them.
// Textures are blank placeholders named after their fields; prefabs are kept out of the scene.
using System.Linq;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Maps each scene name to a builder that runs when the host loads that scene; nothing is built
	/// here.
	/// </summary>
	public static void Register()
	{
		Host.Scene("menu", () => Add<MenuCamera>(Obj("menu camera")).guiStyle = new GUIStyle());
		Host.Scene("LoadingScene", () => Add<LoadLevel>(Obj("loader")));
		// One scene per stage, "stage 1" up to "stage N" where N is
		// WheelControl.FINAL_STAGE_NUMBER, all built by Stage.
		for (int i = 1; i <= WheelControl.FINAL_STAGE_NUMBER; i++)
		{
			// The copy gives each lambda its own number; capturing i itself would leave every
			// stage builder seeing the value after the loop, N + 1.
			int stage = i;
			Host.Scene("stage " + stage, () => Stage(stage));
		}
		Host.Scene("MainMenu", () =>
		{
			Add<MainMenu>(Obj("main menu"));
			// The music holder gets a single AudioSource and starts it as soon as the scene is
			// built.
			Sounds(Obj("musicHolder"), 1).audio.Play();
		});
		Host.Scene("Loading", () => Add<Loading>(Obj("loading")));
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are local to the parent when one is
	/// given.
	/// </summary>
	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged", GameObject parent = null)
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null)
			g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	/// <summary>Adds the script with a blank 128 x 64 texture in each of its Texture fields.</summary>
	static T Add<T>(GameObject g) where T : Component, new()
	{
		T c = g.AddComponent<T>();
		foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Texture)))
			f.SetValue(c, new Texture(f.Name, 128, 64));
		return c;
	}

	static GameObject Sounds(GameObject g, int count)
	{
		for (int i = 0; i < count; i++)
			g.AddComponent<AudioSource>();
		return g;
	}

	/// <summary>
	/// A cube collider of side size, a renderer and a rigidbody of the given mass; frozen sets
	/// FreezeAll, otherwise no constraints.
	/// </summary>
	static Rigidbody Body(GameObject g, float size = 1, float mass = 1, bool frozen = false)
	{
		g.AddComponent<Collider>().size = new Vector3(size, size, size);
		g.AddComponent<Renderer>();
		Rigidbody r = g.AddComponent<Rigidbody>();
		r.mass = mass;
		r.constraints = frozen ? RigidbodyConstraints.FreezeAll : RigidbodyConstraints.None;
		return r;
	}

	/// <summary>
	/// Each call makes a fresh prefab, so every barrel and shot gets its own effect object.
	/// </summary>
	static Transform Effect(string name) => Host.Prefab(Obj(name)).transform;

	/// <summary>
	/// A prefab tagged "projectile" with no gravity, a trigger collider, one sound and empty
	/// children in the order given; the script is added last.
	/// </summary>
	static T Shot<T>(string name, float mass, params string[] children) where T : Projectile, new()
	{
		GameObject g = Host.Prefab(Obj(name, tag: "projectile"));
		Body(g, 1, mass).useGravity = false;
		g.collider.isTrigger = true;
		Sounds(g, 1);
		foreach (string child in children)
			Obj(child, parent: g);
		return Add<T>(g);
	}

	static void Stage(int number)
	{
		Add<TerrainControl>(Obj("terrain", 0, -5, 0, "terrain")).gameObject.AddComponent<Collider>().size = new Vector3(2000, 10, 2000);
		Add<AudioContainer>(Sounds(Obj("sound", tag: "sound"), 12));

		// The catapult rig: yaw on rotY, pitch on rotX; the projectiles leave against rotX's forward.
		GameObject catapult = Obj("catapult");
		catapult.AddComponent<Renderer>();
		catapulta aim = Add<catapulta>(catapult);
		aim.rotY = Obj("rotY", parent: catapult);
		aim.rotX = Obj("rotX", parent: aim.rotY);
		aim.rotX.transform.localEulerAngles = new Vector3(30, 0, 0);
		// Tagged MainCamera so Camera.main finds it; as a child of rotY it follows the yaw only,
		// sitting 4 up and 8 along local z.
		Obj("Main Camera", 0, 4, 8, "MainCamera", aim.rotY).AddComponent<Camera>();
		WheelControl wheel = Add<WheelControl>(Sounds(Obj("wheel", 0, 1, 0, "wheel", aim.rotX), 3));
		wheel.rope = Obj("rope", 0, 1, 0, parent: aim.rotX);
		wheel.fur = Obj("fur", 0, 3, 0, parent: aim.rotX);
		wheel.catapulta = aim.rotX;
		wheel.projectileTypes = "0,1,2,3,4";
		wheel.medalLimits = "1,3";
		wheel.stoneProjectile = Shot<Projectile>("stone", 5);
		wheel.cannonBallProjectile = Shot<Projectile>("cannon ball", 10);
		FireBall fire = Shot<FireBall>("fire ball", 5, "flame");
		fire.explosionEffect = Effect("explosion");
		fire.smokeEffect = Effect("smoke");
		wheel.explodingProjectile = fire;
		IceBall ice = Shot<IceBall>("ice ball", 5, "frost");
		ice.explosionEffect = Effect("ice explosion");
		ice.iceBreakDown = Host.Prefab(Obj("ice break")).AddComponent<ParticleSystem>();
		wheel.iceProjectile = ice;
		RazorBall razor = Shot<RazorBall>("razor ball", 5, "blades", "core");
		razor.explosionEffect = Effect("razor explosion");
		// Children 0 and 1 are "blades" and "core", in the order Shot created them.
		foreach (Transform part in new[] { razor.transform.GetChild(0), razor.transform.GetChild(1) })
			part.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		// Three blades at local x -1, 0 and 1 under the blades child, each a kinematic trigger
		// body tagged projectile.
		for (int i = -1; i <= 1; i++)
		{
			GameObject blade = Obj("razor", i, 0, 0, "projectile", razor.transform.GetChild(0).gameObject);
			Body(blade).isKinematic = true;
			blade.collider.isTrigger = true;
			blade.AddComponent<Razor>();
		}
		wheel.razorProjectile = razor;
		LeverControl lever = Obj("lever", 1, 0, 0, parent: aim.rotX).AddComponent<LeverControl>();
		lever.wheelControl = wheel;

		GoblinController[] goblins = new GoblinController[2];
		// Two goblins at x -3 and 3 (6 * i - 3); the two balloons below hold one each.
		for (int i = 0; i < 2; i++)
		{
			GameObject g = Sounds(Obj("goblin", 6 * i - 3, 1, -60, "goblin"), 4);
			Body(g, 2);
			g.AddComponent<Animator>();
			Obj("goblin body", parent: g).AddComponent<Renderer>();
			goblins[i] = Add<GoblinController>(g);
		}
		GameObject princess = Sounds(Obj("princess", -40, 1, -100, "princess"), 7);
		Body(princess, 2);
		princess.AddComponent<Animator>();
		princess.AddComponent<PrincessControl>();

		// Two barrels, at x 0, z -60 and x 8, z -66.
		foreach (float[] p in new[] { new[] { 0f, -60 }, new[] { 8f, -66 } })
		{
			GameObject tnt = Sounds(Obj("tnt", p[0], 1, p[1], "tnt"), 1);
			Body(tnt, 2);
			TntBarrel barrel = tnt.AddComponent<TntBarrel>();
			barrel.explosionEffect = Effect("explosion");
			barrel.smokeEffect = Effect("smoke");
		}
		Body(Obj("crate", 20, 0.5f, -80, "crate"));
		for (int type = 0; type < 2; type++)
		{
			GameObject obstacle = Obj(type == 0 ? "wood" : "iron", -20 - 2 * type, 0.5f, -80);
			Body(obstacle);
			obstacle.AddComponent<ObstacleController>().type = type;
		}
		GameObject balloon = Obj("balloon", -8, 12, -60, "balloon");
		// Frozen so it hangs in place; the crate two units below is frozen too and is tied to it
		// by the rope prop further down.
		Body(balloon, 1, 1, true);
		Balloon hold = balloon.AddComponent<Balloon>();
		hold.goblin = goblins[0];
		hold.crate = Body(Obj("crate", -8, 10, -60, "crate"), 1, 1, true);
		hold.crate.gameObject.AddComponent<Crate>();
		GameObject moving = Obj("moving balloon", 0, 30, -80, "balloon");
		// Without gravity it does not fall from height 30 on its own.
		Body(moving).useGravity = false;
		moving.AddComponent<BalloonMoving>().goblin = goblins[1];

		GameObject cart = Obj("cart", 40, 0.5f, -30, "vagon");
		Body(cart);
		// The load sits just above the cart (local y 1.01), frozen, and the FixedJoint binds it to
		// the cart's body.
		GameObject load = Obj("crate", 0, 1.01f, 0, "crate", cart);
		Body(load, 1, 1, true);
		load.AddComponent<Crate>();
		cart.AddComponent<FixedJoint>().connectedBody = load.rigidbody;
		VagonController vagon = cart.AddComponent<VagonController>();
		vagon.tire1 = Obj("tire", parent: cart).transform;
		vagon.tire2 = Obj("tire", parent: cart).transform;
		vagon.tire3 = Obj("tire", parent: cart).transform;
		vagon.tire4 = Obj("tire", parent: cart).transform;
		// Two stops tagged vagonObstacle at x 30 and 50, on either side of the cart at x 40.
		foreach (float x in new[] { 30f, 50f })
			Obj("cart stop", x, 0.5f, -30, "vagonObstacle").AddComponent<Collider>();

		Obj("dragon", 0, 60, -150).AddComponent<FriendDragonControl>();
		GameObject rope = Obj("rope prop");
		rope.AddComponent<LineRenderer>();
		RopeController ends = rope.AddComponent<RopeController>();
		ends.p1 = balloon.transform;
		ends.p2 = hold.crate.transform;
		GameObject waterfall = Obj("waterfall", 60, 0, -120);
		waterfall.AddComponent<WaterFall>().particles = waterfall.AddComponent<ParticleEmitter>();

		// Only stage 1 gets the tutorial and its pointer and message objects.
		if (number == 1)
		{
			Add<Tutorial>(Obj("tutorial"));
			Tutorial1 steps = Obj("tutorial pointers").AddComponent<Tutorial1>();
			steps.catapulta = aim.rotX;
			steps.wintch = wheel.gameObject;
			steps.lever = lever.gameObject;
			GameObject Pointer(string name)
			{
				GameObject g = Obj(name, 0, 6, 0);
				g.AddComponent<Renderer>();
				return g;
			}
			steps.pointer1 = Pointer("pointer1");
			steps.pointer2 = Pointer("pointer2");
			steps.pointer3 = Pointer("pointer3");
			steps.msg1 = Pointer("msg1");
			steps.msg2 = Pointer("msg2");
			steps.msg3 = Pointer("msg3");
		}
	}
}
