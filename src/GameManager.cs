/*
 * Builds the puzzle stage from the open stage's saved positions and runs the in-game UI around it.
 * Characters, boxes, walls, points and floor tiles are spawned under their parent transforms,
 * scaled, and placed on a grid of sizeCaro units, with each one's grid coordinates stored on its
 * GameSetup. The pause, shop and end-game panels pop in with DOTween scale and slide tweens, and
 * ClosePopUP puts them back to their start pose. Music and sound flags and item counts live in
 * PlayerPrefs, and items are paid for from a saved gold count. Pause, shop and end-game first go
 * through an interstitial ad call and carry on in its callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton set in Awake; GameSetup.Start and other scripts read it, so they must not use it
    /// before this Awake runs.
    /// </summary>
    public static GameManager Instance;

    public GameObject gamePlay;
    public Transform characterT;
    public Transform boxT;
    public Transform wallT;
    public Transform PointT;
    public Transform inviWallT;
    public Transform caroT;
    public Text moves;
    public Text stage;
    public Text target;

    public Image[] star;
    public Transform panelYesNo;
    public Text numberBoom;
    public Text numberTele;
    public Text numberHint;

    public Sprite boom;
    public Sprite tele;
    public Sprite hint1;

    public Sprite boom1;
    public Sprite tele1;
    public Image skillImage;
    public GameObject xTele;
    public Transform xTeleTrans;
    public Button buttonYes;
    public Button buttonNo;
    /// <summary>
    /// Each entry is a two-element [x, y] pair copied from the stage's posHint in SetUpStage;
    /// entries are only appended here.
    /// </summary>
    public List<List<int>> listHint = new List<List<int>>();
    public Sprite boxInPoint;
    public Sprite boxOutPoint;
    public Image imagePanelSkill;
    public Text texttest;
    public GameObject panelEndGame;
    public Transform[] starEndGame;

    public Text textStage;
    public Text textBestMove;
    public Text textMove;
    public EventAds ads;
    [HideInInspector]
    public List<GameObject> character;
    [HideInInspector]
    public List<GameObject> box;
    [HideInInspector]
    public List<GameObject> wall;
    [HideInInspector]
    public List<GameObject> point;
    [HideInInspector]
    public List<GameObject> inviWall;
    [HideInInspector]
    public List<GameObject> caro;
    [HideInInspector]
    public List<GameObject> caro0;
    public Transform inGame;
    /// <summary>
    /// Uniform stage scale; SetUpStage assigns it before any CreateObject call reads it.
    /// </summary>
    private float scale;

    public Image music;
    public Image sound;
    public GameObject panelPause;
    public Sprite[] musicSprite;
    public Sprite[] soundSprite;

    public Button btGold;
    public Button btItem;
    public Transform PanelShop;
    public Transform PanelShopItem;
    public Transform PanelShopGold;

    private int myScore;
    public Text textCoinInShop;
    void Start()
    {
        // The stage objects are spawned before GameControl.AddListObject is called.
        SetUpStage();
        GameControl.Instance.AddListObject();
        PlayerPrefs.SetInt(GameData.Instance.title, 0);
        GameData.Instance.checkGift = false;
        //Cau hinh music and sound
        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];

        SetBtItemInShop();
        // The shop opens on the item tab, with the gold tab hidden.
        ButonInShop(false);
        PanelShop.gameObject.SetActive(false);
        textCoinInShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";

        //Tim GameObjct Transform 
        GameData.Instance.giftTrans = GameObject.Find("GiftTrans");
       
        // ExitGame sets bg true and NextGame sets it false; when it is set on entry, background
        // audio is started once and the flag is cleared.
        if (GameData.Instance.bg)
        {
            GameData.Instance.bg = false;
            AudioControl.Instance.SetAudioBG();
        }
    }
    public void ExitGame()
    {
        GameData.Instance.bg = true;
        LoadStageSelect();
    }
    void LoadStageSelect()
    {
        StartCoroutine(LoadScene.Instance.LoadAsynScene(1));
    }
    public void NextGame()
    {
        GameData.Instance.bg = false;
        LoadNextStage();
    }
    void LoadNextStage()
    {
        // The stage index is raised before scene 2 loads, so the next stage is the one set up
        // there.
        GameData.Instance.numberStage += 1;
        StartCoroutine(LoadScene.Instance.LoadAsynScene(2));
        GameData.Instance.giftTrans = GameObject.Find("GiftTrans");

    }
    public void RestartGame()
    {
        // The three end-game stars are zeroed so EndgameAds can grow them again; GameControl puts
        // the pieces back.
        ClosePopUP(panelEndGame.transform);
        starEndGame[0].localScale = Vector3.zero;
        starEndGame[1].localScale = Vector3.zero;
        starEndGame[2].localScale = Vector3.zero;
        GameControl.Instance.ResetInStage();
    }
    public void Awake()
    {
        Instance = this;
    }
    public void SetUpStage()
    {
        GameData.Stage stage1 = GameData.Instance.stageOpen;
        GameControl.Instance.sizeCaro = stage1.sizeCaro;
        scale = stage1.scale;
        CreateObject(characterT, character, stage1.character, GameData.Instance.character);
        CreateObject(boxT, box, stage1.box, GameData.Instance.box);
        CreateObject(wallT, wall, stage1.wall, GameData.Instance.wall);
        CreateObject(PointT, point, stage1.point, GameData.Instance.point);
        CreateObject(caroT, caro, stage1.caro, GameData.Instance.caro);
        // Floor tiles are also spawned at every wall position into caro0, so wall cells get a tile
        // too.
        CreateObject(caroT, caro0, stage1.wall, GameData.Instance.caro);
        // Stages are shown 1-based: numberStage 0 is displayed as "1".
        stage.text = "" + (GameData.Instance.numberStage + 1);
        numberBoom.text = PlayerPrefs.GetInt(GameData.Instance.numberBoom) + "";
        numberHint.text = PlayerPrefs.GetInt(GameData.Instance.numberHint) + "";
        numberTele.text = PlayerPrefs.GetInt(GameData.Instance.numberTele) + "";
        target.text = "" + stage1.maxTarget;
        panelEndGame.SetActive(false);
        moves.text = "0";
        for (int i = 0; i < stage1.posHint.Count; i++)
        {
            listHint.Add(new List<int> { stage1.posHint[i].posX, stage1.posHint[i].posY });
        }
    }
    /// <summary>
    /// Spawns one instance per position; local position is grid coordinate times sizeCaro, e.g.
    /// posX 3 with sizeCaro 80 gives x 240. The prefab needs a GameSetup component for the
    /// coordinate writes.
    /// </summary>
    void CreateObject(Transform t, List<GameObject> g, List<GameData.PosObject> p, GameObject prefab)
    {
        for (int i = 0; i < p.Count; i++)
        {
            GameObject tempPrefab = Instantiate(prefab, t);
            g.Add(tempPrefab);

            tempPrefab.transform.localScale = new Vector3(scale, scale, scale);
            GameSetup tempG = tempPrefab.GetComponent<GameSetup>();
            tempPrefab.transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0);
            tempG.transX = p[i].posX;
            tempG.transY = p[i].posY;

        }
    }
    /// <summary>
    /// Single-position form with the same placement, still adding the instance to the list.
    /// </summary>
    void CreateObject(Transform t, List<GameObject> g, GameData.PosObject p, GameObject prefab)
    {
        GameObject tempPrefab = Instantiate(prefab, t);
        tempPrefab.transform.localScale = new Vector3(scale, scale, scale);
        g.Add(tempPrefab);
        tempPrefab.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0);
        GameSetup tempG = tempPrefab.GetComponent<GameSetup>();
        tempG.transX = p.posX;
        tempG.transY = p.posY;

    }
    /// <summary>
    /// Instantiates under t and places it like the other forms, without adding it to any list.
    /// </summary>
    void CreateObject(Transform t,  GameObject g, GameData.PosObject p, GameObject prefab)
    {
        g = Instantiate(prefab, t);
        g.transform.localScale = new Vector3(scale, scale, scale);

        g.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0);
        GameSetup tempG = g.GetComponent<GameSetup>();
        tempG.transX = p.posX;
        tempG.transY = p.posY;

    }
    /// <summary>
    /// Picks the prefab by parity of posX + posY for a checkerboard: (2,3) gives 5 % 2 = 1,
    /// prefab[1]; (2,2) gives prefab[0]. Abs stops a negative sum from giving index -1, since C# %
    /// keeps the sign.
    /// </summary>
    void CreateObject(Transform t, List<GameObject> g, List<GameData.PosObject> p, GameObject[] prefab)
    {
        for (int i = 0; i < p.Count; i++)
        {
            GameObject tempPrefab = Instantiate(prefab[Mathf.Abs(p[i].posX + p[i].posY) % 2], t);
            tempPrefab.transform.localScale = new Vector3(GameControl.Instance.sizeCaro / 80, GameControl.Instance.sizeCaro / 80, GameControl.Instance.sizeCaro / 80);

            tempPrefab.transform.localScale = new Vector3(scale, scale, scale);
            g.Add(tempPrefab);
            tempPrefab.transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0);
            GameSetup tempG = tempPrefab.GetComponent<GameSetup>();
            tempG.transX = p[i].posX;
            tempG.transY = p[i].posY;

        }
    }
    /// <summary>
    /// Moves existing objects back to the stage's stored positions without spawning new ones; g and
    /// p pair by index, so g needs at least p.Count entries.
    /// </summary>
    public void ResetPositionInStage(List<GameSetup> g, List<GameData.PosObject> p)
    {
        for (int i = 0; i < p.Count; i++)
        {
            g[i].transform.localPosition = new Vector3(p[i].posX * GameControl.Instance.sizeCaro, p[i].posY * GameControl.Instance.sizeCaro, 0);
            g[i].transX = p[i].posX;
            g[i].transY = p[i].posY;

        }
    }
    public void ResetPositionInStage(GameSetup g, GameData.PosObject p)
    {
        g.transform.localPosition = new Vector3(p.posX * GameControl.Instance.sizeCaro, p.posY * GameControl.Instance.sizeCaro, 0);
        g.transX = p.posX;
        g.transY = p.posY;
    }

    /// <summary>
    /// The pause panel only opens from the ad callback.
    /// </summary>
    public void PauseGame()
    {
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(PauseGameAds));
    }
    public void PauseGameAds()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.PlayGamePause;
        PopUpPanel(panelPause.transform);
    }

    /// <summary>
    /// The panel's own Button is disabled while the pop-in runs, and PopUp turns it back on at the
    /// end. The panel's first child is the animated content.
    /// </summary>
    void PopUpPanel(Transform t)
    {
        if (t.GetComponent<Button>() != null)
        {
            t.GetComponent<Button>().interactable = false;
        }
        t.gameObject.SetActive(true);
        PopUp(t.GetChild(0));

    }


    /// <summary>
    /// Shrinks to 0.2 in 0.15 s, grows to 1 in 0.35 s, then shows the inner child, clears isBack
    /// and re-enables the parent's Button. A 0.5 s OutBack slide to x 0 runs at the same time,
    /// starting from the scale 0.5 and x -550 pose that ClosePopUP leaves.
    /// </summary>
    public void PopUp(Transform t)
    {
        t.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.15f).OnComplete(() =>
        {
            t.DOScale(Vector3.one, 0.35f).OnComplete(() =>
            {
                t.GetChild(0).gameObject.SetActive(true);
                GameData.Instance.isBack = false;
                if (t.parent.GetComponent<Button>() != null)
                    t.parent.GetComponent<Button>().interactable = true;
            });
        });
        t.DOLocalMoveX(0f, 0.5f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// End-of-stage entry: shows the hint panel, then waits for a 1.5 s tween on this object's
    /// local X before calling the ad and then EndgameAds.
    /// </summary>
    public void PopUpPanel(GameObject g)
    {
        GameControl.Instance.panelHint.SetActive(true);
        transform.DOLocalMoveX(0, 1.5f).OnComplete(() =>
        {
            GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(() =>
            {
                EndgameAds(g);
            }));
        });
    }
    /// <summary>
    /// Plays the win sound and pops the panel in, then reveals the stars 0.5 s apart. The first
    /// star always shows, the second only if numberStar is at least 2, the third only if it is 3.
    /// </summary>
    void EndgameAds(GameObject g)
    {
        AudioControl.Instance.SetAudioEffect(AudioControl.Instance.win);
        g.SetActive(true);
        g.transform.GetChild(0).DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.15f).OnComplete(() =>
          {
              g.transform.GetChild(0).DOScale(Vector3.one, 0.35f).OnComplete(() =>
              {
                  g.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

                  GameControl.Instance.SetUndoScaleStar(starEndGame[0]);
                  if (GameControl.Instance.numberStar >= 2)

                      transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
                      {
                          GameControl.Instance.SetUndoScaleStar(starEndGame[1]);
                          if (GameControl.Instance.numberStar == 3)
                              transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
                              {
                                  GameControl.Instance.SetUndoScaleStar(starEndGame[2]);
                              });
                      });

              });
          });
        g.transform.GetChild(0).DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Clears the back-button state before closing pause.
    /// </summary>
    public void Countinue()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        ClosePopUP(panelPause.transform);
    }

    /// <summary>
    /// Flips the saved flag between 0 and 1. Turning music on resumes the loaded clip if there is
    /// one, otherwise it asks AudioControl to set up background audio.
    /// </summary>
    public void BtMusic()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 1);
            if (AudioControl.Instance.audioBG.clip != null)
            {
                AudioControl.Instance.PlayAudioBG();
                print("unpause");
            }
            else
            {
                AudioControl.Instance.SetAudioBG();
                print("reset");
            }
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 0);
            AudioControl.Instance.PauseAudioBG();

        }
        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
    }
    /// <summary>
    /// Only the saved flag and its icon change here.
    /// </summary>
    public void BtSound()
    {
        if (PlayerPrefs.GetInt(GameData.Instance.sound) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 1);
        }
        else
        {
            PlayerPrefs.SetInt(GameData.Instance.sound, 0);

        }
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];


    }

    public void ShowShop()
    {
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(ShowShopAds));
    }
    public void ShowShopAds()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.PlayGameShop;
        textCoinInShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";
        PopUpPanel(PanelShop);
    }
    /// <summary>
    /// true shows the gold tab, false the item tab; the button of the tab being shown is disabled.
    /// </summary>
    public void ButonInShop(bool b)
    {
        btGold.interactable = !b;
        btItem.interactable = b;
        PanelShopGold.gameObject.SetActive(b);
        PanelShopItem.gameObject.SetActive(!b);
    }

    public void OutShop()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        ClosePopUP(PanelShop);
        ButonInShop(false);
    }
    /// <summary>
    /// Resets the content to scale 0.5 and x -550, keeping its y, and hides its inner child, so the
    /// next PopUp starts from the same pose.
    /// </summary>
    public void ClosePopUP(Transform t)
    {
        t.gameObject.SetActive(false);
        t.GetChild(0).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        t.GetChild(0).localPosition = new Vector3(-550, t.GetChild(0).localPosition.y, 0);
        t.GetChild(0).GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// style is the PlayerPrefs key that goes up. With gold 100, price 30 and number 2, the key
    /// rises by 2 and gold becomes 70, and the shop counter tweens from 100 to 70 over 1 s. All
    /// three counters are refreshed because style can be any of them.
    /// </summary>
    public void BuyItem(string style, int number, int price)
    {
        //kiem tra xem so gold hien tai
        if (PlayerPrefs.GetInt(GameData.Instance.gold) >= price)
        {
            PlayerPrefs.SetInt(style, PlayerPrefs.GetInt(style) + number);
            // Old gold is kept as the tween's start value.
            myScore = PlayerPrefs.GetInt(GameData.Instance.gold);
            PlayerPrefs.SetInt(GameData.Instance.gold, myScore - price);
            numberTele.text = PlayerPrefs.GetInt(GameData.Instance.numberTele) + "";
            numberBoom.text = PlayerPrefs.GetInt(GameData.Instance.numberBoom) + "";
            numberHint.text = PlayerPrefs.GetInt(GameData.Instance.numberHint) + "";
            DOTween.To(() => myScore, x => myScore = x, PlayerPrefs.GetInt(GameData.Instance.gold), 1).OnUpdate(() =>
            {
                textCoinInShop.text = myScore + "";
            });
        }
        else
        {
            // Not enough gold leads to the gold top-up call instead.
            GameData.Instance.NapGold();
        }
    }
    /// <summary>
    /// Adds a Button to the second child of each of the first six shop entries, so listItem needs
    /// at least six items. temp is a fresh local each pass, so each listener buys its own item.
    /// </summary>
    void SetBtItemInShop()
    {
        for (int i = 0; i < 6; i++)
        {
            GameData.Data temp = GameData.Instance.listItem[i];
            PanelShopItem.GetChild(i).GetChild(1).gameObject.AddComponent<Button>();
            PanelShopItem.GetChild(i).GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
            {
                BuyItem(temp.style, temp.number, temp.price);
            });
        }
    }

    public void AudioClick()
    {
        AudioControl.Instance.SetAudioClick();
    }

    /// <summary>
    /// The index is passed through to the in-app purchase manager.
    /// </summary>
    public void SetBtGoldInShop(int i)
    {
        IAPmanager.Instance.BuyGold(i);
    }
}
