/*
 * Runs one player. While IsActive it reads input, moves through CharacterController2D, drains
 * stamina, plays footstep audio and dust, and scales the health and stamina bars. While inactive
 * it freezes horizontal position and does nothing else. Hard landings and enemy contact reduce
 * health.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public float MoveSpeed = 10f;

	private CharacterController2D controller;

	[HideInInspector]
	public float Health = 100;
	[HideInInspector]
	public float Stamina = 100;

	public float StaminaWalkDrain = 0.01f;
	public float StaminaJumpDrain = 5f;

	public bool IsActive;

	public ParticleSystem Dust;

	//UI
	GameObject healthBar;
	GameObject staminaBar;

	// Start is called before the first frame update
	void Start()
	{
		controller = GetComponent<CharacterController2D>();
		healthBar = GameObject.Find("HealthPivot");
		staminaBar = GameObject.Find("StaminaPivot");
	}

	// Update is called once per frame
	void Update()
	{
		if (!IsActive)
		{
			// Freezing X while leaving Y free lets an inactive player still fall but not slide.
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
			return;
		}
		else
		{
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
		}

		Move();
		UpdateStats();
	}

	void Move()
    {
		float horizontalMove = Input.GetAxisRaw("Horizontal") * MoveSpeed;
		bool jump = Input.GetButtonDown("Jump");
		controller.Move(horizontalMove, false, jump);

		if(horizontalMove != 0 && controller.Grounded)
		{
			transform.Find("AudioManager").GetComponent<AudioSource>().UnPause();
		}
		else
		{
			transform.Find("AudioManager").GetComponent<AudioSource>().Pause();
		}

		//Play Dust
		if(horizontalMove != 0)
		{
			// Drains once per frame, so at 0.01 a full 100 stamina lasts 10000 frames of walking.
			Stamina -= StaminaWalkDrain;

			//play dust if we are on the ground
			if (controller.Grounded)
			{
				Dust.Play();
			}
		}

		// Health and Stamina are clamped at 0 only here, so only while this player is active.
		if (Health < 0)
		{
			Health = 0;
		}
		if (Stamina < 0)
		{
			Stamina = 0;
		}
	}


	public void OnJump()
    {
		Stamina -= StaminaJumpDrain;
		Dust.Play();
	}

	public void OnLand(float velocity)
	{
		Dust.Play();
		// Only hard landings hurt: landing at -18 costs 18 health, while landing at -14 costs
		// nothing.
		if (Mathf.Abs(velocity) >= 15)
		{
			Health -= Mathf.Abs(velocity);
		}
	}

	void UpdateStats()
    {
		Vector3 healthScale = healthBar.transform.localScale;
		Vector3 staminaScale = staminaBar.transform.localScale;

		// Bars scale with the value out of 100: Health 50 gives an x scale of 0.5.
		healthScale.x = Health / 100f;
		staminaScale.x = Stamina / 100f;
		healthBar.transform.localScale = healthScale;
		staminaBar.transform.localScale = staminaScale;
	}


	void takeDamage(int dmg, Vector2 dir)
    {
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		dir.y += 0.5f;
		GetComponent<Rigidbody2D>().AddForce(dir * 200);
		GetComponent<Animator>().SetTrigger("damageTrigger");
		Health -= dmg;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		if(collision.gameObject.tag == "Enemy")
        {
			// Knockback points away from the enemy: an enemy to the left of the player pushes it
			// right.
			Vector2 dir = collision.transform.position.x < transform.position.x ? Vector2.right : Vector2.left ;
			takeDamage(10, dir);
		}
	}

	


}
