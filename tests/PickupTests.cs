/*
 * Checks what pickups and hazards do during a run: spelling the word letter by letter, power-up
 * timers, hits that cost tries, the invisible pass-through, ending the run, obstacle placement on
 * a section and the landing splash. Most tests start a run, spawn a named item with Ahead, wait a
 * short time for it to take effect, then read Global flags and counters. The obstacle test instead
 * builds a level of its own with a pool and a section of points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Letters, power-ups, hazards and the splash.</summary>
public class PickupTests : GameTest
{
	[Fact]
	public void TheWholeWordMovesTheBarAndPays1000()
	{
		StartRun();
		// After the first four letters, NEXT_LETTER is 4, and 0.8 s later the bar should sit at
		// LATTERS_PROGRESS_POS[3], the entry at index 3.
		foreach (string letter in Global.LETTERS.Take(4))
		{
			Ahead(letter);
			Wait(0.1f);
		}
		Assert.Equal(4, Global.NEXT_LETTER);
		Assert.True(GameObject.Find("PowerUpParticle").particleSystem.isPlaying);
		Wait(0.8f);
		Assert.Equal(Global.LATTERS_PROGRESS_POS[3], Game.riverRushProgress.sliderValue, 3);
		// The remaining letters complete the word: NEXT_LETTER wraps back to 0, 1000 coins are
		// paid and the word counter becomes 1.
		foreach (string letter in Global.LETTERS.Skip(4))
		{
			Ahead(letter);
			Wait(0.1f);
		}
		Assert.Equal(new[] { 0, 1000, 1 }, new[] { Global.NEXT_LETTER, Global.coinsCollected, Global.riverRushWordCompleted });
		Assert.True(GameObject.Find("RiverRushParticle").particleSystem.isPlaying);
	}

	[Fact]
	public void AWrongLetterStartsTheWordAgain()
	{
		StartRun();
		// Preset to 5 so the assert shows that a wrong letter also resets the generation index to
		// 0.
		Global.NEXT_LETTER_TO_GEN = 5;
		foreach (string letter in new[] { "R", "I", "R" })
		{
			Ahead(letter);
			Wait(0.1f);
		}
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Global.NEXT_LETTER, Global.NEXT_LETTER_TO_GEN, Global.coinsCollected });
		Wait(0.8f);
		// The bar eases back to 0 once the word is reset.
		Assert.Equal(0, Game.riverRushProgress.sliderValue, 3);
	}

	[Fact]
	public void PowerUpsStartWithSavedTimesAndBoostEnds()
	{
		// Each activation sets the matching Global expiry to Time.time plus the saved duration, so
		// 20 leaves a gap between 19.8 and 20 after 0.1 s.
		StartRun(new RiverRushDataTemplate { MagnetPowerUpTime = 20, BoostPowerUpTime = 3, InvisiblePowerUpTime = 7 });
		Ahead("Magnet");
		Wait(0.1f);
		Assert.True(Global.isMagnetOn && Rider.magnetPower.enableEmission);
		Assert.InRange(Global.MagnetPowerUpTime - Time.time, 19.8f, 20);
		Assert.True(GameObject.Find("PowerUpParticle").particleSystem.isPlaying);

		// Boost also turns invisibility and the trail on, sets gravity to -20 and drives the raft
		// at 30; after its 3 s all three clear and gravity returns to -9.81.
		Ahead("Boost");
		Wait(0.1f);
		Assert.True(Global.isBoostOn && Global.isInvisibleOn && Rider.trail.activeSelf);
		Assert.Equal(-20, Physics.gravity.y);
		Assert.Equal(30, Raft.rigidbody.velocity.magnitude, 1);
		Wait(3.2f);
		Assert.False(Global.isBoostOn || Global.isInvisibleOn || Rider.trail.activeSelf);
		Assert.Equal(-9.81f, Physics.gravity.y);

		// A Magnet item relabelled INVISIBLE through its PowerUpHit uses the 7 s invisible time,
		// and the three activations make powerUpsUsed 3.
		Ahead("Magnet").GetComponent<PowerUpHit>().powerUpType = PowerUpType.INVISIBLE;
		Wait(0.1f);
		Assert.True(Global.isInvisibleOn);
		Assert.InRange(Global.InvisiblePowerUpTime - Time.time, 6.8f, 7);
		Assert.Equal(3, Global.powerUpsUsed);
	}

	[Fact]
	public void EachHitCostsATryAndTheLastEndsTheRun()
	{
		StartRun();
		Assert.Equal(3, Global.noOfTriesLeft);
		// Three tries at the start; each hit takes one, and the hit that leaves 0 sets gameOver.
		Ahead("RockN", 3);
		Wait(0.5f);
		Assert.Equal(2, Global.noOfTriesLeft);
		Ahead("LogN", 3);
		Wait(0.5f);
		Ahead("RockN", 3);
		Wait(0.5f);
		Assert.Equal(0, Global.noOfTriesLeft);
		Assert.True(Global.gameOver);
	}

	[Fact]
	public void InvisibleRaftPassesThroughSeeThroughObstacles()
	{
		StartRun();
		// While invisible, a rock hit costs no try and the rock shows the transparent shader with
		// texture; clearing the flag restores the bumped shader and texureOriginal.
		Global.isInvisibleOn = true;
		ObstacleIntegrated rock = Ahead("RockN", 5).GetComponent<ObstacleIntegrated>();
		Wait(0.6f);
		Assert.Equal(3, Global.noOfTriesLeft);
		Assert.Equal("Transparent/VertexLit", rock.material.shader.name);
		Assert.Same(rock.texture, rock.material.mainTexture);
		Global.isInvisibleOn = false;
		Wait(0.1f);
		Assert.Equal("Mobile/Bumped Diffuse", rock.material.shader.name);
		Assert.Same(rock.texureOriginal, rock.material.mainTexture);
	}

	[Fact]
	public void TurningOverOrLandingOnTheWorldEndsTheRun()
	{
		StartRun();
		Send("Raft", "RaftTurnOver");
		Assert.True(Global.gameOver);

		// Cleared so the second check, dropping the raft to y -14.4, shows its own effect.
		Global.gameOver = false;
		Raft.transform.position = new Vector3(40, -14.4f, 0);
		Wait(0.2f);
		Assert.True(Global.gameOver);
	}

	[Fact]
	public void PlaceObstaclesOnASectionsPointsAndRemoveThem()
	{
		GameObject section = null;
		Host.RegisterLevel(5, "Section", () =>
		{
			GameObject pool = new GameObject("pool");
			// One plain prefab per name in Global.obstacles, so every placed child can be matched
			// to a name.
			pool.AddComponent<PoolManager>().prefabs = Global.obstacles.Select(name => Host.Prefab(new GameObject(name))).ToArray();
			section = new GameObject("section");
			for (int i = 0; i < 3; i++)
				new GameObject("point" + i).transform.parent = section.transform;
			// Points sit at local z 0, 10 and 20; with the section at z 100 they are at world z
			// 100, 110 and 120.
			section.transform.FindChild("point1").localPosition = new Vector3(0, 0, 10);
			section.transform.FindChild("point2").localPosition = new Vector3(0, 0, 20);
			section.AddComponent<ObstaclePlacer>();
		});
		Host.LoadLevel(5);
		section.transform.position = new Vector3(0, 0, 100);
		// Asking for 2 should parent two obstacles to the section on two different points;
		// RemoveObstacles then deactivates them.
		section.SendMessage("PlaceObstacles", 2);
		// Children whose names don't start with point are the placed obstacles.
		GameObject[] placed = section.transform.Cast<Transform>().Where(t => !t.name.StartsWith("point")).Select(t => t.gameObject).ToArray();
		Assert.Equal(2, placed.Length);
		Assert.All(placed, o => Assert.Contains(o.name, Global.obstacles));
		Assert.Equal(2, placed.Select(o => o.transform.position.z).Distinct().Count());
		Assert.All(placed, o => Assert.Contains(o.transform.position.z, new[] { 100f, 110, 120 }));
		section.SendMessage("RemoveObstacles");
		Assert.All(placed, o => Assert.False(o.activeSelf));
	}

	[Fact]
	public void AHardLandingSplashesOnceUntilTheSplashEnds()
	{
		StartRun();
		Wait(2);
		JumpSplash splash = Raft.GetComponent<JumpSplash>();
		// While isSplash is already true a hard landing plays no JumpSplash; once false, the
		// landing plays the sound, the Splash animation and the drops, sets isSplash, and clears
		// it within a second.
		Global.isSplash = true;
		Send("Raft", "Jump");
		Wait(2.5f);
		Assert.DoesNotContain("JumpSplash", AudioController.instance.sounds);

		Global.isSplash = false;
		Send("Raft", "Jump");
		Wait(2.5f);
		Assert.Contains("JumpSplash", AudioController.instance.sounds);
		Assert.True(Global.isSplash && splash.jumpSplashAnimation.IsPlaying("Splash"));
		Assert.True(splash.dropManager.particleSystem.isPlaying);
		Wait(1);
		Assert.False(Global.isSplash);
	}
}
