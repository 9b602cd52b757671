/*
 * Reads level files from Resources (mapdata/mapdata1, mapdata2, …) with JsonUtility and turns a
 * level into a GameData.Stage. The map rows use the standard Sokoban characters and become walls,
 * floor cells (caro), boxes, targets and the player start. The solution letters become unit-step
 * hints. Tile size and scale are chosen from the number of floor cells, and short rows are padded
 * with walls. LoadJson(int) followed by LoadDataOpen builds one level; LoadJson() followed by
 * LoadData converts every loaded map, assigning each result to GameData.Instance.stageOpen in
 * turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DataJson : MonoBehaviour
{
    /// <summary>
    /// Serializable so JsonUtility can fill it; the JSON holds "map", an array of row strings, and
    /// "solution", a move string.
    /// </summary>
    [Serializable]
    public class MapData
    {
        public string[] map;
        public string solution = string.Empty;
    }

    public static DataJson Instance;

    int filename;
    string path;
    string jsonString;
    /// <summary>
    /// Set by LoadJson(int) and read by LoadDataOpen, so that pair must be called in that order.
    /// </summary>
    MapData mapOpen;
    List<MapData> mapData = new List<MapData>();

    void Awake()
    {
        Instance = this;
    }

    public void LoadJson()
    {
        // Loads files 1 through 999 in order, so mapData[k] holds file k+1; a missing file yields
        // a null asset and ToString throws.
        for (int i = 1; i < 1000; i++)
        {
            filename = i;
            TextAsset _json = Resources.Load("mapdata/mapdata" + filename) as TextAsset;
            jsonString = _json.ToString();
            MapData mapObj = JsonUtility.FromJson<MapData>(jsonString);
            mapData.Add(mapObj);
        }
    }
    public void LoadJson(int i)
    {
        // The zero-based level index maps to a one-based file name: i = 0 loads mapdata1.
        filename = i + 1;
        TextAsset _json = Resources.Load("mapdata/mapdata" + filename) as TextAsset;
        jsonString = _json.ToString();
        MapData mapObj = JsonUtility.FromJson<MapData>(jsonString);
        mapOpen = mapObj;
    }
    public void LoadData()
    {
        for (int j = 0; j < mapData.Count; j++)
        {
            GameData.Stage stage = new GameData.Stage();
            stage.posHint = new List<GameData.PosObject>();
            stage.inviWall = new List<GameData.PosObject>();

            stage.wall = new List<GameData.PosObject>();
            stage.box = new List<GameData.PosObject>();
            stage.point = new List<GameData.PosObject>();
            stage.caro = new List<GameData.PosObject>();

            // Lower-casing makes upper-case letters, which mark pushes in Sokoban notation, match
            // the same cases as plain moves.
            mapData[j].solution = mapData[j].solution.ToLower();

            // Counts every solution character, including any that are not direction letters and so
            // add no hint.
            stage.maxTarget = mapData[j].solution.Length;

            #region HINT
            for (int i = 0; i < mapData[j].solution.Length; i++)
            {
                switch (mapData[j].solution[i])
                {
                    // Row index grows downward in the text, so up is y − 1 and down is y + 1.
                    case 'u':
                        stage.posHint.Add(new GameData.PosObject(0, -1));
                        break;
                    case 'd':
                        GameData.PosObject dow = new GameData.PosObject(0, 1);
                        stage.posHint.Add(dow);
                        break;
                    case 'r':
                        stage.posHint.Add(new GameData.PosObject(1, 0));
                        break;
                    case 'l':
                        stage.posHint.Add(new GameData.PosObject(-1, 0));
                        break;
                    default:
                        break;

                }
            }
            #endregion

            int maxXmap = 0;

            #region CARO
            for (int i = 0; i < mapData[j].map.Length; i++)
            {
                if (maxXmap < mapData[j].map[i].Length)
                {
                    maxXmap = mapData[j].map[i].Length;
                }
                // Turns true at the first '#' in the row, so spaces before it lie outside the
                // level and become walls, and later spaces become floor. For the row "  # .#",
                // columns 0–2 are walls, 3 is floor and 4 is a target.
                bool status = false;
                for (int j1 = 0; j1 < mapData[j].map[i].Length; j1++)
                {
                    switch (mapData[j].map[i][j1])
                    {
                        case ' ':
                            if (status)
                            {
                                // Positions are (column, row), that is (x, y).
                                stage.caro.Add(new GameData.PosObject(j1, i));
                            }
                            else
                                stage.wall.Add(new GameData.PosObject(j1, i));
                            break;
                        // '@' is the player on floor, '+' the player on a target and '*' a box on
                        // a target; each also counts as a floor cell.
                        case '@':

                            stage.character = new GameData.PosObject(j1, i);
                            stage.caro.Add(new GameData.PosObject(j1, i));
                            break;
                        case '#':
                            status = true;
                            stage.wall.Add(new GameData.PosObject(j1, i));
                            break;
                        case '$':

                            stage.box.Add(new GameData.PosObject(j1, i));
                            stage.caro.Add(new GameData.PosObject(j1, i));
                            break;
                        case '.':

                            stage.point.Add(new GameData.PosObject(j1, i));
                            stage.caro.Add(new GameData.PosObject(j1, i));
                            break;
                        case '+':
                            stage.character = new GameData.PosObject(j1, i);
                            stage.point.Add(new GameData.PosObject(j1, i));
                            stage.caro.Add(new GameData.PosObject(j1, i));
                            break;
                        case '*':
                            stage.point.Add(new GameData.PosObject(j1, i));
                            stage.box.Add(new GameData.PosObject(j1, i));
                            stage.caro.Add(new GameData.PosObject(j1, i));
                            break;
                        // Any other character adds nothing, so that cell is in no list.
                        default:
                            break;

                    }
                }

            }
            #endregion
            // More than 30 floor cells gives size 60 and scale .75; 12 to 30 gives 70 and .875; 11
            // or fewer keeps the Stage defaults. For example, 25 cells gives 70 and .875.
            if (stage.caro.Count > 30)
            {
                stage.sizeCaro = 60;
                stage.scale = .75f;
            }
            else if (stage.caro.Count > 11)
            {
                stage.sizeCaro = 70;
                stage.scale = .875f;
            }
            #region CREATE WALL
            // Fills each row up to the widest row with walls, making the grid rectangular: with
            // row lengths 5 and 7, the shorter row gets walls at x = 5 and 6.
            for (int i = 0; i < mapData[j].map.Length; i++)
            {
                for (int j1 = mapData[j].map[i].Length; j1 < maxXmap; j1++)
                {
                    stage.wall.Add(new GameData.PosObject(j1, i));
                }

            }
            #endregion
            // Assigned inside the loop, so after it ends stageOpen holds the stage built from the
            // last map.
            GameData.Instance.stageOpen = stage;

        }
    }
    
    /// <summary>
    /// Builds a stage from mapOpen alone, with the same rules as LoadData, and needs LoadJson(int)
    /// to have run first.
    /// </summary>
    public void LoadDataOpen()
    {
        GameData.Stage stage = new GameData.Stage();
        stage.posHint = new List<GameData.PosObject>();
        stage.inviWall = new List<GameData.PosObject>();

        stage.wall = new List<GameData.PosObject>();
        stage.box = new List<GameData.PosObject>();
        stage.point = new List<GameData.PosObject>();
        stage.caro = new List<GameData.PosObject>();

        mapOpen.solution = mapOpen.solution.ToLower();

        stage.maxTarget = mapOpen.solution.Length;

        #region HINT
        for (int i = 0; i < mapOpen.solution.Length; i++)
        {
            switch (mapOpen.solution[i])
            {
                case 'u':
                    stage.posHint.Add(new GameData.PosObject(0, -1));
                    break;
                case 'd':
                    GameData.PosObject dow = new GameData.PosObject(0, 1);
                    stage.posHint.Add(dow);
                    break;
                case 'r':
                    stage.posHint.Add(new GameData.PosObject(1, 0));
                    break;
                case 'l':
                    stage.posHint.Add(new GameData.PosObject(-1, 0));
                    break;
                default:
                    break;

            }
        }
        #endregion
        int maxXmap = 0;

        #region CARO
        // maxXmap is taken over all rows before the wall padding below uses it.
        for (int i = 0; i < mapOpen.map.Length; i++)
        {
            if (maxXmap < mapOpen.map[i].Length)
            {
                maxXmap = mapOpen.map[i].Length;
            }
            bool status = false;
            for (int j = 0; j < mapOpen.map[i].Length; j++)
            {
                switch (mapOpen.map[i][j])
                {
                    case ' ':
                        if (status)
                        {
                            stage.caro.Add(new GameData.PosObject(j, i));
                        }
                        else
                            stage.wall.Add(new GameData.PosObject(j, i));
                        break;
                    case '@':

                        stage.character = new GameData.PosObject(j, i);
                        stage.caro.Add(new GameData.PosObject(j, i));
                        break;
                    case '#':
                        status = true;
                        stage.wall.Add(new GameData.PosObject(j, i));
                        break;
                    case '$':

                        stage.box.Add(new GameData.PosObject(j, i));
                        stage.caro.Add(new GameData.PosObject(j, i));
                        break;
                    case '.':

                        stage.point.Add(new GameData.PosObject(j, i));
                        stage.caro.Add(new GameData.PosObject(j, i));
                        break;
                    case '+':
                        stage.character = new GameData.PosObject(j, i);
                        stage.point.Add(new GameData.PosObject(j, i));
                        stage.caro.Add(new GameData.PosObject(j, i));
                        break;
                    case '*':
                        stage.point.Add(new GameData.PosObject(j, i));
                        stage.box.Add(new GameData.PosObject(j, i));
                        stage.caro.Add(new GameData.PosObject(j, i));
                        break;
                    default:
                        break;

                }
            }

        }
        #endregion
        if (stage.caro.Count > 30)
        {
            stage.sizeCaro = 60;
            stage.scale = .75f;
        }
        else if (stage.caro.Count > 11)
        {
            stage.sizeCaro = 70;
            stage.scale = .875f;
        }
        #region CREATE WALL
        for (int i = 0; i < mapOpen.map.Length; i++)
        {
            for (int j = mapOpen.map[i].Length; j < maxXmap; j++)
            {
                stage.wall.Add(new GameData.PosObject(j, i));
            }

        }
        #endregion
        // This single stage replaces whatever stageOpen held before.
        GameData.Instance.stageOpen = stage;
    }
}
