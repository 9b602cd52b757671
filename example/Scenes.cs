// The two scenes as the project's scene files would hold them, built in code: every object,
// serialized field, prefab and button wiring that the scripts use. Art and sound are blank
// placeholders: sprites and clips with names only.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

// A full-screen panel: it takes the taps meant for what lies under it.
public class Blocker : MonoBehaviour { }

// A button that acts while pressed (the arrows and Undo), as an event trigger would.
public class Press : MonoBehaviour
{
    /// <summary>
    /// Program.Tap calls down on a hold and up on a release. Either may be null.
    /// </summary>
    public Action down, up;
}

public static class Scenes
{
    /// <summary>
    /// Root of the shared prefabs. It is null until the first Menu build, which makes them once for
    /// all later loads.
    /// </summary>
    public static Transform prefabs;
    /// <summary>
    /// The images that Show reports. Each scene build clears it before adding its own.
    /// </summary>
    public static List<Image> watched = new List<Image>();
    /// <summary>
    /// While set, each new Btn gets this listener, added before the button's own call. Each section
    /// sets the click sound of the screen it builds.
    /// </summary>
    static Action<Button> clickSound;

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        // Parenting comes first. A new object starts active, so only active false changes
        // anything.
        g.SetActive(active);
        return g;
    }
    static Transform T(string name, Transform parent, bool active = true) => Obj(name, parent, active).transform;
    static Sprite S(string name) => new Sprite { name = name };
    /// <summary>
    /// Index 0 is the off sprite and 1 the on sprite.
    /// </summary>
    static Sprite[] OnOff(string name) => new[] { S(name + " off"), S(name + " on") };
    static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    static Image Img(string name, Transform parent, string sprite = null, bool watch = false)
    {
        Image i = Obj(name, parent).AddComponent<Image>();
        i.sprite = sprite == null ? null : S(sprite);
        if (watch) watched.Add(i);
        return i;
    }
    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }
    static Button Btn<T>(string name, Transform parent, T target, Action<T> call) where T : UnityEngine.Object
    {
        // Every button sits on an Image, so Program's raycast check applies to it.
        Button b = Img(name, parent).gameObject.AddComponent<Button>();
        clickSound?.Invoke(b);
        // A null target, as Hold passes, adds no click call, so such a button acts only through
        // Press.
        if (target != null) b.onClick.AddPersistentListener(target, call);
        return b;
    }
    static Button Hold(string name, Transform parent, Action down, Action up)
    {
        Button b = Btn<GameObject>(name, parent, null, null);
        Press p = b.gameObject.AddComponent<Press>();
        p.down = down;
        p.up = up;
        return b;
    }
    // A pop-up: the panel, its child 0 that PopUp scales in, and that child's child 0, which holds
    // the content and shows once the pop-up is in.
    static Transform Panel(string name, Transform parent, out Transform content, bool blocks = true)
    {
        // Starts hidden. With blocks false the screen under it stays tappable, as the skill panel
        // needs for choosing a cell.
        GameObject panel = Obj(name, parent, false);
        panel.AddComponent<Image>();
        if (blocks) panel.AddComponent<Blocker>();
        Transform box = T("Box", panel.transform);
        // The box starts at half scale, 550 units to the left, with its content hidden.
        box.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        box.localPosition = new Vector3(-550, 0, 0);
        content = T("Content", box, false);
        return panel.transform;
    }

    // The shop of either screen: tabs, the six items (child 1 of each gets its Button from the
    // script), the gold packs and the coin text.
    static Transform Shop<TScreen>(Transform parent, TScreen screen, Action<TScreen, bool> tab, Action<TScreen, int> pack, Action<TScreen> close, List<GameData.Data> list,
        out Button btGold, out Button btItem, out Transform items, out Transform gold, out Text coin) where TScreen : UnityEngine.Object
    {
        Transform shop = Panel("ShopPanel", parent, out Transform c);
        btItem = Btn("ItemTab", c, screen, s => tab(s, false));
        // The item tab is the one showing, so it starts disabled. tab gets false for items and
        // true for gold.
        btItem.interactable = false;
        btGold = Btn("GoldTab", c, screen, s => tab(s, true));
        Btn("CloseShop", c, screen, close);
        coin = Txt("CoinInShop", c);
        items = T("Items", c);
        string[] names = { "Bomb1", "Bomb5", "Tele1", "Tele5", "Hint1", "Hint5" };
        foreach (GameData.Data d in list)
        {
            Transform item = T("Item", items);
            // The label drops the first seven characters of the style and lowercases the rest.
            Txt("Item", item, d.number + " " + d.style.Substring(7).ToLower() + ": " + d.price + " gold");
            // childCount already counts the item just added, so the first entry gets names[0],
            // Bomb1. The list must follow the order of names, as Menu builds it.
            Img(names[items.childCount - 1], item);
        }
        gold = T("GoldPacks", c, false);
        for (int i = 0; i < 3; i++)
        {
            // A copy per pass. Without it, every lambda would read the loop variable's final
            // value, 3.
            int k = i;
            Btn("Gold" + (i + 1), gold, screen, s => pack(s, k));
        }
        return shop;
    }

    /// <summary>
    /// Static, so Stage reuses the prefabs that Menu made.
    /// </summary>
    static GameObject player, box, wall, inviwall, point, gift, notice, icon, xMark;
    static GameObject[] floor;

    // The prefabs that GameData, PlayGame and GameManager hold: made once, kept under an inactive
    // object across scenes, as assets are.
    static void Prefabs()
    {
        // Under an inactive root the templates stay out of play, and DontDestroyOnLoad keeps them
        // through scene loads.
        prefabs = T("Prefabs", null, false);
        UnityEngine.Object.DontDestroyOnLoad(prefabs.gameObject);
        // Each map prefab gets a GameSetup and, unless image is false, a sprite named after it. A
        // click of 0 or more adds a disabled button that calls ClickButton with that number.
        GameObject Cell(string name, bool image = true, int click = -1)
        {
            GameObject g = Obj(name, prefabs);
            if (image) g.AddComponent<Image>().sprite = S(name);
            GameSetup s = g.AddComponent<GameSetup>();
            if (click < 0) return g;
            Button b = g.AddComponent<Button>();
            b.onClick.AddPersistentListener(s, x => x.ClickButton(click));
            b.interactable = false;
            return g;
        }
        player = Cell("player");
        // Child 0 holds the Spine skin that Show reads. Child 1, the hint arrow, starts hidden at
        // a small offset.
        Obj("skin", player.transform).AddComponent<SkeletonGraphic>();
        Img("arrow", player.transform, "hint arrow").gameObject.SetActive(false);
        player.transform.GetChild(1).localPosition = new Vector3(17.8f, 25, 0);
        box = Cell("box");
        wall = Cell("wall", true, 0);
        inviwall = Cell("inviwall", false);
        point = Cell("point");
        // Targets take no raycasts, so a cell tap on a target reaches the floor tile walked before
        // it.
        point.GetComponent<Image>().raycastTarget = false;
        // Two floor variants, both clicking with 1, while walls click with 0.
        floor = new[] { Cell("floor0", true, 1), Cell("floor1", true, 1) };

        gift = Obj("giftbox", prefabs);
        GiftControl gc = gift.AddComponent<GiftControl>();
        Btn("giftbox", gift.transform, gc, g => g.OnClick());
        Transform pop = T("GiftPopUp", gift.transform, false);
        // Blocks, so while it is open only the buttons after it, GiftGet and GiftX3, can be
        // tapped.
        pop.gameObject.AddComponent<Blocker>();
        gc.PopUp = pop.gameObject;
        gc.textgold = Txt("GiftGold", pop);
        // Only the two pop-up buttons get the gift's click sound. Clearing it keeps the sound off
        // the prefabs made after them.
        clickSound = b => b.onClick.AddPersistentListener(gc, g => g.AudioClick());
        Btn("GiftGet", pop, gc, g => g.Get());
        Btn("GiftX3", pop, gc, g => g.X3());
        clickSound = null;

        notice = Obj("notice", prefabs);
        notice.AddComponent<Image>().raycastTarget = false;
        notice.AddComponent<Text>().text = "Not enough gold";
        notice.AddComponent<TextNotGold>();

        icon = Obj("StageIcon", prefabs);
        GameObject stage = Obj("Stage", icon.transform);
        stage.AddComponent<Image>().sprite = S("stage locked");
        // Icons start locked and disabled. Show lists only those whose button has become
        // interactable.
        stage.AddComponent<Button>().interactable = false;
        StageSetup setup = stage.AddComponent<StageSetup>();
        setup.textStage = Txt("Number", stage.transform);
        setup.textStage.gameObject.SetActive(false);
        setup.stars = Obj("Stars", stage.transform, false);
        setup.star = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            setup.star[i] = Img("IconStar", setup.stars.transform, "gold star");
            // Only the first star starts enabled, and Show counts the enabled ones.
            setup.star[i].enabled = i == 0;
        }
        xMark = Img("x", prefabs, "x").gameObject;
        xMark.GetComponent<Image>().raycastTarget = false;
    }

    static void Audio()
    {
        GameObject g = Obj("AudioControl", null);
        AudioControl a = g.AddComponent<AudioControl>();
        g.AddComponent<AudioSource>();
        // The music clips last 60, 72 and 84 seconds. The other clips keep the default length of
        // 1.
        a.clipBG = new[] { Clip("music1", 60), Clip("music2", 72), Clip("music3", 84) };
        a.boom = Clip("boom");
        a.click = Clip("click");
        a.exhale = Clip("exhale");
        a.gift_appear = Clip("gift appear");
        a.hint = Clip("hint");
        a.item_collect = Clip("collect");
        a.push = Clip("push");
        a.spin = Clip("spin");
        a.tele = Clip("teleport");
        a.win = Clip("win");
        a.audioBG = Obj("Music", g.transform).AddComponent<AudioSource>();
        a.audioClick = Obj("Click", g.transform).AddComponent<AudioSource>();
        // The reward sounds are the sources on the gift sound's object: 0 collect, 1 spin.
        GameObject reward = Obj("Gift", g.transform);
        reward.AddComponent<AudioSource>().clip = a.item_collect;
        reward.AddComponent<AudioSource>().clip = a.spin;
        // audioGift is the third source on that object, and no clip is set for it here.
        a.audioGift = reward.AddComponent<AudioSource>();
    }

    static GameData.Data Item(string style, int number, int price) => new GameData.Data { style = style, number = number, price = price };

    static Image Slide(Button b, float x)
    {
        Image i = b.GetComponent<Image>();
        // The two hidden settings buttons take no raycasts and start at zero alpha, so they can't
        // be tapped. They sit 200 to either side and are watched.
        i.raycastTarget = false;
        i.color.a = 0;
        b.transform.localPosition = new Vector3(x, 0, 0);
        watched.Add(i);
        return i;
    }

    // Scene 1: the title over the stage select, the menu's shop, settings, rate, quit and free-gold
    // pop-ups. GameData, AudioControl and LoadScene come first.
    public static void Menu()
    {
        // Drops the images of the scene this load replaced.
        watched.Clear();
        // Prefabs are made on the first menu build only.
        if (prefabs == null) Prefabs();
        GameData data = Obj("GameData", null).AddComponent<GameData>();
        // Six items in the order Shop's names expect: one and five each of bombs, teleports and
        // hints.
        data.listItem = new List<GameData.Data> { Item(data.numberBoom, 1, 40), Item(data.numberBoom, 5, 150),
            Item(data.numberTele, 1, 40), Item(data.numberTele, 5, 150), Item(data.numberHint, 1, 60), Item(data.numberHint, 5, 250) };
        data.character = player;
        data.box = box;
        data.wall = wall;
        data.inviwall = inviwall;
        data.point = point;
        data.caro = floor;
        data.gift = gift;
        data.textNotGold = notice;
        Audio();
        Obj("LoadScene", null).AddComponent<LoadScene>();

        Transform canvas = T("Canvas", null);
        PlayGame pg = canvas.gameObject.AddComponent<PlayGame>();
        Share share = canvas.gameObject.AddComponent<Share>();
        FreeGemControl free = canvas.gameObject.AddComponent<FreeGemControl>();
        canvas.gameObject.AddComponent<AudioSource>().clip = Clip("reward");
        // Menu buttons play PlayGame's click until the free-gold pop-ups switch the sound.
        clickSound = b => b.onClick.AddPersistentListener(pg, p => p.AudioClick());
        pg.starVang = S("gold star");
        pg.boxOpen = S("stage open");
        pg.boxLock = S("stage newest");
        pg.stageIcon = icon;
        pg.musicSprite = OnOff("music");
        pg.soundSprite = OnOff("sound");

        Transform select = T("StageSelect", canvas);
        pg.textCointOutShop = Txt("CoinOutShop", select);
        Btn("Home", select, pg, p => p.Home());
        Btn("Settings", select, pg, p => p.SettingGame());
        Btn("MenuShop", select, pg, p => p.InShop());
        pg.stageTrans = T("Stages", select);

        // Title is made after StageSelect, so it is walked later. As a Blocker, it keeps taps off
        // the stage select while it shows.
        pg.titleGame = Obj("Title", canvas);
        pg.titleGame.AddComponent<Blocker>();
        Transform title = pg.titleGame.transform;
        Btn("Play", title, pg, p => p.StartGame());
        Btn("Shop", title, pg, p => p.InShop());
        Btn("Rate", title, pg, p => p.Rate());
        Btn("Share", title, share, s => s.OnAndroidTextSharingClick());
        Btn("FreeGold", title, free, f => f.OnClick());
        // EffectSetting shares PlayGame's on and off sprites.
        EffectSetting es = pg.titleGame.AddComponent<EffectSetting>();
        es.InBtSetting = Btn("Gear", title, es, e => e.Effect()).transform;
        es.musicSprite = pg.musicSprite;
        es.soundSprite = pg.soundSprite;
        es.musicBt = Slide(Btn("Music", title, es, e => e.BtMusic()), 200);
        es.soudBt = Slide(Btn("Sound", title, es, e => e.BtSound()), -200);
        T("GiftTrans", canvas);

        pg.PanelShop = Shop(canvas, pg, (p, b) => p.ButonInShop(b), (p, i) => p.SetBtGoldInShop(i), p => p.OutShop(), data.listItem,
            out pg.btGold, out pg.btItem, out pg.PanelShopItem, out pg.PanelShopGold, out pg.textCoinInShop);

        pg.panelSetting = Panel("SettingPanel", canvas, out Transform c);
        // Watched, so Show prints which on or off sprite each one shows.
        pg.music = Btn("Music", c, pg, p => p.BtMusic()).GetComponent<Image>();
        pg.sound = Btn("Sound", c, pg, p => p.BtSound()).GetComponent<Image>();
        watched.Add(pg.music);
        watched.Add(pg.sound);
        Btn("CloseSetting", c, pg, p => p.ClosePanelSetting());
        Btn("RateUs", c, share, s => s.RateUs());

        pg.panelRate = Panel("RatePanel", canvas, out c);
        GameRate rate = pg.panelRate.gameObject.AddComponent<GameRate>();
        rate.starLight = S("star light");
        rate.starDark = S("star dark");
        rate.btStar = new Image[5];
        for (int k = 0; k < 5; k++)
        {
            // A captured copy, so each star passes its own index, 0 to 4.
            int j = k;
            rate.btStar[k] = Btn("RateStar", c, rate, r => r.ControlStar(j)).GetComponent<Image>();
            // All five stars start dark.
            rate.btStar[k].sprite = rate.starDark;
            watched.Add(rate.btStar[k]);
        }
        Btn("RateLink", c, rate, r => r.RateLink());
        Btn("Later", c, rate, r => r.Later());

        pg.PanelQuit = Panel("QuitPanel", canvas, out c).gameObject;
        Btn("QuitYes", c, pg, p => p.QuitYes());
        Btn("QuitNo", c, pg, p => p.QuitNo());

        // The free-gold pop-up buttons play FreeGemControl's click instead.
        clickSound = b => b.onClick.AddPersistentListener(free, f => f.AudioClick());
        // Both pop-ups start hidden and block what lies under them.
        free.PopUp = Obj("FreeGoldPopUp", canvas, false);
        free.PopUp.AddComponent<Blocker>();
        free.textgold = Txt("FreeGoldCoins", free.PopUp.transform);
        Btn("Get", free.PopUp.transform, free, f => f.Get());
        Btn("X3", free.PopUp.transform, free, f => f.X3Video());
        free.PopUpX3 = Obj("FreeGoldX3PopUp", canvas, false);
        free.PopUpX3.AddComponent<Blocker>();
        free.textgoldX3 = Txt("FreeGoldX3Coins", free.PopUpX3.transform);
        Btn("GetX3", free.PopUpX3.transform, free, f => f.GetX3());
        free.effectStar = Obj("Sparkle", canvas, false);
        T("notgold", canvas);
    }

    // Scene 2: a stage. GameControl comes before GameManager, whose Start builds the map that
    // GameControl's Start loads.
    public static void Stage()
    {
        watched.Clear();
        GameControl gc = Obj("GameControl", null).AddComponent<GameControl>();
        GameManager gm = Obj("GameManager", null).AddComponent<GameManager>();
        Obj("DataJson", null).AddComponent<DataJson>();
        Obj("LoadScene", null).AddComponent<LoadScene>();
        // Stage buttons play GameManager's click.
        clickSound = b => b.onClick.AddPersistentListener(gm, m => m.AudioClick());
        gc.speedMove = 0.2f;
        // Unity fills the serialized lists with empty ones when it loads the scene.
        gm.character = new List<GameObject>();
        gm.box = new List<GameObject>();
        gm.wall = new List<GameObject>();
        gm.point = new List<GameObject>();
        gm.inviWall = new List<GameObject>();
        gm.caro = new List<GameObject>();
        gm.caro0 = new List<GameObject>();

        Transform canvas = T("Canvas", null);
        gm.gamePlay = canvas.gameObject;
        // Map is the centre Program measures cells from. Every board object must sit in one of
        // these groups so that its grandparent is Map. The groups are made in the walk order that
        // Show's merge relies on: targets before boxes and the player.
        Transform map = gc.centerMap = T("Map", canvas);
        gm.caroT = T("Floor", map);
        gm.PointT = T("Targets", map);
        gm.wallT = T("Walls", map);
        gm.inviWallT = T("InviWalls", map);
        gm.boxT = T("Boxes", map);
        gm.characterT = T("Player", map);
        gm.xTeleTrans = T("XMarks", map);
        gm.xTele = xMark;
        // The skill mark starts hidden and takes no raycasts, so it never catches a cell tap.
        gm.skillImage = Img("SkillMark", map);
        gm.skillImage.raycastTarget = false;
        gm.skillImage.gameObject.SetActive(false);
        gm.boxInPoint = S("box on target");
        gm.boxOutPoint = S("box");
        gm.boom = S("bomb mark");
        gm.tele = S("teleport mark");
        gm.boom1 = S("bomb");
        gm.tele1 = S("teleport");
        gm.hint1 = S("hint");
        gm.musicSprite = OnOff("music");
        gm.soundSprite = OnOff("sound");

        Transform hud = gm.inGame = T("HUD", canvas);
        gm.stage = Txt("Stage", hud);
        gm.moves = Txt("Moves", hud);
        gm.target = Txt("Target", hud);
        // Three HUD stars, watched so Show prints their sprites.
        gm.star = new[] { Img("Star", hud, "star", true), Img("Star", hud, "star", true), Img("Star", hud, "star", true) };
        gm.numberBoom = Txt("Bombs", hud);
        gm.numberTele = Txt("Teleports", hud);
        gm.numberHint = Txt("Hints", hud);
        // Pressing an arrow or Undo acts on down, and letting go calls CheckEnter.
        Hold("Up", hud, () => gc.VeticalClick(-1), gc.CheckEnter);
        Hold("Down", hud, () => gc.VeticalClick(1), gc.CheckEnter);
        Hold("Left", hud, () => gc.HoriClick(-1), gc.CheckEnter);
        Hold("Right", hud, () => gc.HoriClick(1), gc.CheckEnter);
        Hold("Undo", hud, gc.UndoClick, gc.CheckEnter);
        Btn("Bomb", hud, gc, x => x.Skill(0));
        Btn("Teleport", hud, gc, x => x.Skill(1));
        Btn("Hint", hud, gc, x => x.Skill(2));
        Btn("Restart", hud, gm, m => m.RestartGame());
        Btn("Pause", hud, gm, m => m.PauseGame());
        Btn("Shop", hud, gm, m => m.ShowShop());
        Btn("Home", hud, gm, m => m.ExitGame());
        T("GiftTrans", canvas);

        // Not blocking, so board cells stay tappable while choosing where a skill goes. Yes starts
        // disabled.
        gm.panelYesNo = Panel("SkillPanel", canvas, out Transform c, false);
        gm.imagePanelSkill = c.gameObject.AddComponent<Image>();
        gm.buttonYes = Btn("Yes", c, gc, x => x.ButtonYesSkill());
        gm.buttonYes.interactable = false;
        gm.buttonNo = Btn("No", c, gc, x => x.ButtonNoSKill());
        // Starts hidden. When shown, it blocks the buttons walked before it.
        gc.panelHint = Obj("HintCover", canvas, false);
        gc.panelHint.AddComponent<Blocker>();

        gm.panelPause = Panel("PausePanel", canvas, out c).gameObject;
        gm.music = Btn("Music", c, gm, m => m.BtMusic()).GetComponent<Image>();
        gm.sound = Btn("Sound", c, gm, m => m.BtSound()).GetComponent<Image>();
        watched.Add(gm.music);
        watched.Add(gm.sound);
        Btn("Continue", c, gm, m => m.Countinue());

        // Reads the item list from GameData.Instance, which only Menu creates here, so a stage
        // expects the menu to have been built first.
        gm.PanelShop = Shop(canvas, gm, (m, b) => m.ButonInShop(b), (m, i) => m.SetBtGoldInShop(i), m => m.OutShop(), GameData.Instance.listItem,
            out gm.btGold, out gm.btItem, out gm.PanelShopItem, out gm.PanelShopGold, out gm.textCoinInShop);

        gm.panelEndGame = Panel("EndPanel", canvas, out c).gameObject;
        gm.textStage = Txt("EndStage", c);
        gm.textMove = Txt("EndMoves", c);
        gm.textBestMove = Txt("BestMoves", c);
        gm.starEndGame = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            gm.starEndGame[i] = Img("EndStar", c, "star", true).transform;
            // End stars start at zero scale, which Show prints as -.
            gm.starEndGame[i].localScale = Vector3.zero;
        }
        Btn("Replay", c, gm, m => m.RestartGame());
        Btn("Next", c, gm, m => m.NextGame());
        Btn("Menu", c, gm, m => m.ExitGame());
        T("notgold", canvas);
    }
}
