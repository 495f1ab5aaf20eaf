using UnityEngine;

public class Water : MonoBehaviour
{
    public float upSpeed;
    private Rigidbody2D rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();  
    }

    // Update is called once per frame
    void Update()
    {
        rb.velocity = Vector2.up * upSpeed;
    }
}
