/*
 * The first Space press sets fly and isDead. In the same move call this moves the object to the
 * dead layer and sets its vertical speed to PS, keeping x.
 */
using UnityEngine;

public class shiyan : MonoBehaviour
{
    private Rigidbody2D rb;
    private Collider2D co;
    public float PS;
    
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        co = GetComponent<Collider2D>();
    }
    public bool isDead;
    public bool fly;
    // Update is called once per frame
    void Update()
    {
        move();
    }

    void move() {
        if (Input.GetKeyDown(KeyCode.Space) && fly==false)
        {
            isDead = true;
            fly = true;
        }
        if (isDead)
        {
            gameObject.layer = LayerMask.NameToLayer("dead");
            rb.velocity = new Vector2(rb.velocity.x, PS);
            // Clearing isDead limits the launch to one frame. Because fly stays true, later
            // presses do nothing.
            isDead = false;
        }
    }
}
