/*
 * Runs an arrow-key rhythm minigame. Once BeginGame sets isStart, DanceChannel starts a coroutine
 * that clones random arrow prefabs at random intervals, parents them to the channel and queues
 * them. Each clone then moves every physics step along its channel's direction. Each frame the
 * channel judges only the oldest queued arrow. A key press scores it by which zone collider it
 * overlaps, and an arrow that leaves the channel collider without a press counts as a miss.
 * Results go to GlobalTipManager, and hits call persion.IncHaoGan.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.ParticleSystem;

public class DanceArrow : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 3 pick Left, Right, Up or Down in Start; GenerateArrows sets this to the
    /// prefab's index, so arrowPrefabs must be in that order.
    /// </summary>
    public int type = 0;
    public Vector3 direction;
    public KeyCode key;
    public bool isClone;
    public int channelType;
    public Collider2D area;
    float smoothTime = 1f;
    Vector3 velocity = Vector3.zero;
    float speed;
    public GameObject display;
    // Start is called before the first frame update
    void Start()
    {
        if (area == null)
        {
            area = GetComponent<Collider2D>();
        }

        switch (type)
        {
            case 0:
                key = KeyCode.LeftArrow;
                break;
            case 1:
                key = KeyCode.RightArrow;
                break;
            case 2:
                key = KeyCode.UpArrow;
                break;
            case 3:
                key = KeyCode.DownArrow;
                break;
        }

        // Direction comes from the channel, not the arrow type; a channelType outside 0 to 3
        // leaves direction at zero, so the clone stays still.
        switch (channelType)
        {
            case 0:
                direction = Vector3.left;
                break;
            case 1:
                direction = Vector3.right;
                break;
            case 2:
                direction = Vector3.up;
                break;
            case 3:
                direction = Vector3.down;
                break;
        }

        // Units per second grow with the level: level 0 gives 250, level 4 gives 250 + 60 = 310.
        speed = 250 + 15 * DanceGameManager.instance.level;

        // GenerateArrows sets isClone right after Instantiate, and Unity runs Start later, before
        // the clone's first Update, so only the template object is hidden here.
        if (!isClone)
        {
            display.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isClone)
        {
            if (!display.active)
            {
                display.SetActive(true);
            }

        }
        else
        {
            if (display.active)
            {
                display.SetActive(false);
            }

        }
       
    }
    void FixedUpdate()
    {
        if (isClone)
        {

            // Each step moves speed × fixedDeltaTime; at 310 and a 0.02 s step that is 6.2 units,
            // independent of frame rate.
            Rigidbody2D rb = GetComponent<Rigidbody2D>();
            // Set the target position to the current position plus the offset
            Vector2 targetPosition = rb.position + new Vector2(direction.x, direction.y) * speed * Time.fixedDeltaTime;
            // Move the target GameObject from its current position to the target position
            rb.MovePosition(targetPosition);
        }
    }
}
public class DanceChannel : MonoBehaviour
{
    public GameObject[] arrowPrefabs; // Arrow prefabs
    public int maxArrows = 20; // Maximum number of arrows to generate
    public float minInterval = 0.5f; // Minimum interval between arrows
    public float maxInterval = 2f; // Maximum interval between arrows
    public float startDelay = 1f; // Delay before starting to generate arrows
    public float gameOverDelay = 2f; // Delay before game over
    /// <summary>
    /// Live clones, oldest first; only index 0 is ever judged.
    /// </summary>
    ArrayList arrows; // List of arrows
    public Collider2D yellowZone; // Yellow zone
    public Image backgroundYellow; // Yellow zone background
    public Collider2D redZone; // Red zone
    public Image backgroundRed; // Red zone background
    public bool reset = true;
    public Collider2D channelCollider; // Channel collider
    public int channelType = 0; // Channel type
    public int currentArrows; // Current number of arrows
    public GameObject user; // Current user
    /// <summary>
    /// now sums frame times and OnShow sets nextTime three seconds ahead; once now passes it,
    /// Update calls OnHide on every frame.
    /// </summary>
    private float nextTime;
    private float now;

    public bool isStart;
    private bool gameStart;
    public Persion persion;
    // Initialize the game
    void Start()
    {
        InitGame();
    }

    public void BeginGame()
    {
        isStart = true;

    }

    public void InitGame()
    {   
        gameStart = false;
        currentArrows = 0;
        arrows = new ArrayList();
        channelCollider = GetComponent<Collider2D>();
    }
    IEnumerator GenerateArrows()
    {
        yield return new WaitForSeconds(startDelay);

        for (int i = 0; i < maxArrows; i++)
        {
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length-1,
            // and it also becomes the arrow's type.
            int arrowIndex = Random.Range(0, arrowPrefabs.Length);
            GameObject arrowPrefab = arrowPrefabs[arrowIndex];
            GameObject arrowClone = Instantiate(arrowPrefab, transform.position, Quaternion.identity);

            DanceArrow danceArrow = arrowClone.GetComponent<DanceArrow>();
            danceArrow.type = arrowIndex;
            danceArrow.channelType = channelType;

            arrows.Add(danceArrow);
            arrowClone.transform.parent = gameObject.transform;
            arrowClone.transform.position = arrowPrefab.transform.position;
            arrowClone.transform.rotation = arrowPrefab.transform.rotation;
            arrowClone.transform.localScale = arrowPrefab.transform.localScale;
            danceArrow.isClone = true;
            currentArrows++;

            float interval = Random.Range(minInterval, maxInterval);
            yield return new WaitForSeconds(interval);
        }
        // This only logs a message; nothing in this class ends the game after it.
        yield return new WaitForSeconds(gameOverDelay);
        Debug.Log("Game Over!");


    }

    // Update is called once per frame
    void Update()
    {
        if (isStart)
        {
            // gameStart makes the coroutine start once per run; the frame that starts it skips
            // input.
            if (!gameStart)
            {
                gameStart = true;
                StartCoroutine(GenerateArrows());
                return;
            }
        }



        now+= Time.deltaTime;
        if(now> nextTime)
        {
            GlobalTipManager.GetInst().OnHide();
        }
        // Space marks no press. If several arrow keys go down in one frame the later checks win,
        // so Down beats Up, Right and Left.
        KeyCode nextKey = KeyCode.Space;

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            nextKey = KeyCode.LeftArrow;
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            nextKey = KeyCode.RightArrow;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            nextKey = KeyCode.UpArrow;
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            nextKey = KeyCode.DownArrow;
        }

        if (arrows.Count > 0)
        {
            DanceArrow nextArrow = (DanceArrow)arrows[0];

            if(nextKey != KeyCode.Space)
            {
                CheckArrow(nextKey, nextArrow);
            }


            // No overlap with the channel collider means the arrow passed without a press, so it
            // counts as a miss.
            if (!channelCollider.bounds.Intersects(nextArrow.GetComponent<Collider2D>().bounds))
            {
                OnShow("Miss!");
                arrows.Remove(nextArrow);
                Destroy(nextArrow.gameObject);
            }
        }
    }

    // Check if the user pressed the correct arrow
    void CheckArrow(KeyCode code, DanceArrow arrow)
    {

        // The red zone is tested before the yellow one, so an arrow touching both is Perfect.
        // Every branch removes and destroys the arrow; only types 1 and 2 call IncHaoGan.
        Collider2D arrowCollider = arrow.area;
        int type = 0;
        if (code != arrow.key)
        {
            OnShow("Miss!");
        }
        else if (redZone.bounds.Intersects(arrowCollider.bounds))
        {
            OnShow("Perfect!");
            type = 2;
        }
        else if (yellowZone.bounds.Intersects(arrowCollider.bounds))
        {
            OnShow("Good!");
            type = 1;
        }
        else if (!channelCollider.bounds.Intersects(arrowCollider.bounds))
        {
            OnShow("Miss!");
        } else
        {
            OnShow("Miss!");
        }

        arrows.Remove(arrow);
        Destroy(arrow.gameObject);

        if (type == 1)
        {
            persion.IncHaoGan(1);
        }
        if( type == 2)
        {
            persion.IncHaoGan(2);
        }
    }


    public void OnShow(string msg)
    {
        GlobalTipManager.GetInst().OnShow(msg);
        nextTime = now + 3;
    }
}
