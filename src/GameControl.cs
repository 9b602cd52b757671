/*
 * Runs a grid box-pushing puzzle: the character moves one cell per step, pushing a box ahead of
 * it, with walls, invisible walls and missing floor tiles blocking the way, until every target
 * cell holds a box. The input methods set the shared step (moveH, moveV), run the blocking checks,
 * push an Undo record and call MoveEachCell. Its tween completion calls CheckPress, which keeps
 * walking while the step stays non-zero; CheckEnter zeroes it. isMove stays true across each
 * tween, so input and undo wait for it, and undo chains one animated record at a time while
 * checkUndo is set. Three PlayerPrefs-counted skills remove a wall, teleport the character or
 * replay a stored solution, and a depth-first search collects solved paths into listHint.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using Facebook.Unity;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// One entry of the undo stack: the cell to return to, how to undo it, and for pushes the
    /// listBox index of the pushed box (-1 otherwise). The second constructor leaves direction
    /// null; it is used for Teleport and DestroyWall, and UndoStep reads direction only for the
    /// walking and pushing styles. For DestroyWall, posX/posY hold the removed wall's cell, not the
    /// character's.
    /// </summary>
    [System.Serializable]
    public class Undo
    {
        public int posX;
        public int posY;
        public UndoStyle style;
        public int indexBox;
        /// <summary>
        /// The z and w rotation values of the step, reused on undo so the character keeps facing
        /// the same way while it steps back.
        /// </summary>
        public float[] direction;

        public Undo(int x, int y, UndoStyle m, float[] d, int index = -1)
        {
            posX = x;
            posY = y;
            style = m;
            direction = d;
            indexBox = index;
        }
        public Undo(int x, int y, UndoStyle m, int index = -1)
        {
            posX = x;
            posY = y;
            style = m;
            indexBox = index;
        }
    }

    /// <summary>
    /// One path found by the solver search. listTrans holds each state from the start, each state a
    /// list of [x, y] pairs with the character first and the boxes after it in listBox order.
    /// endGame marks paths whose last state has every target covered.
    /// </summary>
    [System.Serializable]
    public class ListHint
    {
        public bool endGame;
        public List<List<List<int>>> listTrans = new List<List<List<int>>>();
        public ListHint(List<List<List<int>>> l, bool b)
        {
            listTrans = l;
            endGame = b;
        }
    }

    /// <summary>
    /// Seconds for one player or undo step tween; the hint replay in Control uses a fixed 0.5
    /// instead.
    /// </summary>
    public float speedMove;
    public static GameControl Instance;

    /// <summary>
    /// Local-space size of one grid cell; grid coordinates are multiplied by it to get positions.
    /// </summary>
    public int sizeCaro;
    public GameSetup character;
    public List<GameSetup> listBox = new List<GameSetup>();
    public List<GameSetup> listWall = new List<GameSetup>();
    public List<GameSetup> listPoint = new List<GameSetup>();
    public List<GameSetup> listInviWall = new List<GameSetup>();
    /// <summary>
    /// Floor tiles from both caro and caro0; CheckOut treats a cell as walkable only if one of
    /// these sits on it.
    /// </summary>
    public List<GameSetup> listCaro = new List<GameSetup>();
    /// <summary>
    /// Current step, -1, 0 or 1 per axis. Input writes it, CheckPress reads it after each tween to
    /// repeat the step, and CheckEnter zeroes it to stop.
    /// </summary>
    private int moveH;
    private int moveV;

    /// <summary>
    /// True from the start of a step or undo tween until its completion; while set, the input
    /// methods do not start a step and UndoStep does nothing.
    /// </summary>
    private bool isMove;
    /// <summary>
    /// Combined result of the wall and box checks for the pending step; the checks only set it, and
    /// the input methods and CheckPress reset it.
    /// </summary>
    private bool isBlock;

    public int numberStar = 3;

    public int moveNumber;

    /// <summary>
    /// Set by CheckCollisionBox when a push leaves every target covered; MoveEachCell then opens
    /// the end panel instead of continuing.
    /// </summary>
    private bool endGame;

    private List<Undo> listUndo = new List<Undo>();
    /// <summary>
    /// Rotation values of the latest step. A new array is assigned for each step, never written in
    /// place, so arrays already stored in Undo records keep their values.
    /// </summary>
    private float[] direction = new float[2];
    /// <summary>
    /// PlayerPrefs keys for this stage, built in Start by appending the stage number to prefixes
    /// from GameData.
    /// </summary>
    public string starString;
    public string bestMove;

    public UnityEngine.Transform centerMap;
    /// <summary>
    /// Style of the latest step, set by CheckCollisionBox; MoveEachCell and Control read it to
    /// choose the walk or push animation.
    /// </summary>
    private UndoStyle u;

    /// <summary>
    /// Obstacle counters for CheckBlockByOtherV and CheckBlockByOtherH. CheckBlockOther raises
    /// both, and each caller resets and reads only its own.
    /// </summary>
    private int countV;
    private int countH;
    /// <summary>
    /// Set by UndoInstage and cleared by CheckEnter; while true, each finished undo step starts the
    /// next one.
    /// </summary>
    private bool checkUndo;
    /// <summary>
    /// Index in listBox of the box pushed by the latest step, or -1; CheckCollisionBox sets it and
    /// the Undo record reads it.
    /// </summary>
    private int inDexBox = -1;
    /// <summary>
    /// Skill picked in Skill: 0 wall removal, 1 teleport, 2 hint; -1 until one is picked. Nothing
    /// in this class clears it after use.
    /// </summary>
    private int typeSkill = -1;

    [HideInInspector]
    public GameSetup gameObjectSkill;
    /// <summary>
    /// Target cell for the pending skill; this class only reads it. -1000 is the same off-grid
    /// value DestroyWall gives a removed wall.
    /// </summary>
    public int posSkillX = -1000;
    public int posSkillY = -1000;

    public GameObject panelHint;
    /// <summary>
    /// Number of states the solver search has stored in listHint.
    /// </summary>
    private int stepCount;
    /// <summary>
    /// Paths stored by the solver search; Check appends to it and nothing in this class clears it.
    /// </summary>
    private List<ListHint> listHint = new List<ListHint>();

    /// <summary>
    /// How a record is undone. Normal walks back. The two box styles pull the box back and pick its
    /// sprite by whether it sat on a target before the push. Teleport snaps the character back.
    /// DestroyWall puts the wall back.
    /// </summary>
    public enum UndoStyle
    {
        Normal,
        WithBoxInPoint,
        WithBoxOutPoint,
        Teleport,
        DestroyWall
    };


    /// <summary>
    /// Unity runs every Awake before any Start, so other components can use Instance from their
    /// Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Loads the data for GameData's current stage and builds the PlayerPrefs keys that
    /// SetDataEndGame and SetUpPanelEndGame use.
    /// </summary>
    void Start()
    {
        DataJson.Instance.LoadJson(GameData.Instance.numberStage);
        DataJson.Instance.LoadDataOpen();
        starString = GameData.Instance.starInStage + GameData.Instance.numberStage;
        bestMove = GameData.Instance.bestMoveInStage + GameData.Instance.numberStage;
    }

    /// <summary>
    /// Copies the GameSetup components of GameManager's spawned objects into the local lists, so it
    /// must run after GameManager has filled them. It appends without clearing, so a second call
    /// would hold each object twice. It then sets each box sprite by whether the box starts on a
    /// target, and centres the map.
    /// </summary>
    public void AddListObject()
    {
        character = GameManager.Instance.character[0].GetComponent<GameSetup>();
        for (int i = 0; i < GameManager.Instance.box.Count; i++)
        {
            listBox.Add(GameManager.Instance.box[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < GameManager.Instance.wall.Count; i++)
        {
            listWall.Add(GameManager.Instance.wall[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < GameManager.Instance.point.Count; i++)
        {
            listPoint.Add(GameManager.Instance.point[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < GameManager.Instance.inviWall.Count; i++)
        {
            listInviWall.Add(GameManager.Instance.inviWall[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < GameManager.Instance.caro.Count; i++)
        {
            listCaro.Add(GameManager.Instance.caro[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < GameManager.Instance.caro0.Count; i++)
        {
            listCaro.Add(GameManager.Instance.caro0[i].GetComponent<GameSetup>());
        }
        for (int i = 0; i < listBox.Count; i++)
        {
            if (CheckCollisionPoint(listBox[i]))
            {
                listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxInPoint;
            }
            else
            {
                listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxOutPoint;
            }
        }
        SetPosMap();
    }
    /// <summary>
    /// Centres the map by shifting centerMap against the midpoint of the walls' bounding box.
    /// Example: walls spanning x 0..8 and y 0..6 with sizeCaro 100 give shifts of (0+8)*100/2 = 400
    /// and 300, so centerMap moves 400 left and 300 down. The halving is integer division. With no
    /// walls nothing moves.
    /// </summary>
    public void SetPosMap()
    {

        if (listWall.Count < 1) return;
        int MaxX = listWall[0].transX;
        int MaxY = listWall[0].transY;
        int MinX = listWall[0].transX;
        int MinY = listWall[0].transY;
        for (int i = 1; i < listWall.Count; i++)
        {
            if (listWall[i].transX > MaxX)
            {
                MaxX = listWall[i].transX;
            }
            if (listWall[i].transY > MaxY)
            {
                MaxY = listWall[i].transY;
            }
            if (listWall[i].transX < MinX)
            {
                MinX = listWall[i].transX;
            }
            if (listWall[i].transY < MinY)
            {
                MinY = listWall[i].transY;
            }
        }
        Vector3 v = new Vector3(centerMap.localPosition.x - (MaxX + MinX) * sizeCaro / 2, centerMap.localPosition.y - (MaxY + MinY) * sizeCaro / 2, 0);
        centerMap.localPosition = v;
    }
    /// <summary>
    /// Unlocks the next stage only when this stage is the highest unlocked one, and keeps the best
    /// star count. It keeps the lowest move count, treating a stored 0, GetInt's default for a
    /// missing key, as no record yet.
    /// </summary>
    public void SetDataEndGame()
    {
        if (GameData.Instance.numberStage == PlayerPrefs.GetInt(GameData.Instance.lockStage))
        {
            PlayerPrefs.SetInt(GameData.Instance.lockStage, PlayerPrefs.GetInt(GameData.Instance.lockStage) + 1);
        }
        if (numberStar > PlayerPrefs.GetInt(starString))
        {
            PlayerPrefs.SetInt(starString, numberStar);
        }
        if (moveNumber < PlayerPrefs.GetInt(bestMove) || PlayerPrefs.GetInt(bestMove) == 0)
        {
            PlayerPrefs.SetInt(bestMove, moveNumber);
        }
    }
    /// <summary>
    /// Counts a move and drops a star only when a threshold is reached exactly. With maxTarget 20,
    /// move 21 sets the rating to 2 and shrinks star[2]; move 51 sets it to 1 and shrinks star[1].
    /// SetUndoData mirrors these limits at 20 and 50.
    /// </summary>
    private void SetNumberMove()
    {
        moveNumber++;
        GameManager.Instance.moves.text = moveNumber + "";
        if (moveNumber == GameData.Instance.stageOpen.maxTarget + 1)
        {
            numberStar = 2;
            SetScaleStar(GameManager.Instance.star[2].transform);
        }
        else if (moveNumber == GameData.Instance.stageOpen.maxTarget + 31)
        {
            numberStar = 1;
            SetScaleStar(GameManager.Instance.star[1].transform);
        }
    }
    private void SetUpPanelEndGame()
    {
        // Saves first, so the best-move text below shows the record this attempt may have just
        // set.
        SetDataEndGame();
        int stage = GameData.Instance.numberStage + 1;
        GameManager.Instance.textStage.text = stage + "";
        GameManager.Instance.textMove.text = moveNumber + "";
        GameManager.Instance.textBestMove.text = PlayerPrefs.GetInt(bestMove) + "";

    }
    /// <summary>
    /// Pulses the star to 1.25, 0.75 and 1, then shrinks it to 0 over 0.5 s. The chain takes 1.1 s
    /// and leaves the star hidden until SetUndoScaleStar or ResetInStage restores it.
    /// </summary>
    public void SetScaleStar(Transform t)
    {
        t.DOScale(1.25f, 0.15f).OnComplete(() =>
        {
            t.DOScale(0.75f, 0.3f).OnComplete(() =>
            {
                t.DOScale(1, 0.15f).OnComplete(() =>
                {
                    t.DOScale(0, 0.5f).OnComplete(() =>
                    {

                    });
                });
            });
        });
    }
    /// <summary>
    /// Reverse of SetScaleStar: grows the star back to full size over 0.5 s, then pulses through
    /// 0.75 and 1.25 and ends at 1.
    /// </summary>
    public void SetUndoScaleStar(Transform t)
    {
        t.DOScale(1, 0.5f).OnComplete(() =>
        {
            t.DOScale(0.75f, 0.15f).OnComplete(() =>
            {
                t.DOScale(1.25f, 0.3f).OnComplete(() =>
                {
                    t.DOScale(1, 0.15f).OnComplete(() =>
                    {

                    });
                });
            });
        });
    }
    /// <summary>
    /// Child 0 of the character holds the Spine skeleton. SetAnimation replaces track 0;
    /// AddAnimation queues an animation behind it after the given delay.
    /// </summary>
    private void SetAnimation(string s, bool b)
    {
        character.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, s, b);
    }
    private void AddAnimation(string s, bool b, float delay)
    {
        character.transform.GetChild(0).GetComponent<SkeletonGraphic>().AnimationState.AddAnimation(0, s, b, delay);
    }
    /// <summary>
    /// Writes z and w straight into the rotation about z: (0, 1) is no turn, (1, 0) a half turn,
    /// and (±0.7, 0.7) roughly a quarter turn either way.
    /// </summary>
    private void SetDiretion(float i, float j)
    {
        character.transform.GetChild(0).localRotation = new Quaternion(0, 0, i, j);
    }

    /// <summary>
    /// Animates one step of t by (moveH, moveV) cells. The caller has already updated the logical
    /// coordinates and any pushed box, and the box, parented to the character, rides along. The
    /// move is counted at once, before the tween ends. On completion the box is handed back and
    /// CheckPress tries the next step in the held direction.
    /// </summary>
    private void MoveEachCell(Transform t)
    {
        AudioControl.Instance.DisableAudioEffect();
        SetDiretion(direction[0], direction[1]);
        if (u == UndoStyle.Normal)
        {
            SetAnimation("walk", true);
        }
        else
        {
            SetAnimation("push", true);
            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.push, 1, false);
        }
        isMove = true;
        Vector3 v = new Vector3(t.localPosition.x + moveH * sizeCaro, t.localPosition.y + moveV * sizeCaro, 0);
        t.DOLocalMove(v, speedMove).SetEase(Ease.Linear).OnComplete(() =>
        {
            // A third child is the box CheckCollisionBox attached. Returning it to the box
            // container stops later steps from dragging it along.
            if (character.transform.childCount > 2)
            {
                character.transform.GetChild(2).SetParent(GameManager.Instance.boxT);
            }
            // endGame was set during this step, so the last push ends the stage instead of
            // continuing.
            if (!endGame)
            {
                SetAnimation("idle", true);
                if (u == UndoStyle.Normal)
                {
                    SetAnimation("idle", true);
                }
                else
                {
                    SetAnimation("recovery", false);
                    AddAnimation("idle", true, 1.3f);
                    AudioControl.Instance.SetAudioEffect(AudioControl.Instance.exhale, 1, false);
                }

                // CheckPress clears isMove first, so a blocked or released step leaves the
                // character idle and ready for input.
                CheckPress(t);

            }
            else
            {
                SetAnimation("recovery", false);
                AudioControl.Instance.SetAudioEffect(AudioControl.Instance.exhale, 1, false);
                SetUpPanelEndGame();
                GameManager.Instance.PopUpPanel(GameManager.Instance.panelEndGame);
            }
        });
        SetNumberMove();
    }

    /// <summary>
    /// Starts a vertical step in direction i. moveV is written even while a step runs, so the
    /// running tween's CheckPress picks up the new direction. A step goes ahead only with floor
    /// ahead (and behind any box ahead), no wall or invisible wall adjacent, and no obstacle
    /// backing a box ahead.
    /// </summary>
    public void VerticalDownAndEnter(int i)
    {
        moveV = i;
        moveH = 0;
        isBlock = false;
        if (!CheckOut()) return;
        CheckBlockByWall(listWall);
        CheckBlockByWall(listInviWall);
        CheckBlockByOtherV();
        if (!isMove && !isBlock)
        {
            if (moveV == 1)
            {
                direction = new float[2] { 1, 0 };
            }
            else
            {
                direction = new float[2] { 0, 1 };
            }
            // The new cell is written before the record is built, and C# evaluates arguments left
            // to right. The position argument subtracts moveV to store the old cell,
            // CheckCollisionBox then pushes any box on the new cell, and only then is inDexBox
            // read.
            character.transY += moveV;
            listUndo.Add(new Undo(character.transX, character.transY - moveV, CheckCollisionBox(), direction, inDexBox));
            MoveEachCell(character.transform);
        }
    }
    /// <summary>
    /// Same flow as VerticalDownAndEnter along x, with the quarter-turn facing values.
    /// </summary>
    public void HorizontalDownAndEnter(int i)
    {
        moveV = 0;
        moveH = i;
        isBlock = false;
        if (!CheckOut()) return;
        CheckBlockByWall(listWall);
        CheckBlockByWall(listInviWall);
        CheckBlockByOtherH();
        if (!isMove && !isBlock)
        {
            if (moveH == 1)
            {
                direction = new float[2] { 0.7f, 0.7f };
            }
            else
            {
                direction = new float[2] { -0.7f, 0.7f };
            }
            character.transX += moveH;
            listUndo.Add(new Undo(character.transX - moveH, character.transY, CheckCollisionBox(), direction, inDexBox));
            MoveEachCell(character.transform);
        }

    }

    public void VeticalClick(int i)
    {
        VerticalDownAndEnter(i);
    }
    public void HoriClick(int i)
    {
        HorizontalDownAndEnter(i);
    }

    /// <summary>
    /// Zeroing the step stops CheckPress from repeating it, and clearing checkUndo ends the undo
    /// chain after its current step.
    /// </summary>
    public void CheckEnter()
    {
        moveV = 0;
        moveH = 0;
        checkUndo = false;
    }
    /// <summary>
    /// Runs after each step tween. It clears isMove, repeats the blocking checks for the step still
    /// held, and if nothing blocks and the step is non-zero, records and starts another step on t.
    /// </summary>
    private void CheckPress(Transform t)
    {
        isMove = false;
        isBlock = false;
        if (!CheckOut()) return;
        CheckBlockByWall(listWall);
        CheckBlockByWall(listInviWall);
        if (moveH != 0)
        {
            CheckBlockByOtherH();
        }
        if (moveV != 0)
        {
            CheckBlockByOtherV();
        }
        if (!isBlock)
        {
            if (moveH != 0 || moveV != 0)
            {

                if (moveH != 0)
                {
                    if (moveH == 1)
                    {
                        direction = new float[2] { 0.7f, 0.7f };
                    }
                    else
                    {
                        direction = new float[2] { -0.7f, 0.7f };
                    }
                }
                else if (moveV == 1)
                {
                    direction = new float[2] { 1, 0 };
                }
                else
                {
                    direction = new float[2] { 0, 1 };
                }
                character.transX += moveH;
                character.transY += moveV;
                // Same argument order as in the input methods: old cell first, then
                // CheckCollisionBox, then the inDexBox it set.
                listUndo.Add(new Undo(character.transX - moveH, character.transY - moveV, CheckCollisionBox(), direction, inDexBox));
                MoveEachCell(t);
            }
        }
    }
    /// <summary>
    /// Called after the character's coordinates move, so a box on the same cell is the one being
    /// pushed. Its style comes from its cell before the push. It is parented to the character so
    /// the step tween carries it, its coordinates advance by the step, and its sprite follows
    /// whether it now sits on a target. Only a landing on a target re-evaluates endGame.
    /// </summary>
    private UndoStyle CheckCollisionBox()
    {
        inDexBox = -1;
        UndoStyle t = UndoStyle.Normal;
        for (int i = 0; i < listBox.Count; i++)
        {
            int x = listBox[i].transX - character.transX;
            int y = listBox[i].transY - character.transY;
            if (x == 0 && y == 0)
            {
                inDexBox = i;
                t = CheckMoveStyle(listBox[i].transX, listBox[i].transY);
                listBox[i].transform.SetParent(character.transform);
                listBox[i].transX += moveH;
                listBox[i].transY += moveV;
                if (CheckCollisionPoint(listBox[i]))
                {
                    listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxInPoint;
                    endGame = CheckEndGame(listBox);
                }
                else
                {
                    listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxOutPoint;
                }
            }
        }
        u = t;
        return t;
    }

    /// <summary>
    /// Called with the box's cell before the push, so undo knows which sprite to restore.
    /// </summary>
    private UndoStyle CheckMoveStyle(int x, int y)
    {
        UndoStyle t = UndoStyle.WithBoxOutPoint;
        for (int i = 0; i < listPoint.Count; i++)
        {
            if (listPoint[i].transX == x && listPoint[i].transY == y)
            {
                t = UndoStyle.WithBoxInPoint;
                break;
            }
        }
        return t;
    }
    private bool CheckCollisionPoint(GameSetup box)
    {
        bool b = false;
        for (int i = 0; i < listPoint.Count; i++)
        {
            int x = listPoint[i].transX - box.transX;
            int y = listPoint[i].transY - box.transY;
            if (x == 0 && y == 0)
            {
                b = true;
                break;
            }
        }
        return b;
    }
    /// <summary>
    /// Sets isBlock if any item of l is exactly one cell ahead. The products fold in the direction:
    /// with moveV -1, a wall at y - 1 gives (-1)(-1) = 1.
    /// </summary>
    private void CheckBlockByWall(List<GameSetup> l)
    {
        for (int i = 0; i < l.Count; i++)
        {
            int x = l[i].transX - character.transX;
            int y = l[i].transY - character.transY;
            if ((x == 0 && y * moveV == 1) || (x * moveH == 1 && y == 0) == true)
            {
                isBlock = true;
                break;
            }
        }
    }
    /// <summary>
    /// True if an item of l is x cells ahead vertically or y cells ahead horizontally; CheckOut
    /// passes 1 for the adjacent cell and 2 for the one after it. The idle axis multiplies to 0, so
    /// it never matches.
    /// </summary>
    private bool CheckBlock(List<GameSetup> l, int x = 1, int y = 1)
    {
        for (int i = 0; i < l.Count; i++)
        {
            int dX = l[i].transX - character.transX;
            int dY = l[i].transY - character.transY;
            if ((dX == 0 && dY * moveV == x) || (dX * moveH == y && dY == 0) == true)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Floor test for a step: false with no floor tile adjacent in the step direction, or with a
    /// box adjacent and no floor tile behind it. Walls and stacked boxes are left to the other
    /// checks.
    /// </summary>
    private bool CheckOut()
    {
        if (CheckBlock(listCaro) == false)
        {
            return false;
        }
        if (CheckBlock(listBox, 1, 1) && CheckBlock(listCaro, 2, 2) == false)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// A box in the next cell brings countV to 1. The cell after it is then checked against boxes,
    /// walls and invisible walls, each list adding at most one. Example: a box at y+1 and a wall at
    /// y+2 give 2, so isBlock is set; a free cell there leaves 1 and the push goes ahead.
    /// </summary>
    private void CheckBlockByOtherV()
    {
        countV = 0;
        int f = character.transY + moveV;
        int s = character.transY + 2 * moveV;
        CheckBlockOther(listBox, character.transX, f);
        if (countV == 1)
        {
            CheckBlockOther(listBox, character.transX, s);
            CheckBlockOther(listWall, character.transX, s);
            CheckBlockOther(listInviWall, character.transX, s);
        }
        if (countV == 2)
        {
            isBlock = true;
        }
    }
    private void CheckBlockByOtherH()
    {
        countH = 0;
        int f = character.transX + moveH;
        int s = character.transX + 2 * moveH;
        CheckBlockOther(listBox, f, character.transY);
        if (countH == 1)
        {
            CheckBlockOther(listBox, s, character.transY);
            CheckBlockOther(listWall, s, character.transY);
            CheckBlockOther(listInviWall, s, character.transY);
        }
        if (countH == 2)
        {
            isBlock = true;
        }
    }
    /// <summary>
    /// The break keeps each list to one increment per call.
    /// </summary>
    private void CheckBlockOther(List<GameSetup> l, int m, int n)
    {
        for (int i = 0; i < l.Count; i++)
        {
            int x = l[i].transX - m;
            int y = l[i].transY - n;
            if (x == 0 && y == 0)
            {
                countH++;
                countV++;
                break;
            }
        }
    }
    /// <summary>
    /// Returns the stage to its loaded layout. Any carried box goes back to the container. Pausing
    /// the character's tweens keeps a pending completion from starting another step. Moves, undo
    /// history and stars are cleared, and GameManager repositions the character, boxes and walls
    /// from stageOpen.
    /// </summary>
    public void ResetInStage()
    {
        if (character.transform.childCount > 2)
        {
            character.transform.GetChild(2).SetParent(GameManager.Instance.boxT);
        }
        endGame = false;
        panelHint.SetActive(false);
        isMove = false;
        character.transform.DOPause();
        SetAnimation("idle", true);
        AudioControl.Instance.DisableAudioEffect();
        moveNumber = 0;
        listUndo.Clear();
        numberStar = 3;
        GameManager.Instance.ResetPositionInStage(character, GameData.Instance.stageOpen.character);
        GameManager.Instance.ResetPositionInStage(listBox, GameData.Instance.stageOpen.box);
        GameManager.Instance.ResetPositionInStage(listWall, GameData.Instance.stageOpen.wall);
        for (int i = 0; i < listBox.Count; i++)
        {
            if (CheckCollisionPoint(listBox[i]))
            {
                listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxInPoint;
            }
            else
            {
                listBox[i].GetComponent<Image>().sprite = GameManager.Instance.boxOutPoint;
            }
        }

        GameManager.Instance.moves.text = moveNumber + "";
        GameManager.Instance.star[1].transform.localScale = Vector3.one;
        GameManager.Instance.star[2].transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Starts an undo chain that keeps undoing until checkUndo is cleared or the history is empty.
    /// </summary>
    public void UndoInstage()
    {
        checkUndo = true;
        UndoStep();
    }

    /// <summary>
    /// Undoes the latest record if no tween is running. Each branch restores the logical
    /// coordinates at once. Its tween completion clears isMove, pops the record and calls UndoStep
    /// again, so undo advances one animated step at a time and the record stays in listUndo while
    /// its tween runs.
    /// </summary>
    private void UndoStep()
    {
        if (checkUndo && !isMove && listUndo.Count > 0)
        {
            AudioControl.Instance.DisableAudioEffect();
            isMove = true;
            Undo m = listUndo[listUndo.Count - 1];
            Vector3 v = new Vector3(listUndo[listUndo.Count - 1].posX * sizeCaro, listUndo[listUndo.Count - 1].posY * sizeCaro, 0);
            switch (m.style)
            {
                case UndoStyle.Normal:
                    {
                        SetAnimation("walk", true);
                        SetDiretion(m.direction[0], m.direction[1]);
                        // Each walking or pushing step counted a move, so undoing it takes the
                        // move back; teleport and wall-removal records leave the count alone.
                        SetUndoData();
                        character.transX = m.posX;
                        character.transY = m.posY;
                        character.transform.DOLocalMove(v, speedMove).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            isMove = false;
                            listUndo.RemoveAt(listUndo.Count - 1);
                            SetAnimation("idle", true);

                            UndoStep();
                        });
                        break;
                    }
                case UndoStyle.WithBoxInPoint:
                    {
                        AudioControl.Instance.SetAudioEffect(AudioControl.Instance.push, 1, false);
                        SetAnimation("push", true);
                        SetDiretion(m.direction[0], m.direction[1]);
                        SetUndoData();
                        // After a push the character stands where the box was and the box is one
                        // cell further on. So the box returns to the character's current cell and
                        // the character to its recorded cell, and parenting the box lets one tween
                        // pull both back.
                        listBox[m.indexBox].transX = character.transX;
                        listBox[m.indexBox].transY = character.transY;
                        character.transX = m.posX;
                        character.transY = m.posY;
                        // WithBoxInPoint means the box sat on a target before the push, so its
                        // on-target sprite comes back.
                        listBox[m.indexBox].GetComponent<Image>().sprite = (GameManager.Instance.boxInPoint);
                        listBox[m.indexBox].transform.SetParent(character.transform);
                        character.transform.DOLocalMove(v, speedMove).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.exhale, 1, false);
                            listBox[m.indexBox].transform.SetParent(GameManager.Instance.boxT);
                            isMove = false;
                            listUndo.RemoveAt(listUndo.Count - 1);
                            SetAnimation("recovery", false);
                            AddAnimation("idle", true, 1.3f);
                            UndoStep();
                        });
                        break;
                    }
                case UndoStyle.WithBoxOutPoint:
                    {
                        AudioControl.Instance.SetAudioEffect(AudioControl.Instance.push, 1, false);
                        SetUndoData();
                        SetAnimation("push", true);
                        SetDiretion(m.direction[0], m.direction[1]);
                        listBox[m.indexBox].transX = character.transX;
                        listBox[m.indexBox].transY = character.transY;
                        character.transX = m.posX;
                        character.transY = m.posY;
                        listBox[m.indexBox].GetComponent<Image>().sprite = (GameManager.Instance.boxOutPoint);
                        listBox[m.indexBox].transform.SetParent(character.transform);
                        character.transform.DOLocalMove(v, speedMove).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.exhale, 1, false);
                            listBox[m.indexBox].transform.SetParent(GameManager.Instance.boxT);
                            isMove = false;
                            listUndo.RemoveAt(listUndo.Count - 1);
                            SetAnimation("recovery", false);
                            AddAnimation("idle", true, 1.3f);
                            UndoStep();
                        });
                        break;
                    }
                // A removed wall is found by its -1000 coordinate; the first one in listWall gets
                // the latest record's cell. The completion of the 0.5 s tween on this object's own
                // x continues the chain.
                case UndoStyle.DestroyWall:
                    {
                        for (int i = 0; i < listWall.Count; i++)
                        {
                            if (listWall[i].transX == -1000)
                            {
                                listWall[i].transform.localPosition = v;
                                listWall[i].transX = m.posX;
                                listWall[i].transY = m.posY;
                                transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
                                {
                                    isMove = false;
                                    listUndo.RemoveAt(listUndo.Count - 1);
                                    UndoStep();
                                });
                                break;
                            }
                        }
                        break;
                    }
                case UndoStyle.Teleport:
                    {
                        character.transX = m.posX;
                        character.transY = m.posY;
                        // The character snaps back without animation; the 0.5 s own-x tween sets
                        // the pause before the next undo.
                        character.transform.localPosition = v;
                        transform.DOLocalMoveX(0, 0.5f).OnComplete(() =>
                        {
                            isMove = false;
                            listUndo.RemoveAt(listUndo.Count - 1);
                            UndoStep();
                        });
                        break;
                    }
            }
        }
    }
    public void UndoClick()
    {
        UndoInstage();
    }
    /// <summary>
    /// Takes back one move and returns a star when the count comes back to a threshold. With
    /// maxTarget 20, going from 21 to 20 restores the third star, and from 51 to 50 the second.
    /// </summary>
    private void SetUndoData()
    {
        moveNumber--;
        GameManager.Instance.moves.text = moveNumber + "";
        if (moveNumber == GameData.Instance.stageOpen.maxTarget)
        {
            numberStar = 3;
            SetUndoScaleStar(GameManager.Instance.star[2].transform);
        }
        else if (moveNumber == GameData.Instance.stageOpen.maxTarget + 30)
        {
            numberStar = 2;
            SetUndoScaleStar(GameManager.Instance.star[1].transform);
        }
    }

    /// <summary>
    /// Opens the confirm panel for typeSkill. Its child slides to a per-skill x while it scales
    /// from 0.2 to 1. Only after the scaling ends are the skill's targets enabled: the wall
    /// buttons, the teleport grid, or the Yes button.
    /// </summary>
    public void ShowPanelYesNo(int type)
    {
        float f = 0;
        switch (typeSkill)
        {
            case 0:
                {
                    f = -88;
                    break;
                }
            case 1:
                {
                    f = 28;
                    SetTele();
                    break;
                }
            case 2:
                {
                    f = 148;
                    break;
                }
        }
        GameManager.Instance.panelYesNo.gameObject.SetActive(true);
        Transform t = GameManager.Instance.panelYesNo.GetChild(0);
        t.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.15f).OnComplete(() =>
        {
            t.DOScale(Vector3.one, 0.35f).OnComplete(() =>
            {
                t.GetChild(0).gameObject.SetActive(true);
                switch (typeSkill)
                {
                    case 0:
                        {
                            for (int i = 0; i < listWall.Count; i++)
                            {
                                listWall[i].GetComponent<Button>().interactable = true;
                            }
                            break;
                        }
                    case 1:
                        {
                            SetTele();
                            break;
                        }
                    case 2:
                        {
                            GameManager.Instance.buttonYes.interactable = true;
                            break;
                        }
                }


            });
        });
        t.DOLocalMoveX(f, 0.5f).SetEase(Ease.OutBack);
    }
    /// <summary>
    /// Reverts what Skill and ShowPanelYesNo switched on: the hint arrow is stopped and reset, Yes
    /// is disabled, teleport markers are destroyed, and the wall and floor buttons are disabled.
    /// The loop can count to the first childCount because Unity's Destroy takes effect at the end
    /// of the frame.
    /// </summary>
    public void HidePanelYesNo()
    {
        character.transform.GetChild(1).gameObject.SetActive(false);
        character.transform.GetChild(1).DOKill();
        character.transform.GetChild(1).localPosition = new Vector3(17.8f, 25, 0);
        GameManager.Instance.ClosePopUP(GameManager.Instance.panelYesNo);
        GameManager.Instance.buttonYes.interactable = false;
        GameManager.Instance.skillImage.gameObject.SetActive(false);
        if (GameManager.Instance.xTeleTrans.childCount > 0)
        {
            for (int i = 0; i < GameManager.Instance.xTeleTrans.childCount; i++)
            {
                Destroy(GameManager.Instance.xTeleTrans.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < listWall.Count; i++)
        {
            listWall[i].GetComponent<Button>().interactable = false;
        }
        for (int i = 0; i < listCaro.Count; i++)
        {
            listCaro[i].GetComponent<Button>().interactable = false;
        }
    }
    /// <summary>
    /// Enables every floor tile except the character's orthogonal neighbours that hold no box or
    /// wall; those are disabled and marked with an xTele scaled by the stage scale. Example: with
    /// the character at (3,3) and a box at (4,3), tiles (2,3), (3,2) and (3,4) are disabled and
    /// marked, and (4,3) stays enabled.
    /// </summary>
    public void SetTele()
    {
        for (int i = 0; i < listCaro.Count; i++)
        {
            listCaro[i].GetComponent<Button>().interactable = true;
            int deltaX = Mathf.Abs(listCaro[i].transX - character.transX);
            int detalY = Mathf.Abs(listCaro[i].transY - character.transY);
            if ((deltaX == 0 && detalY == 1) || (deltaX == 1 && detalY == 0))
            {
                bool check = false;
                for (int j = 0; j < listBox.Count; j++)
                {
                    if (listBox[j].transX == listCaro[i].transX && listBox[j].transY == listCaro[i].transY)
                    {
                        check = true;
                        break;
                    }
                }
                for (int j = 0; j < listWall.Count; j++)
                {
                    if (listWall[j].transX == listCaro[i].transX && listWall[j].transY == listCaro[i].transY)
                    {
                        check = true;
                        break;
                    }
                }
                if (!check)
                {
                    listCaro[i].GetComponent<Button>().interactable = false;
                    GameObject g = Instantiate(GameManager.Instance.xTele, GameManager.Instance.xTeleTrans);
                    g.transform.localScale = new Vector3(GameData.Instance.stageOpen.scale, GameData.Instance.stageOpen.scale, 1);
                    g.transform.position = listCaro[i].transform.position;
                }
            }
        }
    }
    /// <summary>
    /// Bobs the hint arrow (child 1) up 5 and back every second, restarting from each completion
    /// until DOKill on it; callers then reset its position.
    /// </summary>
    private void AnimationHint()
    {
        Transform t = character.transform.GetChild(1);

        float f = t.localPosition.y + 5;
        t.DOLocalMoveY(f, 0.5f).OnComplete(() =>
        {
            float f1 = f - 5;
            t.DOLocalMoveY(f1, 0.5f).OnComplete(() =>
            {
                AnimationHint();
            });
        });
    }
    /// <summary>
    /// A skill opens only if its PlayerPrefs count is positive; otherwise the shop opens. The
    /// charge is spent later, in DestroyWall, TeleCharacter or Hint.
    /// </summary>
    public void Skill(int i)
    {
        switch (i)
        {
            case 0:
                {
                    if (PlayerPrefs.GetInt(GameData.Instance.numberBoom) > 0)
                    {
                        typeSkill = i;
                        ShowPanelYesNo(typeSkill);
                    }
                    else
                    {
                        GameManager.Instance.ShowShopAds();
                    }

                    break;
                }
            case 1:
                {
                    if (PlayerPrefs.GetInt(GameData.Instance.numberTele) > 0)
                    {
                        typeSkill = i;
                        ShowPanelYesNo(typeSkill);
                    }
                    else
                    {
                        GameManager.Instance.ShowShopAds();
                    }

                    break;

                }
            case 2:
                {
                    if (PlayerPrefs.GetInt(GameData.Instance.numberHint) > 0)
                    {
                        typeSkill = i;
                        character.transform.GetChild(1).gameObject.SetActive(true);
                        AnimationHint();
                        ShowPanelYesNo(typeSkill);
                    }
                    else
                    {
                        GameManager.Instance.ShowShopAds();
                    }
                    break;

                }
        }
    }
    /// <summary>
    /// Moves gameObjectSkill to the off-grid cell -1000, so grid checks no longer find it; the
    /// record keeps the wall's cell from posSkillX/Y. Spends one wall-removal charge.
    /// </summary>
    private void DestroyWall()
    {
        listUndo.Add(new Undo(posSkillX, posSkillY, UndoStyle.DestroyWall, -1));
        gameObjectSkill.transX = -1000;
        gameObjectSkill.transY = -1000;
        gameObjectSkill.transform.position = new Vector3(gameObjectSkill.transX * sizeCaro, gameObjectSkill.transY * sizeCaro, 0);
        PlayerPrefs.SetInt(GameData.Instance.numberBoom, PlayerPrefs.GetInt(GameData.Instance.numberBoom) - 1);
        GameManager.Instance.numberBoom.text = PlayerPrefs.GetInt(GameData.Instance.numberBoom) + "";
    }
    /// <summary>
    /// Records the old cell, then snaps the character to the skill cell with no tween or move
    /// count. Spends one teleport charge.
    /// </summary>
    private void TeleCharacter()
    {
        listUndo.Add(new Undo(character.transX, character.transY, UndoStyle.Teleport, -1));
        character.transX = posSkillX;
        character.transY = posSkillY;
        character.transform.localPosition = new Vector3(character.transX * sizeCaro, character.transY * sizeCaro, 0);
        PlayerPrefs.SetInt(GameData.Instance.numberTele, PlayerPrefs.GetInt(GameData.Instance.numberTele) - 1);
        GameManager.Instance.numberTele.text = PlayerPrefs.GetInt(GameData.Instance.numberTele) + "";
    }

    /// <summary>
    /// Resets the stage and shows panelHint. If a stored solution exists, it spends a hint charge
    /// and starts the replay after a 1 s tween of this object's own x. With an empty solution list
    /// it stops after the reset without spending a charge.
    /// </summary>
    public void Hint()
    {
        ResetInStage();
        AudioControl.Instance.SetAudioEffect(AudioControl.Instance.hint, 1, false);
        panelHint.SetActive(true);
        if (GameManager.Instance.listHint.Count < 1) return;
        PlayerPrefs.SetInt(GameData.Instance.numberHint, PlayerPrefs.GetInt(GameData.Instance.numberHint) - 1);
        GameManager.Instance.numberHint.text = PlayerPrefs.GetInt(GameData.Instance.numberHint) + "";
        transform.DOLocalMoveX(0, 1).OnComplete(()=>{
            ControlHint();
        });
    }
    /// <summary>
    /// Solved when the number of target-box pairs on the same cell equals the target count.
    /// Example: 3 targets with boxes on 2 of them give 2 ≠ 3. With no targets the count is 0 = 0,
    /// so it reports solved.
    /// </summary>
    private bool CheckEndGame(List<GameSetup> list)
    {
        bool b = false;
        int count = 0;
        for (int i = 0; i < listPoint.Count; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (listPoint[i].transX == list[j].transX && listPoint[i].transY == list[j].transY)
                {
                    count++;
                }
            }
        }
        if (count == listPoint.Count)
        {
            b = true;
        }
        return b;
    }
    /// <summary>
    /// Same test on the search's [x, y] box pairs.
    /// </summary>
    private bool CheckEndGame(List<List<int>> list)
    {
        bool b = false;
        int count = 0;
        for (int i = 0; i < listPoint.Count; i++)
        {
            for (int j = 0; j < list.Count; j++)
            {
                if (listPoint[i].transX == list[j][0] && listPoint[i].transY == list[j][1])
                {
                    count++;
                }
            }
        }
        if (count == listPoint.Count)
        {
            b = true;
        }
        return b;
    }
    /// <summary>
    /// Closing the panel first disables the wall and floor buttons and clears the markers before
    /// the skill applies.
    /// </summary>
    public void ButtonYesSkill()
    {

        HidePanelYesNo();
        switch (typeSkill)
        {
            case 0:
                {
                    AudioControl.Instance.SetAudioEffect(AudioControl.Instance.boom, 1, false);
                    DestroyWall();

                    break;
                }
            case 1:
                {
                    AudioControl.Instance.SetAudioEffect(AudioControl.Instance.tele, 1, false);
                    TeleCharacter();
                    break;
                }
            case 2:
                {
                    character.transform.GetChild(1).gameObject.SetActive(false);
                    character.transform.GetChild(1).DOKill();
                    character.transform.GetChild(1).localPosition = new Vector3(17.8f, 25, 0);
                    Hint();
                    break;
                }
        }

    }

    public void ButtonNoSKill()
    {
        HidePanelYesNo();
    }

    /// <summary>
    /// Index of the first item at (posX + x, posY + y), or -1. Example: (3, 2) with offset (1, 0)
    /// looks for (4, 2).
    /// </summary>
    private int CheckPos(int posX, int posY, int x, int y, List<GameSetup> l)
    {
        int a = -1;
        for (int i = 0; i < l.Count; i++)
        {
            int deltaX = l[i].transX - (posX + x);
            int deltaY = l[i].transY - (posY + y);
            if (deltaX == 0 && deltaY == 0)
            {
                a = i;
                break;
            }
        }
        return a;
    }
    private int CheckPos(int posX, int posY, int x, int y, List<List<int>> l)
    {
        int a = -1;
        for (int i = 0; i < l.Count; i++)
        {
            int deltaX = l[i][0] - (posX + x);
            int deltaY = l[i][1] - (posY + y);
            if (deltaX == 0 && deltaY == 0)
            {
                a = i;
                break;
            }
        }
        return a;
    }
    private bool Checkk(int posX, int posY)
    {
        bool b = false;
        // A target on the cell returns false before any wall lookup.
        int c1 = CheckPos(posX, posY, 0, 0, listPoint);
        if (c1 > -1)
        {
            return false;
        }
        int c2 = CheckPos(posX, posY, 1, 0, listWall);
        int c3 = CheckPos(posX, posY, -1, 0, listWall);
        int c4 = CheckPos(posX, posY, 0, 1, listWall);
        int c5 = CheckPos(posX, posY, 0, -1, listWall);
        if (c2 == c4 || c2 == c5 || c3 == c4 || c3 == c5)
        {
            b = true;
        }
        return b;
    }
    /// <summary>
    /// One step of the depth-first search. list is the path of states so far, (transX, transY) the
    /// character and listbox the boxes in listBox order. A wall ahead ends the branch. A free cell
    /// makes a plain step, and a box ahead is pushed only if the cell behind it has no box or wall.
    /// The new path is stored in listHint, then the search recurses through Logic.
    /// </summary>
    private bool Check(List<List<List<int>>> list, int transX, int transY, int x, int y, List<List<int>> listbox)
    {
        bool c = false;
        // Depth limit: a call entered with 41 states returns, so stored paths hold at most 41
        // states, the start plus 40 moves.
        if (list.Count > 40)
        {
            print(">40");
            return false;
        }
        if (CheckPos(transX, transY, x, y, listWall) >= 0)
        {
            print("co tuong");
            return false;
        }
        List<List<int>> l = new List<List<int>>();
        List<List<List<int>>> listCheck = new List<List<List<int>>>();
        if (CheckPos(transX, transY, x, y, listbox) < 0)
        {
            transX += x;
            transY += y;
            l.Add(new List<int>() { transX, transY });
            for (int i = 0; i < listbox.Count; i++)
            {
                l.Add(new List<int>() { listbox[i][0], listbox[i][1] });
            }
            if (list.Count > 0)
            {
                // Compares the new state pair by pair with each state on the path; a full match
                // means it was already visited, so the branch ends to avoid cycles.
                for (int i = 0; i < list.Count; i++)
                {
                    int so = 0;
                    for (int j = 0; j < list[i].Count; j++)
                    {
                        int so1 = 0;
                        for (int k = 0; k < list[i][j].Count; k++)
                        {
                            if (list[i][j][k] == l[j][k])
                            {
                                so1++;
                            }
                        }
                        if (so1 == 2)
                        {
                            so++;
                        }
                    }
                    if (so == l.Count)
                    {
                        print("stopppp");
                        return false;
                    }
                }
                // Each branch gets its own copy of the outer path list; inner states are shared,
                // and none is modified after it is built.
                for (int i = 0; i < list.Count; i++)
                {
                    listCheck.Add(list[i]);
                }
            }
            listCheck.Add(l);
            ListHint _listHint = new ListHint(listCheck, false);
            print(_listHint.listTrans.Count);
            listHint.Add(_listHint);
            stepCount++;
            c = Logic(listCheck, transX, transY, listbox);
        }
        else
        {
            // Box ahead: (x1, y1) is the cell behind it, which must hold neither box nor wall.
            int x1 = x * 2;
            int y1 = y * 2;
            if (CheckPos(transX, transY, x1, y1, listbox) < 0 && CheckPos(transX, transY, x1, y1, listWall) < 0)
            {
                int p = CheckPos(transX, transY, x, y, listbox);
                int boxX = listbox[p][0] + x;
                int boxY = listbox[p][1] + y;
                transX += x;
                transY += y;
                // The new box list keeps the same order with box p moved, so indices stay aligned
                // across states for the cycle check.
                List<List<int>> _listbox = new List<List<int>>();
                for (int i = 0; i < p; i++)
                {
                    int _x = listbox[i][0];
                    int _y = listbox[i][1];
                    _listbox.Add(new List<int>() { _x, _y });
                }
                _listbox.Add(new List<int>() { boxX, boxY });
                for (int i = p + 1; i < listbox.Count; i++)
                {
                    int _x = listbox[i][0];
                    int _y = listbox[i][1];
                    _listbox.Add(new List<int>() { _x, _y });
                }
                l.Add(new List<int>() { transX, transY });
                for (int i = 0; i < _listbox.Count; i++)
                {
                    l.Add(new List<int>() { _listbox[i][0], _listbox[i][1] });
                }
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        int so = 0;
                        for (int j = 0; j < list[i].Count; j++)
                        {
                            int so1 = 0;
                            for (int k = 0; k < list[i][j].Count; k++)
                            {
                                if (list[i][j][k] == l[j][k])
                                {
                                    so1++;
                                }
                            }
                            if (so1 == 2)
                            {
                                so++;
                            }
                        }
                        if (so == l.Count)
                        {
                            print("stop");
                            return false;
                        }
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        listCheck.Add(list[i]);
                    }
                }
                listCheck.Add(l);
                // A solved state is stored with endGame true and the branch returns false, so the
                // search goes on to other branches.
                if (CheckEndGame(_listbox) == true)
                {
                    ListHint _listHint1 = new ListHint(listCheck, true);
                    print(_listHint1.listTrans.Count);
                    listHint.Add(_listHint1);
                    stepCount++;
                    return false;
                }
                ListHint _listHint = new ListHint(listCheck, false);
                listHint.Add(_listHint);
                print(_listHint.listTrans.Count);
                stepCount++;
                c = Logic(listCheck, transX, transY, _listbox);
            }
            else
            {
                return false;
            }
        }
        return c;
    }

    /// <summary>
    /// Tries all four steps from the current state. Each Check ends with false, the solved case
    /// included, or with Logic's own result, so this is false in every case. The search therefore
    /// walks every branch within the depth limit and leaves each path in listHint.
    /// </summary>
    private bool Logic(List<List<List<int>>> list, int transX, int transY, List<List<int>> listbox)
    {
        bool b = false;
        if (Check(list, transX, transY, 1, 0, listbox) || Check(list, transX, transY, -1, 0, listbox) || Check(list, transX, transY, 0, 1, listbox) || Check(list, transX, transY, 0, -1, listbox))
        {
            b = true;
        }
        return b;
    }


    /// <summary>
    /// Runs the search from the current character and box cells. It then takes the shortest solved
    /// path in listHint and returns the character's cell for each state after the start. With no
    /// solved path, i0 stays 1000 and the result is empty.
    /// </summary>
    private List<List<int>> LogicHint()
    {
        List<List<int>> l = new List<List<int>>();
        List<List<List<int>>> lll = new List<List<List<int>>>();
        List<List<int>> _l = new List<List<int>>();
        _l.Add(new List<int>() { character.transX, character.transY });
        // The same [x, y] list objects serve as both the box list and the start state.
        for (int i = 0; i < listBox.Count; i++)
        {
            int a = listBox[i].transX;
            int b = listBox[i].transY;
            List<int> listBox1 = new List<int>() { a, b };
            l.Add(listBox1);
            _l.Add(listBox1);
        }
        lll.Add(_l);
        List<List<int>> listTrans = new List<List<int>>();
        if (!Logic(lll, character.transX, character.transY, l))
        {
            int i0 = 1000;
            for (int i1 = 1; i1 < listHint.Count; i1++)
            {
                if (listHint[i1].endGame)
                {
                    if (i0 > listHint[i1].listTrans.Count)
                    {
                        i0 = listHint[i1].listTrans.Count;
                    }
                }
            }
            for (int i = 0; i < listHint.Count; i++)
            {
                if (listHint[i].endGame && listHint[i].listTrans.Count == i0)
                {
                    for (int j = 1; j < listHint[i].listTrans.Count; j++)
                    {
                        listTrans.Add(listHint[i].listTrans[j][0]);
                    }
                    break;
                }
            }
        }
        return listTrans;
    }

    /// <summary>
    /// Replays GameManager's stored solution from its first entry; Hint returns before this when
    /// that list is empty.
    /// </summary>
    private void ControlHint()
    {
        Control(GameManager.Instance.listHint, 0);
    }
    /// <summary>
    /// Applies entry i as a step [moveH, moveV] like a player move: it pushes boxes through
    /// CheckCollisionBox and counts the move, but does no blocking checks, writes no undo records
    /// and changes no stars. Its 0.5 s tween completion starts the next entry, and after the last
    /// one the end-game panel opens.
    /// </summary>
    private void Control(List<List<int>> list, int i)
    {
        moveH = list[i][0];
        moveV = list[i][1];
        if (moveH != 0)
        {
            if (moveH == 1)
            {
                direction = new float[2] { 0.7f, 0.7f };
            }
            else
            {
                direction = new float[2] { -0.7f, 0.7f };
            }
        }
        else if (moveV == 1)
        {
            direction = new float[2] { 1, 0 };
        }
        else
        {
            direction = new float[2] { 0, 1 };
        }
        moveNumber++;
        GameManager.Instance.moves.text = moveNumber + "";
        AudioControl.Instance.DisableAudioEffect();
        character.transX += moveH;
        character.transY += moveV;
        CheckCollisionBox();
        SetDiretion(direction[0], direction[1]);
        if (u == UndoStyle.Normal)
        {
            SetAnimation("walk", true);
        }
        else
        {
            SetAnimation("push", true);
            AudioControl.Instance.SetAudioEffect(AudioControl.Instance.push, 1, false);
        }
        Vector3 v = new Vector3(character.transform.localPosition.x + moveH * sizeCaro, character.transform.localPosition.y + moveV * sizeCaro, 0);
        character.transform.DOLocalMove(v, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // i is captured by the closure, so this increment moves on to the next entry.
            i++;
            if (character.transform.childCount > 2)
            {
                character.transform.GetChild(2).SetParent(GameManager.Instance.boxT);
            }
            if (i == list.Count)
            {
                SetAnimation("recovery", false);
                AudioControl.Instance.SetAudioEffect(AudioControl.Instance.exhale, 1, false);
                SetUpPanelEndGame();
                GameManager.Instance.PopUpPanel(GameManager.Instance.panelEndGame);
            }
            else
            {
                Control(list, i);
            }
        });
    }
}
