/*
 * Tests for the level that Level.Load builds. xUnit makes a new GameTests instance for each test,
 * so the level field calls Level.Load once per test, and Load clears the static scene, input and
 * contacts. That static state is also why the assembly attribute turns off parallel runs. Tests
 * hold words through Level.Run or RunUntil, then assert on velocities, positions, health, stamina,
 * HUD scales and the Animator's kept triggers. Frames read as time at 0.02 s each, so 100 frames
 * are 2 s.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives a fresh level, the one the example builds, through held input and frames.
public class GameTests
{
	readonly Level level = Level.Load();

	static PlayerController Player(GameObject character) => character.GetComponent<PlayerController>();
	static Rigidbody2D Body(GameObject g) => g.GetComponent<Rigidbody2D>();

	GameObject P1 => level.player1;
	GameObject P2 => level.player2;
	static float X(GameObject g) => g.transform.position.x;
	static ArrowScript[] Arrows() => UnityEngine.Object.FindObjectsOfType<ArrowScript>();

	// Runs frames, holding the words, until the condition holds, and returns how many it took;
	// fails after the given number of frames.
	int RunUntil(Func<bool> done, int most, params string[] words)
	{
		// The condition is checked before each frame, so 0 is returned when it already holds, and
		// at most `most` frames run before the assertion fails.
		int frames = 0;
		for (; !done(); frames++)
		{
			Assert.True(frames < most, "condition not reached");
			level.Run(1, words);
		}
		return frames;
	}

	[Fact]
	public void WalkMovesTurnsDrainsStaminaAndRaisesDust()
	{
		level.Run(1);
		ParticleSystem dust = Player(P1).Dust;
		// Stopped first, so isPlaying afterwards shows that walking restarted the dust.
		dust.Stop();
		level.Run(20, "right");
		Assert.Equal(10, Body(P1).velocity.x, 1);
		// Walking drains 0.01 a frame, so 20 frames leave 99.8.
		Assert.Equal(100 - 20 * 0.01f, Player(P1).Stamina, 3);
		Assert.True(dust.isPlaying);
		level.Run(1, "left");
		Assert.Equal(-1, P1.transform.localScale.x);
	}

	[Fact]
	public void JumpOnTheGroundLeavesItAndCostsStaminaJumpDrain()
	{
		level.Run(1, "jump");
		Assert.Equal(95, Player(P1).Stamina);
		level.Run(10);
		Assert.True(P1.transform.position.y > 1);
	}

	[Fact]
	public void LandingAt15OrMoreCostsThatMuchHealthOnceASofterOneNothing()
	{
		// A second ground piece overlaps the ground where the fall lands.
		GameObject tile = new GameObject("ground tile") { layer = Level.GroundLayer };
		tile.AddComponent<Collider2D>().size = new Vector2(4, 1);
		tile.transform.position = new Vector3(12, -0.5f);
		level.Run(1, "jump");
		level.Run(60);
		Assert.Equal(100, Player(P1).Health);
		RunUntil(() => P1.GetComponent<PlayerClimb>().getIsOnLadder(), 40, "right");
		level.Run(10);
		RunUntil(() => P1.transform.position.y > 5.5f, 200, "jump");
		// The ledge ends at x = 10 and a character is 0.8 wide, so past x = 10.4 its box has
		// cleared the ledge and it falls 5 to the ground.
		RunUntil(() => X(P1) > 10.4f, 100, "right");
		float speed = 0;
		// When health drops first, short-circuiting leaves speed at the vertical velocity read one
		// frame earlier. Health must then be 100 plus that speed: for example, a landing at -17
		// leaves 83.
		RunUntil(() => Player(P1).Health < 100 || (speed = Body(P1).velocity.y) > 1, 100);
		Assert.True(speed <= -15);
		Assert.Equal(100 + speed, Player(P1).Health, 3);
	}

	[Fact]
	public void LadderTurnsGravityOffClimbsAndDescendsAt3AndLeavingSetsGravity3()
	{
		Rigidbody2D body = Body(P1);
		RunUntil(() => body.gravityScale == 0, 40, "right");
		level.Run(10);
		level.Run(20, "jump");
		Assert.Equal(3, body.velocity.y);
		level.Run(5, "down");
		Assert.Equal(-3, body.velocity.y);
		RunUntil(() => !P1.GetComponent<PlayerClimb>().getIsOnLadder(), 40, "left");
		Assert.Equal(3, body.gravityScale);
	}

	[Fact]
	public void SwapHandsControlOverAndRefillsAndTheWaitingCharacterCannotMoveSideways()
	{
		level.Run(10, "right");
		level.Run(1, "swap");
		Assert.False(Player(P1).IsActive);
		Assert.True(Player(P2).IsActive);
		Assert.Equal(100, Player(P1).Stamina);
		level.Run(1);
		float x = X(P1);
		level.Run(20, "left");
		Assert.Equal(x, X(P1));
		Assert.True(X(P2) < -12);
	}

	[Fact]
	public void CameraCentresOnTheRoomOfTheCharacterInControl()
	{
		level.Run(1);
		// Load put the camera at (7, 5, 0); after one frame it is expected at room 0's centre with
		// z = -10, and after the swap at room -1's centre.
		Assert.Equal(new Vector3(7, 5, -10), level.mainCamera.transform.position);
		level.Run(1, "swap");
		Assert.Equal(new Vector3(-7, 5, -10), level.mainCamera.transform.position);
	}

	[Fact]
	public void BothCharactersInOneRoomShowTheVictoryScreen()
	{
		level.Run(1);
		Assert.False(level.victory.activeSelf);
		RunUntil(() => level.victory.activeSelf, 60, "left");
		// Player 1 starts at x = 2 and must cross x = 0 into room -1, where player 2 waits.
		Assert.True(X(P1) < 0);
	}

	[Fact]
	public void HudBarsOfTheCharacterInControlAreValueOver100Wide()
	{
		Player(P1).Health = 40;
		level.Run(10, "right");
		Assert.Equal(0.4f, level.healthBar.transform.localScale.x);
		Assert.Equal(Player(P1).Stamina / 100, level.staminaBar.transform.localScale.x);
	}

	[Fact]
	public void AttackKeyInIdleSetsTheAttackTrigger()
	{
		level.Run(1, "attack");
		Assert.Contains("attackTrigger", P1.GetComponent<Animator>().triggers);
	}

	[Fact]
	public void DaggerKnocksTheEnemyAwayAndItsThirdHitDestroysIt()
	{
		EnemyManager enemy = level.enemy.GetComponent<EnemyManager>();
		Rigidbody2D body = Body(level.enemy);
		P1.transform.position = new Vector3(18, 0.5f);
		RunUntil(() => enemy.hitTimer > 0, 100);
		level.Run(1);
		Assert.Equal(4, body.velocity.x);
		// The knockback of 4 lasts 50 to 55 frames, about one second, before the velocity turns
		// negative again.
		Assert.InRange(RunUntil(() => body.velocity.x < 0, 100), 50, 55);
		RunUntil(() => enemy.hitTimer > 0, 200);
		// Uses the bool conversion, which turns false once the object is destroyed.
		Assert.True(level.enemy);
		RunUntil(() => enemy.hitTimer == 0, 100);
		RunUntil(() => enemy.hitTimer > 0, 200);
		Assert.False(level.enemy);
	}

	[Fact]
	public void MeleeEnemyPatrolsTurnsAtAWallChasesFasterAndStopsToShowItsDaggerClose()
	{
		Rigidbody2D body = Body(level.enemy);
		GameObject dagger = level.enemy.transform.Find("dagger").gameObject;
		level.Run(1, "left");
		Assert.Equal(2, body.velocity.x);
		RunUntil(() => body.velocity.x < 0, 150);
		// The turn comes past x = 26, near the low wall that starts at x = 27.
		Assert.True(X(level.enemy) > 26);
		P1.transform.position = new Vector3(18, 0.5f);
		level.Run(1);
		Assert.Equal(-3, body.velocity.x);
		RunUntil(() => body.velocity.x == 0, 200);
		Assert.True(X(level.enemy) - X(P1) < 1.2f);
		RunUntil(() => dagger.activeSelf, 60);
		level.Run(1);
		Assert.False(dagger.activeSelf);
	}

	[Fact]
	public void ArcherShootsAfter2SecondsInSightTheWayItFacesAndTheArrowGoesAtContact()
	{
		level.Run(1, "swap");
		RunUntil(() => X(P2) < -11.6f, 20, "left");
		// 95 to 105 frames bracket 2 s at 0.02 s a frame.
		Assert.InRange(RunUntil(() => Arrows().Length > 0, 120), 95, 105);
		level.Run(1);
		Assert.Equal(16, Body(Arrows()[0].gameObject).velocity.x);
		RunUntil(() => Arrows().Length == 0, 60);
		Assert.Equal(90, Player(P2).Health);
	}

	[Fact]
	public void ADaggerHitHoldsTheArcherASecondBeforeItLoadsItsBow()
	{
		level.Run(1, "left");
		P1.transform.position = new Vector3(-20.8f, 0.5f);
		// 145 to 155 frames are about 3 s: the one-second hold after the hit plus the 2 s load.
		Assert.InRange(RunUntil(() => Arrows().Length > 0, 200), 145, 155);
	}

	[Fact]
	public void BoulderDropsOnceACharacterIsBelowAndReportsAStrikeWhileFalling()
	{
		StringWriter log = new StringWriter();
		// Debug.Log writes to Console, so redirecting Console.Out captures the boulder's message.
		Console.SetOut(log);
		Rigidbody2D body = Body(level.boulder);
		RunUntil(() => X(P1) < -3, 60, "left");
		Assert.Equal(0, body.gravityScale);
		RunUntil(() => body.gravityScale == 1, 10, "left");
		level.Run(70);
		Assert.Contains("Take damage", log.ToString());
	}

	[Fact]
	public void TouchingAnEnemyCosts10HealthKnocksBackAndSetsTheDamageTrigger()
	{
		level.Run(1, "left");
		// At x = 21.5, player 1's box (21.1 to 21.9) overlaps the enemy's box (21.6 to 22.4).
		P1.transform.position = new Vector3(21.5f, 0.5f);
		level.Run(2);
		Assert.Equal(90, Player(P1).Health);
		Assert.True(Body(P1).velocity.y > 0);
		Assert.True(Body(P1).velocity.x < 0);
		Assert.Contains("damageTrigger", P1.GetComponent<Animator>().triggers);
	}

	[Fact]
	public void FootstepsPlayClip0WhileWalkingOnTheGroundAndPauseStandingOrFlying()
	{
		AudioSource steps = P1.transform.Find("AudioManager").GetComponent<AudioSource>();
		// Load called playFootSteps on both characters, so the source plays before any frame; one
		// frame of standing still pauses it.
		Assert.True(steps.isPlaying);
		Assert.Equal("footsteps", steps.clip.name);
		level.Run(1);
		Assert.False(steps.isPlaying);
		level.Run(5, "right");
		Assert.True(steps.isPlaying);
		level.Run(10, "right", "jump");
		Assert.False(steps.isPlaying);
	}

	// The rules and branches that the jobs rest on.

	[Fact]
	public void ACeilingOverheadForcesCrouchSpeed()
	{
		RunUntil(() => X(P1) < 1.2f, 20, "left");
		level.Run(10, "left");
		// Walking speed is 10, so under the low ceiling the character moves at 0.36 of it.
		Assert.Equal(-3.6f, Body(P1).velocity.x, 1);
	}

	[Fact]
	public void NoJumpInTheAirOrOnALadderWhereDownWinsOverJump()
	{
		level.Run(1, "jump");
		level.Run(10);
		level.Run(1, "jump");
		Assert.Equal(95, Player(P1).Stamina);
		level.Run(60);
		RunUntil(() => P1.GetComponent<PlayerClimb>().getIsOnLadder(), 40, "right");
		level.Run(10);
		float stamina = Player(P1).Stamina;
		level.Run(2, "jump");
		Assert.Equal(stamina, Player(P1).Stamina);
		Assert.Equal(3, Body(P1).velocity.y);
		level.Run(2, "jump", "down");
		Assert.Equal(-3, Body(P1).velocity.y);
	}

	[Fact]
	public void StaminaAtZeroForcesTheSwap()
	{
		Player(P1).Stamina = 0.01f;
		level.Run(1, "right");
		Assert.True(Player(P2).IsActive);
		Assert.Equal(100, Player(P1).Stamina);
	}

	[Fact]
	public void RoomsStartAtMultiplesOf14By10()
	{
		// Rooms begin at multiples of 14 in x and 10 in y. x = 14 lies in the room centred at 21,
		// 13.99 is still in room 0, -0.01 is in room -1, and y = 10.5 is in the room above,
		// centred at y = 15.
		foreach ((float x, float y, float centreX, float centreY) in new[] { (14f, 0.5f, 21f, 5f), (13.99f, 0.5f, 7f, 5f), (-0.01f, 0.5f, -7f, 5f), (2f, 10.5f, 7f, 15f) })
		{
			P1.transform.position = new Vector3(x, y);
			level.Run(1);
			Assert.Equal(new Vector3(centreX, centreY, -10), level.mainCamera.transform.position);
		}
	}

	[Fact]
	public void ArcherCloseUpShootsOnTheSame2SecondLoad()
	{
		level.Run(1);
		P1.transform.position = new Vector3(-21, 0.5f);
		Assert.InRange(RunUntil(() => Player(P1).Health < 100, 120), 95, 105);
		Assert.Equal(90, Player(P1).Health);
	}
}
