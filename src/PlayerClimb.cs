/*
 * Tracks whether the player is inside a trigger tagged Ladder, turning gravity off on entry and
 * setting it back to 3 on exit. It also samples the Jump and Down buttons every frame so the
 * movement code can read climb input.
 */
using UnityEngine;

public class PlayerClimb : MonoBehaviour
{

    PlayerController playerController;
    [SerializeField] bool isOnLadder;

    private bool climb = false;
    private bool climbDown = false;

    // Start is called before the first frame update
    void Start()
    {
        playerController = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        // The Jump button doubles as climb-up while on a ladder.
        climb = Input.GetButton("Jump");
        climbDown = Input.GetButton("Down");
    }


    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Ladder")
        {
            isOnLadder = true;
            GetComponent<Rigidbody2D>().gravityScale = 0f;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Ladder")
        {
            isOnLadder = false;
            GetComponent<Rigidbody2D>().gravityScale = 3f;
        }
    }

    public bool getIsOnLadder()
    {
        return isOnLadder;
    }
    

    public bool isClimbing()
    {
        return climb;
    }
    public bool isClimbingDown()
    {
        return climbDown;
    }
}
