/*
 * Drives an enemy as a small state machine that is re-evaluated every frame. A melee enemy patrols
 * and turns at ledges, runs at a player seen on a horizontal raycast, and swings a child dagger
 * when close. A ranged enemy stands and fires arrows on a timer instead. checkForPlayer picks the
 * state and may turn the enemy to face the player. HIT keeps that choice from running until
 * setStateisIdle is called.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    //Class for controllign enemys
    enum Type { MELEE, RANGED }
    enum State { WONDER, RUN, ATTACK, IDLE, HIT}

    [SerializeField] Type type;
    [SerializeField] State state;

    [SerializeField] LayerMask playerLeyerMask;
    [SerializeField] GameObject arrowPrefab;
    [SerializeField] float movSpeed;

    /// <summary>
    /// Starts at 2, so the first call to attack already passes both thresholds. After that the
    /// counter restarts from 0.
    /// </summary>
    [SerializeField] float attackCounter = 2;

    /// <summary>
    /// Set to (1,0) in Start and only ever negated, so it is always (1,0) or (-1,0).
    /// </summary>
    Vector2 movDirection;
    bool leftDirection;
    GameObject edgeDetectorOb;
    Rigidbody2D rigidbody;

    float loadBow = 0f;

    // Start is called before the first frame update
    void Start()
    {
        movDirection = Vector2.right;
        edgeDetectorOb = loadChildwithName("Edge Detector");
        rigidbody = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        switch (type)
        {
            case Type.MELEE: StartCoroutine("meleeEnemy"); break;
            case Type.RANGED: StartCoroutine("rangeEnemy"); break;
        }
    }

    void rangeEnemy()
    {
        if (state != State.HIT)
        {
            state = checkForPlayer();
        }
        switch (state)
        {
            case State.WONDER: idle(); break;
            case State.RUN: movementAim(); break;
            case State.ATTACK: movementAim(); break;
            case State.IDLE: idle(); break;
        }
    }

    /// <summary>
    /// Fires once the bow has loaded for more than 2 seconds with the player in sight, then starts
    /// the count again.
    /// </summary>
    void movementAim()
    {
        loadBow += Time.deltaTime;
        if (loadBow > 2)
        {
            loadBow = 0;
            shootBow();
        }
    }

    void shootBow()
    {
        GameObject arrow = Instantiate(arrowPrefab, edgeDetectorOb.transform.position, transform.rotation);
        arrow.transform.eulerAngles += new Vector3(0, 0, 90);
        // With movDirection (1,0) the arrow gets a one-off push of (800,0).
        arrow.GetComponent<Rigidbody2D>().AddForce(movDirection * 800);
        arrow.GetComponent<Rigidbody2D>().centerOfMass = new Vector2(-0.5f, 0);
    }
    void meleeEnemy()
    {
        if (state != State.HIT)
        {
            state = checkForPlayer();
        }
        switch (state)
        {
            case State.WONDER: movementWonder(); break;
            case State.RUN: movementRun(); break;
            case State.ATTACK: attack(); break;
            case State.IDLE: idle(); break;
        }
    }


    void changeDirection()
    {
        leftDirection = !leftDirection;
        movDirection *= -1;
        // The 180-degree turn about y mirrors the sprite and its child edge detector to the new
        // side.
        transform.eulerAngles += new Vector3(0, 180f, 0);
    }

    /// <summary>
    /// Only records the flag; movDirection and the rotation stay unchanged.
    /// </summary>
    void changeDirection(bool direction)
    {
        leftDirection = direction;
    }

    void attack()
    {

        rigidbody.velocity = Vector2.zero;

        attackCounter += Time.deltaTime;

        // After a reset, the dagger is shown once the counter reaches 1 second and hidden again at
        // 1.02, so it is active for about 0.02 seconds in each cycle. From the starting value of
        // 2, both steps run in the same call.
        if (attackCounter >= 1)
        {
            transform.Find("dagger").gameObject.SetActive(true);

            if (attackCounter >= 1.02f)
            {
                attackCounter = 0;
                transform.Find("dagger").gameObject.SetActive(false);
            }
        }
    }

    public void setStateisIdle()
    {
        state = State.IDLE;
    }

    public void setStateisHit(Vector2 dir)
    {
        state = State.HIT;
        rigidbody.velocity = Vector2.zero;
        // Lifts the knockback upward: a dir of (1,0) becomes (1,0.5), giving a force of (200,100).
        dir.y += 0.5f;
        rigidbody.AddForce(dir * 200);
    }

    void idle()
    {
        // Resets the bow, so a ranged enemy must load for 2 seconds again before it fires.
        loadBow = 0;
    }

    void movementRun()
    {
        Vector2 mov = rigidbody.velocity;
        mov.x = movSpeed * movDirection.x * 1.5f;
        rigidbody.velocity = mov;

        // Running always hides the dagger, so leaving ATTACK never leaves it active.
        transform.Find("dagger").gameObject.SetActive(false);
    }

    void movementWonder()
    {
        Vector2 mov = rigidbody.velocity;
        mov.x = movSpeed * movDirection.x;
        rigidbody.velocity = mov;

        // Casts 2 units down from the edge detector on the layer mask 1 << 9. The enemy turns when
        // nothing is found, or when the surface found lies less than 0.2 units from its own
        // height.
        RaycastHit2D hit = Physics2D.Raycast(edgeDetectorOb.transform.position, Vector2.down, 2f, 1 << 9);
        if (!hit.collider || Mathf.Abs(hit.point.y - transform.position.y) < 0.2f)
        {
            changeDirection();
        }
    }

    State checkForPlayer()
    {
        RaycastHit2D hitLeft = Physics2D.Raycast(transform.position, Vector2.left, 10f, playerLeyerMask);
        RaycastHit2D hitRight = Physics2D.Raycast(transform.position, Vector2.right, 10f, playerLeyerMask);
        // The left ray is tested first. If it hits anything not tagged Player, WONDER is returned
        // without checking the right ray.
        if (hitLeft.collider)
        {
            if(hitLeft.collider.tag != "Player")
            {
                return State.WONDER;
            }
            if(movDirection != Vector2.left)
            {
                changeDirection();
            }
            // Within 0.8 units of the hit point the enemy attacks; farther away it runs toward the
            // player.
            if(Vector3.Distance(hitLeft.point, transform.position) < 0.8)
            {
                return State.ATTACK;
            }
            return State.RUN;
        }
        else if (hitRight.collider)
        {
            if (hitRight.collider.tag != "Player")
            {
                return State.WONDER;
            }
            if (movDirection != Vector2.right)
            {
                changeDirection();
            }
            if (Vector3.Distance(hitRight.point, transform.position) < 0.8)
            {
                return State.ATTACK;
            }
            return State.RUN;
        }
        return State.WONDER;
    }

    
    GameObject loadChildwithName(string name)
    {
        if (transform.Find(name))
        {
            return transform.Find(name).gameObject;
        }
        Debug.Log("Coudent find game object with name " + name);

        return null;
    }
}
