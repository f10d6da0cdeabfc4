using UnityEngine;
using UnityEngine.Events;

public class CharacterController2D : MonoBehaviour
{
	[SerializeField] private float m_JumpForce = 400f;							// Amount of force added when the player jumps.
	[Range(0, 1)] [SerializeField] private float m_CrouchSpeed = .36f;			// Amount of maxSpeed applied to crouching movement. 1 = 100%
	[Range(0, .3f)] [SerializeField] private float m_MovementSmoothing = .05f;	// How much to smooth out the movement
	[SerializeField] private bool m_AirControl = false;							// Whether or not a player can steer while jumping;
	[SerializeField] private LayerMask m_WhatIsGround;                          // A mask determining what is ground to the character
	[SerializeField] private Transform m_GroundCheck;							// A position marking where to check if the player is grounded.
	[SerializeField] private Transform m_CeilingCheck;							// A position marking where to check for ceilings
	[SerializeField] private Collider2D m_CrouchDisableCollider;				// A collider that will be disabled when crouching

	const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
	public bool Grounded;            // Whether or not the player is grounded.
	const float k_CeilingRadius = .2f; // Radius of the overlap circle to determine if the player can stand up
	private Rigidbody2D m_Rigidbody2D;
	private bool m_FacingRight = true;  // For determining which way the player is currently facing.
	private Vector3 m_Velocity = Vector3.zero;

	[HeaderAttribute("Events")]
	[Space]

	public UnityEvent OnJumpEvent;

	[System.Serializable]
	public class BoolEvent : UnityEvent<bool> { }
	public BoolEvent OnCrouchEvent;

	[System.Serializable]
	public class FloatEvent : UnityEvent<float> { }
	public FloatEvent OnLandEvent;

	private bool m_wasCrouching = false;

	private PlayerController playerController;
	private PlayerClimb playerClimb;

	private void Awake()
	{
		m_Rigidbody2D = GetComponent<Rigidbody2D>();

		if (OnJumpEvent == null) { OnJumpEvent = new UnityEvent(); }
		if (OnLandEvent == null) { OnLandEvent = new FloatEvent(); }
		if (OnCrouchEvent == null) { OnCrouchEvent = new BoolEvent(); }

		playerController = GetComponent<PlayerController>();
		playerClimb = GetComponent<PlayerClimb>();
	}

	private void FixedUpdate()
	{
		// The old value is kept so landing is caught only on the frame grounded turns from false
		// to true.
		bool wasGrounded = Grounded;
		Grounded = false;

		Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
		for (int i = 0; i < colliders.Length; i++)
		{
			// Skips this object's own colliders, so the player never counts as standing on itself.
			if (colliders[i].gameObject != gameObject)
            {
				Grounded = true;
				if (!wasGrounded)
				{
					// Passes the vertical speed at touchdown, which is used for fall damage.
					playerController.OnLand(m_Rigidbody2D.velocity.y);
					wasGrounded = true;
				}
			}
		}

	}

	public void Move(float move, bool crouch, bool jump)
	{
		// If crouching, check to see if the character can stand up
		if (!crouch)
		{
			// If the character has a ceiling preventing them from standing up, keep them crouching
			if (Physics2D.OverlapCircle(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround))
			{
				// A ceiling forces crouching, so the player can't stand up into geometry.
				crouch = true;
			}
		}

		// only control the player if grounded or airControl is turned on
		if (Grounded || m_AirControl)
		{

			// If crouching
			if (crouch)
			{
				// The crouch event fires only on a change, not every frame.
				if (!m_wasCrouching)
				{
					m_wasCrouching = true;
					OnCrouchEvent.Invoke(true);
				}

				// Reduce the speed by the crouchSpeed multiplier
				move *= m_CrouchSpeed;

				// Disable one of the colliders when crouching
				if (m_CrouchDisableCollider != null)
					m_CrouchDisableCollider.enabled = false;
			} else
			{
				// Enable the collider when not crouching
				if (m_CrouchDisableCollider != null)
					m_CrouchDisableCollider.enabled = true;

				if (m_wasCrouching)
				{
					m_wasCrouching = false;
					OnCrouchEvent.Invoke(false);
				}
			}

			// Move the character by finding the target velocity
			Vector3 targetVelocity = new Vector2(move * 10f, m_Rigidbody2D.velocity.y);
			// And then smoothing it out and applying it to the character
			m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity, m_MovementSmoothing);

			// If the input is moving the player right and the player is facing left...
			if (move > 0 && !m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
			// Otherwise if the input is moving the player left and the player is facing right...
			else if (move < 0 && m_FacingRight)
			{
				// ... flip the player.
				Flip();
			}
		}
		// If the player should jump...
		if (Grounded && jump && !playerClimb.getIsOnLadder())
		{
			// Add a vertical force to the player.
			Grounded = false;
			m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
			OnJumpEvent.Invoke();
		}


		// On a ladder, vertical speed is set straight each call: 0 by default, 3 while Jump is
		// held, and -3 while Down is held, with Down winning when both are held.
		if (playerClimb.getIsOnLadder())
		{
			Vector2 velocity = m_Rigidbody2D.velocity;
			velocity.y = 0;


			if (playerClimb.isClimbing())
			{
				velocity.y = 3f;
			}
			if (playerClimb.isClimbingDown())
			{
				velocity.y = -3f;
			}

			m_Rigidbody2D.velocity = velocity;
			Debug.Log("Climb");
		}
	}


	/// <summary>
	/// Flips the x scale, so child objects such as the dagger mirror too.
	/// </summary>
	private void Flip()
	{
		// Switch the way the player is labelled as facing.
		m_FacingRight = !m_FacingRight;

		// Multiply the player's x local scale by -1.
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}
}
