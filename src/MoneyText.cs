/*
 * Every frame, hides the money text, bank icon and money background while AC's IS_INTITLE is true.
 * Otherwise it shows them and refreshes the text from GlobalMoney.
 */
using UnityEngine;
using UnityEngine.UI;
using AC;
public class MoneyText : MonoBehaviour
{
    public Text money;
    public Image bank;
    public Image bankBg;
    public Image moneyBg;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GlobalVariables.GetBooleanValue(GlobalVariablesManager.IS_INTITLE, true))
        {
            money.gameObject.SetActive(false);
            bank.gameObject.SetActive(false);
            moneyBg.gameObject.SetActive(false);
            return;
        }
        money.gameObject.SetActive(true);
        bank.gameObject.SetActive(true);
        moneyBg.gameObject.SetActive(true);
        OnChange();
    }

    public void OnChange()
    {
        // The text is rewritten every frame from Update, so money changes appear within a frame
        // even if OnChange is not called.
        money.text = GlobalMoney.GetInst().GetMoney().ToString();
    }
}
