/*
 * Shows a value from 0 to 1 as an image fill amount and a whole-number percentage, clamping values
 * outside that range.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Text txtVal;
    public Image imgVal;
    public Image imgBg;
    public GameObject valGroup;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetVal(float val)
    {
        if (val < 0f)
        {
            val = 0f;
        }
        if (val > 1f)
        {
            val = 1f;
        }

        // The cast truncates, so 0.999 shows 99 and 0.5 shows 50; only exactly 1 shows 100.
        txtVal.text = ((int)(val * 100f)).ToString();
        imgVal.fillAmount = val;
    }
}
