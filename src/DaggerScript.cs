using UnityEngine;

public class DaggerScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Pushes the hit enemy away from the dagger, along the side it lies on.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Enemy")
        {

            Vector2 dir;
            if (collision.transform.position.x > transform.position.x)
            {
                dir = Vector2.right;
            }
            else
            {
                dir = Vector2.left;
            }
            // The enemy needs an EnemyManager component, or this call throws.
            collision.gameObject.GetComponent<EnemyManager>().getHit(dir);
        }
    }

}
