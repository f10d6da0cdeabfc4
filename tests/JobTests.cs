using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test drives a fresh level, the one the example builds, through held input and frames.
public class JobTests
{
	readonly Level level = Level.Load();

	static PlayerController Player(GameObject character) => character.GetComponent<PlayerController>();
	static Rigidbody2D Body(GameObject g) => g.GetComponent<Rigidbody2D>();

	// Runs frames, holding the words, until the condition holds; fails after the given number of frames.
	void RunUntil(Func<bool> done, int most, params string[] words)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < most, "condition not reached");
			level.Run(1, words);
		}
	}

	[Fact]
	public void WalkMovesTurnsDrainsStaminaAndRaisesDust()
	{
		level.Run(1);
		ParticleSystem dust = Player(level.player1).Dust;
		dust.Stop();
		level.Run(20, "right");
		Assert.Equal(10, Body(level.player1).velocity.x, 1);
		Assert.Equal(100 - 20 * 0.01f, Player(level.player1).Stamina, 3);
		Assert.True(dust.isPlaying);
		level.Run(1, "left");
		Assert.Equal(-1, level.player1.transform.localScale.x);
	}
}
