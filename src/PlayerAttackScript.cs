using UnityEngine;

public class PlayerAttackScript : MonoBehaviour
{   
    Animator animator;
    [SerializeField] KeyCode attackKey;

    Collider2D daggerCollider;

    [SerializeField] ContactFilter2D contactFilter2d;

    // Start is called before the first frame update
    void Start()
    {
        daggerCollider = transform.Find("dagger").GetComponent<Collider2D>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Attacks start only from the Idle state on layer 0, so pressing during another animation
        // is ignored.
        if(Input.GetKeyDown(attackKey))
        {
            if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                animator.SetTrigger("attackTrigger");
            }
        }
    }
}
