/*
 * Each frame this reads horizontal input to set velocity, facing and the run animation, casts rays
 * to find a low obstacle ahead and hop over it, then checks for death. The hop blocks movement,
 * starts the IE coroutine and calls LRM after a delay for a sideways push; IE gives control back
 * once the obstacle condition clears. The player dies by overlapping a filled cell of the Board
 * tilemap, touching Water, or touching a Fish's circle collider. Dead sets flags on GameOver,
 * stops movement and launches the body upward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class player : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sr;
    //右移动的速度
    public float PS;
    //左右更折返时的x轴速度
    private float Xv;
    //折返时，用于翻转图像的标志
    private float fx;

    //box的层
    public LayerMask boxLayer;
    public float rayDistance;

    public float JS;
    //相向前后的力度
    public float LRS;
    //获取x轴速度后再添加force的延迟时间
    public float time;
    //是否给角色添加向前向后的力
    private bool isAddForce;
    //若在空中将player固定在空中
    private bool holdInAir;
    //等待下面的timer结束再释放player
    private bool isIE;
    //固定在空中的等待时间
    public float IETime;
    //射线检测角色是否在地面上下左右的长度
    public float downlayer;
    public float uplayer;
    //角色是否存活
    private bool isDead;
    //动画动作切换的延迟时间
    private float delayToIdle;
    //地面的方块tile
    public Tilemap tilemap { get; private set; }
    //在任何情况下停止玩家的移动，只在该脚本内更改
    private bool Canmove = true;
    //调用该脚本，负责游戏结束时的一些废物
    public GameOver GameOver { get; private set; }
    public AudioClip step;
    public AudioClip jump;
    public static bool isOnGround;
    


    // Start is called before the first frame update
    void Start()
    {
        delayToIdle = 0f;
        isDead = false;
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        // Needs a scene object named Board with a Tilemap among its children.
        tilemap = GameObject.Find("Board").GetComponentInChildren<Tilemap>();
    }

    // Update is called once per frame
    void Update()
    {
        // move runs first so Ray aims its forward rays with this frame's Xv.
        move();
        Ray();
        DeadCheck();
    }

    private void move()
    {
        Xv = Input.GetAxisRaw("Horizontal");
        if (Canmove == true)
        {
            rb.velocity = new Vector2(Xv * PS, rb.velocity.y);
            //0.22是第一次贴图的时候原来x方向长度
            if (Xv != 0)
            {
                // A negative x scale flips the sprite, so Xv = 1 gives scale x = -0.22. fx keeps
                // the last nonzero direction, which LRM uses for the push.
                transform.localScale = new Vector3(-Xv * 0.22F, 0.22f, 1f);
                fx = Xv;
            }
            if (Mathf.Abs(Xv) > Mathf.Epsilon)
            {
                anim.SetInteger("Run", 1);
                //转身的时候有一个短暂的时间刹车，直接切换spriteflip机制会产生闪烁
                delayToIdle = 0.05f;
            
            }
            else
            {
                //由idle切换为run很快，切换回去却没那么灵活，delayToidle没缓冲完之前还是run的动画
                if (delayToIdle < 0f)
                {
                    anim.SetInteger("Run", 0);
                }
                else
                {
                    // delayToIdle only counts down while there is no input. From 0.05 at about
                    // 0.0167 s per frame, it takes three or four frames to drop below zero and
                    // switch to idle.
                    delayToIdle = delayToIdle - Time.deltaTime;
                }
            
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("WinTag")) {
            GameOver.gameWin = true;
            return;
        }
        if (other.gameObject.CompareTag("Water") && !isDead)
        {
            Dead();
            return;
        }
        // Only the fish's CircleCollider2D kills; other collider types on a Fish are ignored.
        if (other.gameObject.CompareTag("Fish") && (other.GetType().ToString() == "UnityEngine.CircleCollider2D"))
        {
            Dead();
        }
        
    }

    private void DeadCheck() {
        // Uses the cell under the transform's pivot, so death happens when that point is inside a
        // filled tile.
        if (tilemap.GetTile(tilemap.WorldToCell(transform.position))!=null&&!isDead)
        {
            Dead();
        }
    }

    public void Dead() {
        anim.SetInteger("Run", 0);
        GameOver.isGameover = true;
        isDead = true;
        Canmove = false;
        gameObject.layer = LayerMask.NameToLayer("dead");
        // The upward launch speed reuses the run speed PS.
        rb.velocity = new Vector2(0,PS);
    }


    private void Ray() {
        Vector3 pos1 = transform.position;
        Vector3 pos2 = transform.position + Vector3.up;
        Vector3 direction = Vector3.right * Xv;
        RaycastHit2D hit_ahead = Physics2D.Raycast(pos1, direction, rayDistance, boxLayer);
        RaycastHit2D hit_ahead2 = Physics2D.Raycast(pos2, direction, rayDistance, boxLayer);
        RaycastHit2D hit_down = Physics2D.Raycast(pos1, Vector3.down, downlayer, boxLayer);
        isOnGround = hit_down.collider != null;
        RaycastHit2D hit_up = Physics2D.Raycast(pos1, Vector3.up, uplayer, boxLayer);

        //射线矩形中有东西，但外侧没东西
        if (hit_ahead.collider!=null&&hit_ahead2.collider==null&&hit_down.collider !=null&&hit_up.collider==null)
        {
            
            // isAddForce makes the hop fire once per continuous stretch of the condition.
            if (!isAddForce)
            {
                SoundManager.instance.PlayOnShotMusic(jump);
                anim.SetBool("Jump", true);
                Canmove = false;
                holdInAir = true;
                if (!isIE)
                {
                    isIE = true;
                    StartCoroutine(IE());
                }
                rb.velocity = new Vector2(0f, JS);
                // The sideways push comes `time` seconds after the upward velocity is set.
                Invoke("LRM",time);
                isAddForce = true;
            }
            
        }
        else
        {
            
            // Leaving the condition re-arms the next hop.
            isAddForce = false;
            // Clearing holdInAir lets IE finish and give control back.
            holdInAir = false;
            
        }
        
    }

    private void LRM() {
        rb.AddForce(new Vector2(LRS * fx, 0f));
    }
    
    IEnumerator IE() {
        yield return new WaitForSeconds(IETime);
        // holdInAir is checked every IETime seconds, so control returns at least IETime after the
        // hop, on the first check after the condition clears.
        while (holdInAir) {
            yield return new WaitForSeconds(IETime);
        }
        
        anim.SetBool("Jump", false);
        Canmove = true;
        isIE = false;

    }

    public void PlayStep() {
        // isOnGround is the result of the most recent Ray call.
        if (player.isOnGround)
        {
            SoundManager.instance.PlayOnShotMusic(step);
            
        }
    }
    
}
