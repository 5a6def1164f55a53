/*
 * Runs a timing minigame: a slider sweeps back and forth, and each click scores 100 while its
 * value lies between min and max, or else takes one second off the countdown. OnBegin resets a
 * round from the countDown saved in Awake. When the time runs out, the score goes to a
 * GlobalDataManager keyed "earn_money", actionList.Interact is called and the object deactivates.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HitCenter : MonoBehaviour, IPointerClickHandler
{
    public Slider progress;
    public Slider timer;
    public AC.ActionList actionList;

    public Text scoreText;
    public GameObject fill, handler;
    public Image center;
    /// <summary>
    /// Added to the slider each frame, not scaled by time, so at 0.003 one sweep from 0 to 1 takes
    /// about 334 frames.
    /// </summary>
    public float speed = 0.003f;
    public float min = 0.4f;
    public float max = 0.6f;
    public float countDown = 10f;
    float roundTime;
    bool isStart;
    bool isLeft;
    int score;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Awake()
    {
        roundTime = countDown;
    }

    public void OnBegin()
    {
        this.gameObject.SetActive(true);
        // Each round starts with the configured time and no score.
        countDown = roundTime;
        score = 0;
        scoreText.text = score + "";
        progress.value = 1;
        timer.value = 1;
        isStart = true;
        fill.SetActive(true);
        handler.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isStart)
        {
            return;
        }
        if (countDown > 0) { 
            countDown -= Time.deltaTime;


        }
        if (countDown <= 0)
        {
            GlobalDataManager data = new GlobalDataManager();

            data.key = "earn_money";

            data.SetData(score.ToString());
            isStart =false;
            if (actionList)
            {
                actionList.Interact();
            }
            this.gameObject.SetActive(false);
            return;
        }

        // isLeft flips only when the slider reaches 1 or 0, so the value sweeps down from 1 to 0
        // and back up.
        if (progress.value >= 1)
        {
            isLeft = true;
        }
        if (progress.value <= 0)
        {
            isLeft = false;
        }
        if (isLeft)
        {

            progress.value -= speed;
        }
        else
        {

            progress.value += speed;
        }

        // The bar shows the part of the round's time that is left.
        timer.value = countDown / roundTime;
    }

 

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!isStart)
        {
            return;
        }

        if (progress.value >= min && progress.value <= max)
        {
            score += 100;
        }
        else
        {
            // A miss costs one whole second, e.g. 6.5 left becomes 5.5.
            countDown -- ;
        }

        scoreText.text = score + "";
    }
}
