/*
 * Hangs until a downward raycast of up to 20 units on the player layer mask hits an object tagged
 * Player, then turns gravity on. While it still has vertical velocity, touching the player logs
 * damage.
 */
using UnityEngine;

public class BoulderController : MonoBehaviour
{
    Rigidbody2D rigidbody;

    [SerializeField] LayerMask playerLayerMask;
    [SerializeField] bool isFalling;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
    }
    // Update is called once per frame
    void Update()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.down, 20f, playerLayerMask);
        if (hit.collider && hit.collider.gameObject.tag == "Player") {
            rigidbody.gravityScale = 1;
        }
        
        // Any nonzero vertical speed, rising or falling, counts as falling.
        if(rigidbody.velocity.y != 0) {
            isFalling = true;
        }
        else {
            isFalling = false;
        }
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if(collision.gameObject.tag == "Player" && isFalling) {
            Debug.Log("Take damage");
        }
    }
}
