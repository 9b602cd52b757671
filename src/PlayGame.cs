/*
 * Runs the stage-select menu. On Start it reads saved settings, gold and progress from
 * PlayerPrefs, builds 1000 stage buttons whose look depends on the unlocked count, and bounces the
 * newest unlocked stage without end. Picking a stage stores its index in GameData and loads scene
 * 2 asynchronously. The shop, settings, rate and quit panels share one open/close pair: PopUpPanel
 * plays a shrink-grow-slide intro, and ClosePopUP hides the panel and resets its content so the
 * next opening animates again. Gold, purchases, audio toggles and title visibility are kept as
 * PlayerPrefs ints, and backAndroid is set as panels open and close.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class PlayGame : MonoBehaviour
{
    public static PlayGame Instance;
    public Sprite starVang, boxOpen, boxLock;
    public GameObject stageIcon;
    public Button btGold, btItem;
    public Transform PanelShop, PanelShopItem, PanelShopGold, stageTrans;
    public Text textCoinInShop;
    public Text textCointOutShop;
    public EventAds ads;
    public Transform panelSetting;
    /// <summary>
    /// Gold value driven by the tween in BuyItem; the in-shop label is rewritten from it on each
    /// tween step.
    /// </summary>
    int myScore;
    public Image music, sound;
    public Sprite[] musicSprite, soundSprite;
    /// <summary>
    /// Button on each stage icon's first child, indexed by zero-based stage number; filled by
    /// CreatStageV2 and read by ShowStarV2 and AimationBox.
    /// </summary>
    List<Button> listStageIcon = new List<Button>();

    public Transform panelRate;
    public GameObject titleGame;
    public GameObject PanelQuit;

    public GameObject flashScene;
    /// <summary>
    /// PlayerPrefs key for each stage's star count, built in Start as starInStage followed by the
    /// stage index.
    /// </summary>
    public List<string> listStar = new List<string>();

    public Text texttest;
    // Use this for initialization

    void Awake()
    {
        Instance = this;
    }



    void Start()
    {

        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;

        // Stays -1 until SelectStage stores a real index.
        GameData.Instance.numberStage = -1;

        AudioControl.Instance.SetAudioBG();

        // A stored title flag of 0, whether set by StartGame or simply absent, hides the title;
        // TitleOn stores 1 so it stays visible.
        if (PlayerPrefs.GetInt(GameData.Instance.title) == 0)
        {
            titleGame.SetActive(false);
        }
        PanelShop.gameObject.SetActive(false);
        panelSetting.gameObject.SetActive(false);



        //music

        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];

        //sound
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];


        textCoinInShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";
        textCointOutShop.text= PlayerPrefs.GetInt(GameData.Instance.gold) + "";


        // The keys must exist before CreatStageV2 runs, since it reads them through ShowStarV2;
        // stage index 5, for example, uses starInStage followed by 5.
        for (int i = 0; i < 1000; i++)
        {
            listStar.Add(GameData.Instance.starInStage + i);
        }


        // Builds the icons that AimationBox indexes below, so this call must come first.
        CreatStageV2();
        SetBtItemInShop();

        // mở khoá
        AimationBox(PlayerPrefs.GetInt(GameData.Instance.lockStage));

        //Setup qua
        GameData.Instance.giftTrans = GameObject.Find("GiftTrans");
        GameData.Instance.checkGift = false;



    }


    #region Stage

    /// <summary>
    /// Each stage icon calls this with its zero-based index; the index is stored for the game scene
    /// before loading starts.
    /// </summary>
    public void SelectStage(int k)
    {
        GameData.Instance.numberStage = k;
        LoadScenes();
    }

    void LoadScenes()
    {
        // Loads build scene index 2 through the LoadScene coroutine, running on this object.
        StartCoroutine(LoadScene.Instance.LoadAsynScene(2));
    }



    /// <summary>
    /// Instantiates 1000 icons under stageTrans and sets each one from the saved unlocked count
    /// lockStage. With lockStage 3, stages 0 to 2 get their number, the open box and their stars;
    /// stage 3 gets the lock box but stays clickable; stages 4 and up keep the prefab's state.
    /// </summary>
    private void CreatStageV2()
    {
        for (int i = 0; i < 1000; i++)
        {
            // Copy of the loop variable, so each click listener captures its own index and not the
            // shared one.
            int k = i;
            GameObject a = Instantiate(stageIcon, stageTrans);


            listStageIcon.Add(a.transform.GetChild(0).GetComponent<Button>());

            listStageIcon[k].onClick.AddListener(() => SelectStage(k));

            int b = k + 1;
            // The displayed number b is one-based: numbers 1 to 9 use size 50, 10 to 99 use 42,
            // and 100 and above keep the prefab size.
            if (b < 10)
            {
                listStageIcon[k].GetComponent<StageSetup>().textStage.fontSize = 50;
            }else if (b < 100)
            {
                listStageIcon[k].GetComponent<StageSetup>().textStage.fontSize = 42;

            }


            // xet sao

            if (k < PlayerPrefs.GetInt(GameData.Instance.lockStage))
            {




                listStageIcon[k].GetComponent<StageSetup>().textStage.text = (k + 1) + "";
                listStageIcon[k].GetComponent<StageSetup>().textStage.gameObject.SetActive(true);
            
                ShowStarV2(k);



            }
            else if (k == PlayerPrefs.GetInt(GameData.Instance.lockStage))
            {
                listStageIcon[k].interactable = true;
                listStageIcon[k].GetComponent<Image>().sprite = boxLock;

            }



        }


    }

    /// <summary>
    /// Marks stage k as cleared: it becomes clickable with the open box and shows its star group.
    /// Star images are then enabled from index 1 while below the saved count, so a saved 3 enables
    /// star[1] and star[2], and a saved 0 or 1 enables none.
    /// </summary>
    void ShowStarV2(int k)
    {
        listStageIcon[k].interactable = true;
        listStageIcon[k].GetComponent<Image>().sprite = boxOpen;

        listStageIcon[k].GetComponent<StageSetup>().stars.SetActive(true);




        for (int j = 1; j < PlayerPrefs.GetInt(listStar[k]); j++)
        {
            listStageIcon[k].GetComponent<StageSetup>().star[j].enabled = true;
        }

    }



    /// <summary>
    /// Loops a squash, hop and shake on icon k. The icon scales wide, then tall while rising 30
    /// units, then back to full size while dropping 30, then shakes briefly. Rotation is then reset
    /// and the method calls itself. Rising and dropping by the same 30 returns the icon to its rest
    /// position.
    /// </summary>
    void AimationBox(int k)
    {
        listStageIcon[k].transform.DOScale(new Vector3(1.1f, 0.8f, 1f), 0.25f).OnComplete(delegate ()
        {
            listStageIcon[k].transform.DOScale(new Vector3(0.8f, 1.1f, 1f), 0.2f).SetEase(Ease.InQuad).OnComplete(delegate ()
            {


            });



            Vector3 a = new Vector3(listStageIcon[k].transform.localPosition.x, listStageIcon[k].transform.localPosition.y + 30, 1f);

            listStageIcon[k].transform.DOLocalMove(a, 0.2f, false).OnComplete(delegate ()
            {

                listStageIcon[k].transform.DOScale(Vector3.one, 0.1f).OnComplete(delegate ()
                {


                });
                Vector3 b = new Vector3(listStageIcon[k].transform.localPosition.x, listStageIcon[k].transform.localPosition.y - 30, 1f);
                listStageIcon[k].transform.DOLocalMove(b, 0.1f, false).OnComplete(delegate ()
                {
                    listStageIcon[k].transform.DOShakeRotation(0.2f, 1.5f, 10, 90, true).OnComplete(delegate ()
                    {
                        // Clearing rotation after each shake keeps tilt from piling up over the
                        // repeated loops.
                        listStageIcon[k].transform.localRotation = Quaternion.identity;
                        AimationBox(k);
                       
                    });

                    



                });



            });

        });


    }




    #endregion

    #region shop



    public void InShop()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.TitleShop;

        textCoinInShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";
        if (EffectSetting.Instance.isOn)
        {
            EffectSetting.Instance.EffectOff();
            EffectSetting.Instance.isOn = false;
        }

        PopUpShop();


    }





    void PopUpShop()
    {
        PopUpPanel(PanelShop);
    }
    /// <summary>
    /// Expects t's first child to be the animated content. A Button on t is disabled here and
    /// re-enabled by PopUp once the intro ends, so it can't be pressed while the intro runs.
    /// </summary>
    public void PopUpPanel(Transform t)
    {

        if (t.GetComponent<Button>() != null)
        {
            t.GetComponent<Button>().interactable = false;
        }


        t.gameObject.SetActive(true);
        PopUp(t.GetChild(0));
    }


    /// <summary>
    /// Shrinks t to 0.2 over 0.15s, then grows it to full size over 0.35s, while sliding it to
    /// local x 0 with an elastic ease over 0.5s. Once grown, it shows its first child, clears
    /// isBack and re-enables any Button on the parent.
    /// </summary>
    public void PopUp(Transform t)
    {
        t.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.15f).OnComplete(delegate ()
        {
            t.DOScale(Vector3.one, 0.35f).OnComplete(delegate ()
            {
                t.GetChild(0).gameObject.SetActive(true);
                GameData.Instance.isBack = false;
                if (t.parent.GetComponent<Button>() != null)
                {
                    t.parent.GetComponent<Button>().interactable = true;
                }

            });
        });

        t.DOLocalMoveX(0, 0.5f, false).SetEase(Ease.OutElastic);
    }



    /// <summary>
    /// Passing true shows the gold panel and disables the gold tab; false shows the item panel.
    /// OutShop resets this to true, so the shop reopens on the gold tab.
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
        ButonInShop(true);

        // In test mode the shop closes at once; otherwise CloseSHop is passed to ShowInterAds as
        // the callback.
        if (GameData.Instance.test)
        {
            CloseSHop();
            return;
        }
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(CloseSHop));



    }

    void CloseSHop()
    {
        ClosePopUP(PanelShop);
    }

    /// <summary>
    /// Hides t and returns its content to scale 0.5 and local x -550 with its first child hidden.
    /// PopUp animates from this start state on the next opening.
    /// </summary>
    public void ClosePopUP(Transform t)
    {
        t.gameObject.SetActive(false);


        t.GetChild(0).localScale = new Vector3(0.5f, 0.5f, 0.5f);
        t.GetChild(0).localPosition = new Vector3(-550, t.GetChild(0).localPosition.y, 0f);

        t.GetChild(0).GetChild(0).gameObject.SetActive(false);

    }






    /// <summary>
    /// If stored gold covers the price, adds number to the PlayerPrefs count under style and takes
    /// the price off the gold; otherwise calls NapGold. With 500 gold and price 200, the stored
    /// value drops to 300 at once, while the shop label counts down from 500 to 300 over one
    /// second.
    /// </summary>
    public void BuyItem(string style, int number, int price)
    {

        if (PlayerPrefs.GetInt(GameData.Instance.gold) >= price)
        {



            PlayerPrefs.SetInt(style, PlayerPrefs.GetInt(style) + number);


            // myScore starts at the old balance, so the tween below runs from it to the new one.
            myScore = PlayerPrefs.GetInt(GameData.Instance.gold);
            PlayerPrefs.SetInt(GameData.Instance.gold, myScore - price);
            DOTween.To(() => myScore, x => myScore = x, PlayerPrefs.GetInt(GameData.Instance.gold), 1f).OnUpdate(delegate ()
            {
                textCoinInShop.text = myScore + "";
            });

            // The label outside the shop changes at once, without the counting animation.
            textCointOutShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";

        }
        else
        {
            GameData.Instance.NapGold();
        }





    }



    /// <summary>
    /// Gives the second child of each of the first six item rows a Button that buys listItem at the
    /// same index; a holds that iteration's data for its listener.
    /// </summary>
    void SetBtItemInShop()
    {
        for (int i = 0; i < 6; i++)
        {
            GameData.Data a = GameData.Instance.listItem[i];

            PanelShopItem.GetChild(i).GetChild(1).gameObject.AddComponent<Button>();
            PanelShopItem.GetChild(i).GetChild(1).GetComponent<Button>().onClick.AddListener(() => BuyItem(a.style, a.number, a.price));
        }
    }



    public void SetBtGoldInShop(int i)
    {
        IAPmanager.Instance.BuyGold(i);
    }





    #endregion

    #region setting


    public void SettingGame()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.StartGameSetting;
        music.sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];
        sound.sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];
        PopUpPanel(panelSetting);
    }

    public void ClosePanelSetting()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        ClosePopUP(panelSetting);
    }




    /// <summary>
    /// Flips the music flag between 0 and 1. Turning music on resumes the background track if a
    /// clip is loaded, or sets one up through SetAudioBG if not; turning it off pauses it. The
    /// icon's sprite index follows the new flag.
    /// </summary>
    public void BtMusic()
    {


        if (PlayerPrefs.GetInt(GameData.Instance.music) == 0)
        {
            PlayerPrefs.SetInt(GameData.Instance.music, 1);


            if(AudioControl.Instance.audioBG.clip != null)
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
        
       

        music.GetComponent<Image>().sprite = musicSprite[PlayerPrefs.GetInt(GameData.Instance.music)];


    }



    /// <summary>
    /// Flips the sound flag between 0 and 1 and shows the matching sprite; no audio call is made
    /// here.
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

        sound.GetComponent<Image>().sprite = soundSprite[PlayerPrefs.GetInt(GameData.Instance.sound)];

    }

    #endregion




    /// <summary>
    /// ClosePanelSetting resets backAndroid to Nothing, so TitleRate must be set after that call.
    /// </summary>
    public void Rate()
    {
        if (EffectSetting.Instance.isOn)
        {
            EffectSetting.Instance.EffectOff();
            EffectSetting.Instance.isOn = false;
        }
        ClosePanelSetting();
        GameData.Instance.backAndroid = GameData.BackAndroid.TitleRate;
        PopUpPanel(panelRate);
    }


    /// <summary>
    /// Saves title flag 0 so Start hides the title on later loads of this scene, and refreshes the
    /// gold label outside the shop.
    /// </summary>
    public void StartGame()
    {
        if (EffectSetting.Instance.isOn)
        {
            EffectSetting.Instance.EffectOff();
            EffectSetting.Instance.isOn = false;
        }
        PlayerPrefs.SetInt(GameData.Instance.title, 0);
        textCointOutShop.text = PlayerPrefs.GetInt(GameData.Instance.gold) + "";
        titleGame.gameObject.SetActive(false);

    }



    /// <summary>
    /// In test mode the title shows at once; otherwise TitleOn runs as the ShowInterAds callback.
    /// </summary>
    public void Home()
    {

        if (GameData.Instance.test)
        {
            TitleOn();
            return;
        }
        GoogleMobileAdsDemoScript.Instance.ShowInterAds(new EventAds(TitleOn));


    }

    /// <summary>
    /// Saves title flag 1 so Start does not hide the title the next time this scene starts.
    /// </summary>
    void TitleOn()
    {
        GameData.Instance.DestroyGift();
        titleGame.gameObject.SetActive(true);
        PlayerPrefs.SetInt(GameData.Instance.title, 1);
    }



    #region title

    public void QuitYes()
    {
        Application.Quit();
    }

    public void QuitNo()
    {
        GameData.Instance.backAndroid = GameData.BackAndroid.Nothing;
        ClosePopUP(PanelQuit.transform);
    }
    #endregion


    #region Audio

    public void AudioClick()
    {
        AudioControl.Instance.SetAudioClick(1f, false);
    }




    #endregion
}
