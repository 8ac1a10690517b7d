/*
 * Runs scripts that the full game scenes don't cover, each in a level that a registration callback
 * builds in code. Each test registers level 5 with a builder lambda and loads it through Host. It
 * then advances simulated time with Wait or Host.Frame and reads component and Global state
 * directly. The builders assign locals declared outside them, so those locals are only set once
 * LoadLevel has run the builder.
 */
using UnityEngine;
using Xunit;

/// <summary>The scripts that the example's scenes don't hold, each in a small scene of its own.</summary>
public class OtherTests : GameTest
{
	[Fact]
	public void OnlyScreensWiderThan3To2GetTheHDSprite()
	{
		// Stays null until LoadLevel runs the builder, which assigns the sprite it creates so the
		// asserts read that same object.
		UISprite sprite = null;
		Host.RegisterLevel(5, "Wide", () =>
		{
			sprite = new GameObject("logo").AddComponent<UISprite>();
			sprite.spriteName = "logo";
			HDSpriteReplacer replacer = sprite.gameObject.AddComponent<HDSpriteReplacer>();
			replacer.mySprite = sprite;
			replacer.replaceSpriteName = "logoHD";
		});
		// 960 by 640 is exactly 3:2, so the plain name stays; 1136 by 640 is about 1.78:1, so the
		// HD name is swapped in.
		Screen.currentResolution = new Resolution { width = 960, height = 640 };
		Host.LoadLevel(5);
		Assert.Equal("logo", sprite.spriteName);
		Screen.currentResolution = new Resolution { width = 1136, height = 640 };
		// Loading again runs the builder again and reassigns sprite, so the second assert reads
		// the newly built sprite.
		Host.LoadLevel(5);
		Assert.Equal("logoHD", sprite.spriteName);
	}

	[Fact]
	public void TestRaftWaypointBoatAndMover()
	{
		Host.RegisterLevel(5, "Movers", () =>
		{
			GameObject ground = new GameObject("ground") { tag = "Track" };
			ground.transform.position = new Vector3(0, -0.5f, 0);
			ground.AddComponent<Collider>().size = new Vector3(1000, 1, 1000);
			Playertest test = Body("test", -20).AddComponent<Playertest>();
			test.minVelocity = 10;
			test.maxVelocity = 20;
			test.magnetPower = test.magnetPower1 = test.gameObject.AddComponent<ParticleSystem>();
			MyBoat boat = Body("boat", 20).AddComponent<MyBoat>();
			boat.rigidbody.mass = 100;
			boat.minVelocity = 5;
			boat.maxVelocity = 12;
			boat.WPS = new[] { Waypoint(20, 1, 0), Waypoint(120, 100, 90), Waypoint(120, 200, 90) };
			new GameObject("mover").AddComponent<Move>().transform.eulerAngles = new Vector3(0, 90, 0);
		});
		// No body moves before about two seconds: speed is still zero at 1.9 s, and at 2.1 s the
		// test body holds its minimum of 10 along +z while the boat is already at its maximum of
		// 12.
		Host.LoadLevel(5);
		Wait(1.9f);
		Assert.Equal(0, GameObject.Find("test").rigidbody.velocity.magnitude, 2);
		Wait(0.2f);
		Assert.Equal(new Vector3(0, 0, 10), GameObject.Find("test").rigidbody.velocity);
		Assert.Equal(12, GameObject.Find("boat").rigidbody.velocity.magnitude, 2);
		// The mover faces 90 degrees about y, so its forward is +x, and 2.1 s of travel puts it
		// near x 2.1.
		Assert.Equal(2.1f, GameObject.Find("mover").transform.position.x, 1);
		Wait(2);
		Assert.Equal(90, GameObject.Find("boat").transform.eulerAngles.y, 0);
		Assert.Equal(5, Global.time);
		Assert.Equal(15, Global.distance);
		Assert.Equal(20, Global.score);
		// A large Global.time raises the test body's maximum speed from 20 to 21 within a tenth of
		// a second.
		Global.time = 500;
		Wait(0.1f);
		Assert.Equal(21, GameObject.Find("test").GetComponent<Playertest>().maxVelocity);
		// Speeds of 2 and of 0 are both raised to the boat's minimum of 5 within one frame.
		GameObject.Find("boat").rigidbody.velocity = new Vector3(0, 0, 2);
		Host.Frame();
		Assert.Equal(5, GameObject.Find("boat").rigidbody.velocity.magnitude, 2);
		GameObject.Find("boat").rigidbody.velocity = Vector3.zero;
		Host.Frame();
		Assert.Equal(5, GameObject.Find("boat").rigidbody.velocity.magnitude, 2);
	}

	/// <summary>
	/// Puts a Rigidbody and Collider body at height 0.5, just above the ground box, whose top is at
	/// y 0 (centre -0.5, height 1).
	/// </summary>
	static GameObject Body(string name, float x)
	{
		GameObject body = new GameObject(name);
		body.transform.position = new Vector3(x, 0.5f, 0);
		body.AddComponent<Rigidbody>();
		body.AddComponent<Collider>();
		return body;
	}

	/// <summary>
	/// The boat gets three of these; it is expected to face the 90-degree heading after about four
	/// seconds.
	/// </summary>
	static Transform Waypoint(float x, float z, float heading)
	{
		Transform point = new GameObject("waypoint").transform;
		point.position = new Vector3(x, 0, z);
		point.eulerAngles = new Vector3(0, heading, 0);
		return point;
	}
}
