/*
 * A persistent singleton that seeds PlayerPrefs on the first launch, defines the serializable
 * stage layout types, forwards events to Firebase Analytics, and starts with an interstitial ad.
 * Each frame it may spawn a timed gift and it handles the Android Escape key. The backAndroid
 * field records which panel is open, and Escape dispatches the matching close or collect action to
 * PlayGame, GameManager, FreeGemControl or GiftControl. The PlayerPrefs "title" flag changes
 * behaviour: gifts spawn only while it is 0, and a double Escape quits only while it is not 0.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;

public class GameData : MonoBehaviour
{
    public enum BackAndroid
    {
        TitleShop,
        TitleRate,
        TitleGetx3,
        TitleGet,
        StartGameSetting,
        PlayGamePause,
        PlayGameShop,
        GiftGet,
        GiftGetx3,
        Nothing,
        TitleQuit,
    }

	public static GameData Instance;
    public bool test = false;
    public BackAndroid backAndroid = BackAndroid.Nothing;
    public bool bg = true;
    /// <summary>
    /// PlayerPrefs key names. Per-stage keys have the stage index appended, for example
    /// "_starInStage5".
    /// </summary>
    public  string lockStage = "_lockStage";
    public  string starInStage = "_starInStage";
    public  string bestMoveInStage = "_bestMoveInStage";
	public string numberBoom ="_numberBoom";
	public string numberTele ="_numberTele";
	public string numberHint = "_numberHint";
	public string sound = "sound1";
    public string music = "music1";
    public string gold = "_gold";
    public string title = "title";
    [System.Serializable]
    public class PosObject
    {
        public int posX;
        public int posY;
        public PosObject(int x, int y) {
            posX = x;
            posY = y;
        }
    }
    [System.Serializable]
    public class Box
    {
        public GameObject prefab;
        public List<PosObject> pos;
    }

    [System.Serializable]
    public class Point
    {
        public GameObject prefab;
        public List<PosObject> pos;
    }

    [System.Serializable]
    public class Character
    {
        public GameObject prefab;
        public PosObject pos;
    }

    [System.Serializable]
    public class Wall
    {
        public GameObject prefab;
        public List<PosObject> pos;
    }
    [System.Serializable]
    public class Caro
    {
        public GameObject[] prefab;
        public List<PosObject> pos;
    }
    [System.Serializable]
    public class InviWall
    {
        public GameObject prefab;
        public List<PosObject> pos;
    }
    [System.Serializable]
    public class Stage
    {
        public PosObject character;
        public List<PosObject> box;
        public List<PosObject> point;
        public List<PosObject> wall;
        public List<PosObject> inviWall;
        public List<PosObject> caro;
        public int maxTarget;
        public int sizeCaro = 80;
        public float scale = 1f;
        public List<PosObject> posHint;
    }

    public Stage stageOpen;
    public int numberStage;
    [HideInInspector]
    public List<string> listStarEachStage = new List<string>();
    public List<Data> listItem = new List<Data>();
    [System.Serializable]
    public class Data
    {
        public string style;
        public int price;
        public int number;
    }
    public float timeGift = 0;
    public GameObject character; 
    public GameObject box;
    public GameObject wall;
    public GameObject inviwall;
    public GameObject point;
    public GameObject[] caro;
    public GameObject gift;
    public GameObject giftTrans;
    public float timeFlash = 0;
    public bool checkGift = false;

    private GameObject giftClone;
    public void Awake()
    {
        // Only the first instance survives. Later copies, such as the one created when its scene
        // loads again, destroy themselves, so Instance always points at the original object across
        // scene loads.
        if (Instance != null)
        {
            Destroy(this.gameObject);
        } else
        {
            _IsGameStartedForTheFirstTime();
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }
    private void _IsGameStartedForTheFirstTime()
    {
        // The "FirstTime23" key marks that the defaults are already seeded. Until it exists, every
        // launch resets progress to stage 0, 3 of each of the first two items, 1 hint, sound and
        // music on, and 100 gold.
        if (!PlayerPrefs.HasKey("FirstTime23"))
        {
            PlayerPrefs.SetInt(lockStage, 0);
            SetFristStarStage();
            PlayerPrefs.SetInt("FirstTime23", 0);
            PlayerPrefs.SetInt(numberBoom,3);
			PlayerPrefs.SetInt(numberTele,3);
			PlayerPrefs.SetInt(numberHint, 1);
			PlayerPrefs.SetInt(sound,1);
            PlayerPrefs.SetInt(music, 1);
            PlayerPrefs.SetInt(gold, 100);
        }
    }
    void SetFristStarStage()
    {
        // Seeds 1000 stages, indices 0 to 999: star value 1 and best move 0. Stage 7, for example,
        // gets "_starInStage7" = 1 and "_bestMoveInStage7" = 0.
        for (int i = 0; i < 1000; i++)
        {
            PlayerPrefs.SetInt(starInStage + i, 1);
            PlayerPrefs.SetInt(bestMoveInStage + i, 0);
        }
    }
    private void InitFireBaseAnalytic()
    {
        // The dependency check runs asynchronously, and Start carries on without waiting for it.
        // Only the failure case does anything, and it writes the status to the error log.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;

            if (dependencyStatus == DependencyStatus.Available)
            {
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format(
                "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
            
        });
    }
    public void SetAnalytic(string value)
    {
        FirebaseAnalytics.LogEvent(value);
    }
    public void SetAnalytic(string name, string id, float value)
    {
        FirebaseAnalytics.LogEvent(name, id, value);

    }
    public void SetAnalytic(string name, string id, string value)
    {
        FirebaseAnalytics.LogEvent(name, id, value);
        
    }
    void Start()
    {
        test = false;
        InitFireBaseAnalytic();
        // Marks the title screen as active. SetGift stays idle and SetBack allows the double-press
        // quit until other code sets this back to 0.
        PlayerPrefs.SetInt(title, 1);
        timeGift = Time.time;
        timeFlash = Time.time;
        if(!test)
            GoogleMobileAdsDemoScript.Instance.ShowInterSplashScene(new EventAds(ShowFlash));
        else
            GoogleMobileAdsDemoScript.Instance.PopUpRemoveAds();
    }
    void ShowFlash()
    {
        print(1);
    }

    // Update is called once per frame
    void Update()
    {
        SetGift();
        BtBack();
    }
    void SetGift()
    {
        // A gift can appear at most once per 180 seconds. With timeGift = 10, the first chance is
        // after Time.time 190. The timer restarts whenever the other conditions hold, even when no
        // gift is spawned because giftTrans is null or checkGift is true.
        if (Time.time - timeGift > 180 && Polymer.PolyBaseApi.isRewardReady() && PlayerPrefs.GetInt(title)==0)
        {
            timeGift = Time.time;
            if (giftTrans != null && checkGift == false)
            {
                giftClone = Instantiate(gift, giftTrans.transform);
                AudioControl.Instance.SetAudioGift(AudioControl.Instance.gift_appear, 1f, false);
            }

        }
    }
    public void DestroyGift()
    {
        // Clears the flag and restarts the 180-second wait, so the next gift is timed from when
        // this one was removed.
        checkGift = false;
        timeGift = Time.time;
        if (giftClone != null)
        {
            Destroy(giftClone);
        }
    }
    int checkBtBack = 0;
    public bool isBack = false;
    void BtBack()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Presses are counted even while a SetBack is already scheduled. This lets the 0.2 s
            // window tell a single press from a double press.
            checkBtBack++;
            if (isBack == false)
            {
                isBack = true;
                Invoke("SetBack", 0.2f);
            }
        }
     

    }
    void SetBack()
    {
        // Outside the title screen every press, single or repeated, closes the current panel
        // through Back.
        if (PlayerPrefs.GetInt(Instance.title) == 0)
        {
            checkBtBack = 0;
            Back();
        }
        else
        {

            if (checkBtBack == 1)
            {
                checkBtBack = 0;
                Back();
            }
            else if (checkBtBack >= 2)
            {
                isBack = false;
                checkBtBack = 0;
                if(!test)
                    GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(QuitGame));
                else
                    QuitGame();
            }
        }

    }

    void QuitGame()
    {
        Application.Quit();

    }
    void Back()
    {
        switch (backAndroid)
        {
            case BackAndroid.TitleGet:
                FreeGemControl.Instance.Get();
                isBack = false;
                break;
            case BackAndroid.TitleGetx3:
                FreeGemControl.Instance.GetX3();
                isBack = false;
                break;
            case BackAndroid.TitleQuit:
                PlayGame.Instance.QuitNo ();
                isBack = false;
                break;
            case BackAndroid.TitleRate:
                isBack = false;
                PlayGame.Instance.panelRate.GetComponent<GameRate>().Later();
                break;
            case BackAndroid.TitleShop:
                isBack = false;
                PlayGame.Instance.OutShop();
                break;
            case BackAndroid.StartGameSetting:
                isBack = false;
                PlayGame.Instance.ClosePanelSetting();
                break;
            case BackAndroid.PlayGamePause:
                isBack = false;
                GameManager.Instance.Countinue();
                break;
            case BackAndroid.PlayGameShop:
                isBack = false;
                GameManager.Instance.OutShop();
                break;
            case BackAndroid.GiftGet:
                isBack = false;
                // The gift is found by object name at the moment of the press. If none exists, the
                // only effect is clearing isBack.
                GameObject gift = GameObject.Find("giftbox(Clone)");
                if (gift != null)
                {
                    gift.GetComponent<GiftControl>().Get();
                }
                break;
            case BackAndroid.GiftGetx3:
                isBack = false;
                GameObject giftX3 = GameObject.Find("giftbox(Clone)");
                if (giftX3 != null)
                {
                    giftX3.GetComponent<GiftControl>().X3();
                }

                break;
            case BackAndroid.Nothing:
                // With no panel open, the result depends on where the player is. In a stage
                // (numberStage > -1) the game pauses with ads. With numberStage of -1 or less it
                // returns home. On the title screen the quit panel opens.
                if (PlayerPrefs.GetInt(title) == 0)
                {
                    if (numberStage > -1)
                    {
                        GameManager.Instance.PauseGameAds();
                    }
                    else
                    {
                        isBack = false;
                        PlayGame.Instance.Home();
                    }
                }
                else
                {
                    ShowPanelQuit();
                }
                break;


        }
    }
    void ShowPanelQuit()
    {
        // The next Escape then reaches the TitleQuit case, which calls QuitNo to dismiss this
        // panel.
        backAndroid = BackAndroid.TitleQuit;
        PlayGame.Instance.PopUpPanel(PlayGame.Instance.PanelQuit.transform);
    }
    public GameObject textNotGold;
    public void NapGold()
    {
       // Spawns the not-enough-gold message under the object named "notgold".
       Instantiate(textNotGold, GameObject.Find("notgold").transform);
    }
    private int myScore = 0;
    private GameObject textCoinInShop;
    private GameObject textCointOutShop;
    public void AddGold(int coin)
    {
        textCoinInShop = GameObject.Find("CoinInShop");
        textCointOutShop = GameObject.Find("CoinOutShop");
        // The old balance is captured before saving, so the tween counts from the old value to the
        // new one. With 100 gold and coin = 50, the in-shop text counts up from 100 to 150 over 1
        // second. A negative coin counts down.
        myScore = PlayerPrefs.GetInt(gold);
        PlayerPrefs.SetInt(gold, PlayerPrefs.GetInt(gold) + coin);
        if (textCoinInShop != null)
        {
            DOTween.To(() => myScore, x => myScore = x, PlayerPrefs.GetInt(gold), 1f).OnUpdate(() =>
            {
                textCoinInShop.GetComponent<Text>().text = myScore + ""; ;
            });
        }
        if (textCointOutShop != null)
        {
            // The out-of-shop label jumps straight to the new total. Either label is skipped when
            // no object with that name exists.
            textCointOutShop.GetComponent<Text>().text = PlayerPrefs.GetInt(gold) + "";
        }

    }



}
