// The host's part that a scene would hold: the level's objects, their components and inspector values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Load builds every object of the level through Make, Character and Enemy, and fills private
/// inspector fields with Set. It then runs Awake and Start once. Run sets the input and steps
/// frames, and View reads the state back as text.
/// </summary>
public class Level
{
	public const int PlayerLayer = 8, GroundLayer = 9;
	/// <summary>
	/// Maps each command word to the Input name it holds. Null means the word holds nothing: left
	/// and right go through the Horizontal axis, and wait only lets frames pass. Attack holds "F",
	/// the name that GetKeyDown looks up for KeyCode.F.
	/// </summary>
	static readonly Dictionary<string, string> Buttons = new Dictionary<string, string>
	{
		["jump"] = "Jump", ["down"] = "Down", ["swap"] = "Swap", ["attack"] = nameof(KeyCode.F), ["left"] = null, ["right"] = null, ["wait"] = null
	};
	/// <summary>
	/// Program checks typed words against this list before calling Run, because Run indexes Buttons
	/// and an unknown word would throw KeyNotFoundException.
	/// </summary>
	public static readonly string[] Words = Buttons.Keys.ToArray();

	public GameObject player1, player2, healthBar, staminaBar, mainCamera, victory, enemy, archer, boulder;

	/// <summary>
	/// Positions are local to the parent, or world positions when parent is null. A Collider2D of
	/// width by height is added only when width &gt; 0, so the default gives a bare object.
	/// Example: the ground, 58 by 1 at y = -0.5, spans x -29 to 29 with its top at y = 0.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent = null, float width = 0, float height = 0, int layer = 0, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { layer = layer, tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y);
		if (width > 0)
		{
			g.AddComponent<Collider2D>().size = new Vector2(width, height);
		}
		return g;
	}

	// Sets an inspector value by name, as Unity's serializer does.
	static void Set(object target, string field, object value)
	{
		FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		// An enum field takes the value through Enum.ToObject, so an int can fill it. Any other
		// field needs a value of its own type, and an unknown name leaves f null, so SetValue
		// throws.
		f.SetValue(target, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
	}

	static GameObject Character(string name, float x)
	{
		GameObject p = Make(name, x, 0.5f, null, 0.8f, 1, PlayerLayer, "Player");
		p.AddComponent<Rigidbody2D>().gravityScale = 3;
		p.AddComponent<Animator>();
		CharacterController2D controller = p.AddComponent<CharacterController2D>();
		PlayerController player = p.AddComponent<PlayerController>();
		p.AddComponent<PlayerClimb>();
		Set(p.AddComponent<PlayerAttackScript>(), "attackKey", KeyCode.F);
		Set(p.AddComponent<PlayerAudio>(), "audioClips", new[] { new AudioClip { name = "footsteps" } });
		GameObject dagger = Make("dagger", 0.6f, 0, p.transform, 0.6f, 0.2f);
		dagger.GetComponent<Collider2D>().isTrigger = true;
		dagger.AddComponent<DaggerScript>();
		Make("AudioManager", 0, 0, p.transform).AddComponent<AudioSource>();
		player.Dust = Make("Dust", 0, -0.5f, p.transform).AddComponent<ParticleSystem>();
		player.MoveSpeed = 1;
		// 1 << 9 = 512, a mask with only the ground layer's bit set, so the ground checks see only
		// the ground, the walls, the ledge, the low walls and the low ceiling.
		Set(controller, "m_WhatIsGround", (LayerMask)(1 << GroundLayer));
		Set(controller, "m_GroundCheck", Make("GroundCheck", 0, -0.7f, p.transform).transform);
		Set(controller, "m_CeilingCheck", Make("CeilingCheck", 0, 0.6f, p.transform).transform);
		Set(controller, "m_AirControl", true);
		controller.OnJumpEvent = new UnityEvent();
		controller.OnJumpEvent.AddListener(player.OnJump);
		return p;
	}

	static GameObject Enemy(string name, float x, int type, float speed, GameObject arrowPrefab)
	{
		GameObject e = Make(name, x, 0.5f, null, 0.8f, 1, 0, "Enemy");
		e.AddComponent<Rigidbody2D>();
		EnemyController controller = e.AddComponent<EnemyController>();
		e.AddComponent<EnemyManager>();
		Set(controller, "type", type);
		Set(controller, "playerLeyerMask", (LayerMask)(1 << PlayerLayer));
		Set(controller, "movSpeed", speed);
		Set(controller, "arrowPrefab", arrowPrefab);
		Make("Edge Detector", 0.7f, 0, e.transform);
		Make("dagger", 0.6f, 0, e.transform).SetActive(false);
		return e;
	}

	// Rooms are 14 x 10; the ground's top is y = 0. Player 2 waits in room -1, player 1 starts in room 0.
	public static Level Load()
	{
		// Scene, Physics2D and Input keep static state, so clearing first makes each Load start
		// from an empty scene with no contacts and no held input.
		Scene.Clear();
		Level level = new Level();
		Make("ground", 0, -0.5f, null, 58, 1, GroundLayer);
		Make("wall", -28.5f, 5, null, 1, 10, GroundLayer);
		Make("wall", 28.5f, 5, null, 1, 10, GroundLayer);
		// Spans y 1.1 to 2.1 over x 0.2 to 1.2, so its bottom sits 0.1 above the top of a standing
		// character at y = 1.
		Make("low ceiling", 0.7f, 1.6f, null, 1, 1, GroundLayer);
		Make("ladder", 5.5f, 2.75f, null, 1, 5.5f, 0, "Ladder").GetComponent<Collider2D>().isTrigger = true;
		Make("ledge", 8, 4.75f, null, 4, 0.5f, GroundLayer);
		Make("low wall", 16.75f, 0.3f, null, 0.5f, 0.6f, GroundLayer);
		Make("low wall", 27.25f, 0.3f, null, 0.5f, 0.6f, GroundLayer);

		// Rooms are 14 wide, so x = 2 lies in room 0 (0 to 14) and x = -10 in room -1 (-14 to 0).
		level.player1 = Character("player 1", 2);
		level.player2 = Character("player 2", -10);
		level.enemy = Enemy("enemy", 22, 0, 2, null);
		GameObject arrow = Make("arrow", 0, 0, null, 0.5f, 0.1f, 0, "Enemy");
		arrow.AddComponent<Rigidbody2D>().gravityScale = 0;
		arrow.AddComponent<ArrowScript>();
		// Once out of the scene list, the arrow is neither stepped nor seen by physics; it only
		// serves as the archer's prefab, and Instantiate adds each copy to the scene.
		Scene.objects.Remove(arrow);
		level.archer = Enemy("archer", -22, 1, 0, arrow);
		level.boulder = Make("boulder", -4, 8, null, 1, 1);
		level.boulder.AddComponent<Rigidbody2D>().gravityScale = 0;
		Set(level.boulder.AddComponent<BoulderController>(), "playerLayerMask", (LayerMask)(1 << PlayerLayer));

		level.healthBar = Make("HealthPivot", 0, 0);
		level.staminaBar = Make("StaminaPivot", 0, 0);
		level.mainCamera = Make("Main Camera", 7, 5, null, 0, 0, 0, "MainCamera");
		level.mainCamera.AddComponent<Camera>();
		level.victory = Make("victory screen", 0, 0);
		level.victory.SetActive(false);
		GameManager manager = Make("GameManager", 0, 0).AddComponent<GameManager>();
		manager.Player1 = level.player1;
		manager.Player2 = level.player2;
		Set(manager, "victoryScreen", level.victory);

		// Runs Awake, then Start, once all fields are filled and before any frame steps.
		Scene.Begin();
		// The walk clip's animation event would start the footsteps; no clips play here.
		level.player1.GetComponent<PlayerAudio>().playFootSteps();
		level.player2.GetComponent<PlayerAudio>().playFootSteps();
		return level;
	}

	// Holds what the words name (left, right, jump, down, swap, attack; wait for nothing) for some frames.
	public void Run(int frames, params string[] words)
	{
		Input.SetAxis("Horizontal", words.Contains("left") ? -1 : words.Contains("right") ? 1 : 0);
		// Hold replaces the whole held set, releasing any button not named, and marks as pressed
		// only names that were not already held. Pressed is cleared at each frame's end, so
		// Run(20, "jump") presses jump on its first frame and holds it for the other 19, and a
		// second Run(20, "jump") right after presses nothing.
		Input.Hold(words.Select(w => Buttons[w]).Where(b => b != null).ToArray());
		for (int i = 0; i < frames; i++)
		{
			Scene.Step();
		}
	}

	static string At(GameObject g) => $"({g.transform.position.x:0.00}, {g.transform.position.y:0.00})";

	// One short view: the characters, the HUD, the camera, and the other active root objects that move.
	public string View()
	{
		List<string> lines = new List<string>();
		foreach (GameObject p in new[] { player1, player2 })
		{
			PlayerController player = p.GetComponent<PlayerController>();
			List<string> triggers = p.GetComponent<Animator>().triggers;
			bool steps = p.transform.Find("AudioManager").GetComponent<AudioSource>().isPlaying;
			lines.Add($"{p.name} {At(p)} health {player.Health:0.##} stamina {player.Stamina:0.##}{(player.IsActive ? " (in control)" : "")}; facing {(p.transform.localScale.x < 0 ? "left" : "right")}; footsteps {(steps ? "playing" : "paused")}; triggers [{string.Join(" ", triggers)}]");
			// Cleared after reading, so the next View shows only the triggers set since this one.
			triggers.Clear();
		}
		lines.Add($"HUD health {healthBar.transform.localScale.x:0.###} stamina {staminaBar.transform.localScale.x:0.###}; camera {At(mainCamera)}");
		// Any active body not tagged Player: the enemy, the archer, the boulder and any arrows in
		// the scene. The query runs when string.Join enumerates it.
		IEnumerable<string> shown = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.tag != "Player")
			.Select(b => b.gameObject.name + " " + At(b.gameObject) + (b.transform.Find("dagger")?.gameObject.activeSelf == true ? " dagger out" : ""));
		lines.Add("objects: " + string.Join(", ", victory.activeSelf ? shown.Append("victory screen") : shown));
		return string.Join(Environment.NewLine, lines);
	}
}
