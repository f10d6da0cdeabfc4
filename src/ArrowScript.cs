using UnityEngine;

public class ArrowScript : MonoBehaviour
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
    /// Any contact at all removes the arrow, including hits on the archer itself.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
       Destroy(gameObject);
    }
}
