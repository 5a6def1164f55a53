/*
 * Runs a tap-the-target minigame over a set of disu targets. Kz.OnBegin sets ten rounds; whenever
 * no target is pending, Update starts one to three distinct random targets. Each target counts
 * down sj1 seconds, then hides itself and calls Pop to drop one pending entry. Clicking a target
 * swaps in its second sprite, adds 100 through setDftext and sets its remaining time to 0.5 s.
 * After the last round and a 0.8 s wait, GlobalDataManager entries keyed "earn_money" and
 * "ext_money" are set, the object deactivates and actionList.Interact is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;
public class disu : MonoBehaviour , IPointerClickHandler
{
    public static disu di;
    public bool pand;
    int fens = 100;
    void Awake()
    {
        di = this;
    } 
    // Start is called before the first frame update
    void Start()
    {
        
    }
    float countDown;
    bool start;
    /// <summary>
    /// Ignored while a countdown is running, so a target already up cannot be restarted; a new
    /// start also clears the hit flag.
    /// </summary>
    public void OnStart(float time)
    {
        if (start)
        {
            return;
        }
        GetComponent<UnityEngine.UI.Image>().sprite = Kz.GetInst().dishu_sprite[0];
        UnityEngine.Debug.Log("start time");
        countDown = time;
        start = true;
        isHit = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            
            countDown -= Time.deltaTime;
            if (countDown <= 0)
            {
                start = false;
                SetPand(false);
                Kz.GetInst().Pop();
            }
        }
    }
    public void SetPand(bool b)
    {
        gameObject.SetActive(b);
    }

    bool isHit;

    public void OnPointerClick(PointerEventData eventData)
    {

        // isHit limits scoring to one click per appearance.
        if (isHit)
        {
            return;
        }
        isHit = true;
        GetComponent<UnityEngine.UI.Image>().sprite = Kz.GetInst().dishu_sprite[1];
        //this will be executed when the button is clicked
        pand = false;

        Kz.KZ.setDftext(fens, false);
        countDown = 0.5f;
        
    }
}
public class Kz : MonoBehaviour
{
    private static Kz kz;
    /// <summary>
    /// Indexed by sj, which returns 0 to 8, so at least nine targets must be assigned.
    /// </summary>
    public disu[] ima;

    public string tup;

    public Text Dftext;

    /// <summary>
    /// 本轮获得分数
    /// </summary>
    public int fens;

    /// <summary>
    /// 本轮随机数
    /// </summary>
    public int sjs;

    public bool Zt;

    public GameObject jsjm;

    public GameObject a;

    public Sprite[] dishu_sprite;

    public int times;

    public Slider progress;

    public AC.ActionList actionList;
        


    private float nextFire;
    //物体出现到点消失的时间
    public float ztime;
    bool isRunning = true;
    List<disu> list = new List<disu>();
    public static Kz GetInst()
    {
        return kz;
    }
    public float sj1 = 0.5f;
    float countDown = 30f;

    private void Awake()
    {

    }
    // Use this for initialization
    void Start()
    {
        kz = this;
        
    }

    public void OnBegin()
    {
        kz = this;
        isRunning = true;
        times = 10;
        // Each round scores from zero.
        fens = 0;
        Dftext.text = fens + "";
        countDown = 0.8f;
        this.gameObject.SetActive(true);
    }

    // Update is called once per frame

    void Update()
    {

        if (isRunning)
        {
            // Ten rounds left shows 1.0 and five shows 0.5.
            progress.value = times / 10f;
            CountDown();
        }
        
    }



    //用来显式目标
    private void CountDown()
    {
        if (times <= 0)
        {
            if (countDown > 0)
            {
                countDown -= Time.deltaTime;
                return;
            }
            GlobalDataManager data = new GlobalDataManager();

            data.key = "earn_money";

            data.SetData((fens + 2000).ToString());


            data = new GlobalDataManager();
            data.key = "ext_money";

            data.SetData(fens.ToString());

            progress.value = 0;

            isRunning = false;

            this.gameObject.SetActive(false);
            if (actionList)
            {
                actionList.Interact();
            }
            return;
        }


        // A fresh pick is drawn every frame but only used when list is empty. The first target is
        // always added, a second with chance 599 in 1000 (k above 400), and a third with chance
        // 399 in 1000. Each repeat draw loops until it differs from the earlier draws.
        List<int> r = new List<int>();

        int rd = UnityEngine.Random.Range(0, 3);
        int sj = this.sj();
        r.Add(sj);

        int k = UnityEngine.Random.Range(0, 1000);

        int sj2 = this.sj();
        if (k > 400)
        {
            while (sj2 == sj)
            {
                sj2 = this.sj();
            }
            r.Add(sj2);
        }


        if (UnityEngine.Random.Range(0, 1000) > 600)
        {
            int sj3 = this.sj();
            while (sj3 == sj || sj3 == sj2)
            {
                sj3 = this.sj();
            }
            r.Add(sj3);

        }


        // times drops once per round, when the previous round's targets have all called Pop.
        if (list.Count <= 0)
        {
            times--;
            for (int i = 0; i < r.Count; i++)
            {
                ima[r[i]].OnStart(sj1);
                ima[r[i]].gameObject.SetActive(true);
                list.Add(ima[r[i]]);

            }
        }
    }

    /// <summary>
    /// Any expiring target removes the first entry, so list acts as a count of pending targets
    /// rather than a record of which ones.
    /// </summary>
    public void Pop()
    {
        if(list.Count > 0)
        {
            list.RemoveAt(0);
        }
    }



    public void ImageUi(string tp)
    {

    }

    void onYes()
    {



    }

    void onXiag()
    {


    }



    void onJies()
    {

    }

    void onZhuye()
    {

    }

    public static Kz KZ
    {
        get
        {
            return kz;
        }
    }

    /// <summary>
    /// //加分数
    /// </summary>
    public void setDftext(int a, bool b)
    {

        fens = fens + a;

        Dftext.text = fens + "";

        Zt = b;

    }

    public int sj()
    {
        sjs = UnityEngine.Random.Range(0, 9);
        return sjs;
    }
}
