// The start: does the engine's part for one scene, "Room", and runs it. The game's log goes to
// the console as it runs; at the end the text that MoneyText shows is printed.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Reset clears every object and loads the scene "Main" itself, so LoadScene("Room") has to come
// after it or Main would replace Room.
Host.Reset();
SceneManager.LoadScene("Room");

new GameObject("GlobalVariables").AddComponent<GlobalVariablesManager>();

var screen = new GameObject("Screen");
screen.AddComponent<RectTransform>();
var screenImage = screen.AddComponent<Image>();
screenImage.sprite = Sprite.Create(new Texture2D(1280, 720), new Rect(0, 0, 1280, 720), new Vector2(0.5f, 0.5f));
new GameObject("SceneListener").AddComponent<SceneListener>().screen = screenImage;

var env = new GameObject("Env");
// The object stays inactive while its script is added and wired, so by Unity's rules Awake and
// OnEnable wait for the SetActive(true) below and find spriteRenderer and bg already set.
env.SetActive(false);
var envManager = env.AddComponent<EnvManager>();
envManager.spriteRenderer = new GameObject("Background Sprite").AddComponent<SpriteRenderer>();
envManager.bg = new GameObject("Background");
envManager.bg.AddComponent<RectTransform>();
env.SetActive(true);

var money = new GameObject("Wallet").AddComponent<GlobalMoney>();
var moneyText = new GameObject("MoneyText").AddComponent<MoneyText>();
moneyText.money = new GameObject("Money").AddComponent<Text>();
moneyText.bank = new GameObject("Bank").AddComponent<Image>();
moneyText.bankBg = new GameObject("BankBg").AddComponent<Image>();
moneyText.moneyBg = new GameObject("MoneyBg").AddComponent<Image>();

var store = new GameObject("DataStore").AddComponent<GlobalDataManager>();
store.key = "price";
store.SetData("300");

var tipObject = new GameObject("Tip");
// The same pattern applies here: the tip manager wakes only once bg and text are assigned.
tipObject.SetActive(false);
var tip = tipObject.AddComponent<GlobalTipManager>();
tip.bg = new GameObject("TipBg").AddComponent<Image>();
tip.text = new GameObject("TipText").AddComponent<Text>();
tip.text.gameObject.AddComponent<Rigidbody2D>();
tipObject.SetActive(true);

// This runs five frames of Host.FrameLength (0.02 s) each. The first frame runs every pending
// Start, and all five run the scripts' Update and LateUpdate.
Host.Frame(5);
// The price passes through the data store as text: "300" is parsed back to 300 and taken from the
// wallet.
money.DecMoney(int.Parse(store.GetData("price")));
// Running more frames lets the scripts' Update run after the change, before MoneyText's text is
// printed.
Host.Frame(5);

System.Console.WriteLine("Money shown: " + moneyText.money.text);
