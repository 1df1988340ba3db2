/*
 * Builds and edits a hexagon-grid puzzle board in which coloured routes are drawn between pairs of
 * dots. It also lets the player or editor drag routes, toggle cell kinds, place and remove dots,
 * and export the board back into level data. LoadLevel or MakeEmptyBoard must run first: they fill
 * the jagged hexagons array, the per-kind cell lists and flowPaths, and every input handler, query
 * and export reads these. Update turns mouse state into press, drag and release calls. Each
 * handler raycasts for the hexagon under the pointer and changes currentPath and the other
 * FlowPath objects through Add, Remove, RevertPath and FixPath. Hints, one-step undo and an
 * exhaustive solver work on the same flowPaths list, and the solver tries every ordering of the
 * paths and routes each one with the PathFind search.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PathFind;
using PriveLio.Diagnostics;

public class EditCtrl : BMRecycler
{
    public static event System.Action<int> OnClearTutorialLevel;
    public GameObject boardRoot;
    public bool isEditMode = true;
    /// <summary>
    /// Hint paths recorded for IsAlreadyUsedHintPath, which matches them by Num; ResetBoard empties
    /// this list.
    /// </summary>
    List<FlowPath> capturedHintPaths = new List<FlowPath>();
    public Camera cam;

    public tk2dSprite fillBg;

    /// <summary>
    /// Number of columns (first index of hexagons). Its parity selects the column layout; see
    /// isEvenBoard.
    /// </summary>
    public int Width
    { get; set; }

    /// <summary>
    /// Number of rows (second index of hexagons). On odd-width boards the odd columns use one row
    /// fewer.
    /// </summary>
    public int Height
    { get; set; }

    /// <summary>
    /// Counts the times the touched path changes, not single cell steps; see CalculateMoveCount.
    /// </summary>
    public int MoveCount
    { get; set; }

    /// <summary>
    /// Set by DrawHexagon to the number of cells that are neither deactivated nor blocked;
    /// activating or deactivating cells later does not change it.
    /// </summary>
    public int TotalHexagonCount
    { get; set; }

    public int StarCount
    { get; set; }

    /// <summary>
    /// While true, Update ignores every mouse event; Init clears it.
    /// </summary>
    public bool isLock;

    /// <summary>
    /// Polls the mouse once per frame. Left press, hold and release map to OnMouseDown, OnMouseDrag
    /// and OnMouseUp. A right button held down calls OnMouseRightDown on every frame it stays down,
    /// not just once.
    /// </summary>
    void Update()
    {
        if (isLock)
        {
            return;
        }

        if (isLevelClear)
        {
            return;
        }

        // buttonDown makes drag and release calls happen only after a press this controller has
        // seen, so a press that began while input was locked never produces a stray OnMouseUp.
        if (!buttonDown && Input.GetMouseButtonDown(0))
        {
            buttonDown = true;
            OnMouseDown();
        }
        else if (buttonDown && Input.GetMouseButton(0))
        {
            OnMouseDrag();
        }
        else if (buttonDown && Input.GetMouseButtonUp(0))
        {
            buttonDown = false;
            OnMouseUp();
        }
        else if (Input.GetMouseButton(1))
        {
            // This branch is reached only while no left-button sequence is active, because the
            // else-if chain checks the left button first.
            OnMouseRightDown();
        }
    }

    /// <summary>
    /// Prepares the controller before a board is built: it finds a camera, returns pooled objects,
    /// unlocks input and sets mode. cam falls back to Scene.SceneCamera only when no camera was
    /// assigned in the inspector.
    /// </summary>
    public void Init()
    {
        if (cam == null)
        {
            cam = Scene.SceneCamera;
        }

        // Releases the pooled objects under these keys, including the two that DrawHexagon takes
        // from BMPool, so that the next board starts from fresh pool items.
        CommonFunc.AbandonUsingGameObject("Hexagon");
        CommonFunc.AbandonUsingGameObject("Default");
        CommonFunc.AbandonUsingGameObject("Transfer");

        isLevelClear = false;
        isLock = false;

        // mode is assigned EDITOR here, so the check below sees EDITOR and leaves isEditMode at
        // its current value.
        mode = MODE.EDITOR;

        if (mode == MODE.NORMAL || mode == MODE.TUTORIAL || mode == MODE.DAILYPUZZLE)
        {
            isEditMode = false;
        }
    }

    /// <summary>
    /// Level data the board was built from. IsConnectedAllPath, UseHint and GetMaxFlowPathIndex
    /// read its paths and dots as the solution.
    /// </summary>
    Data.Level currentLevel;
    /// <summary>
    /// Rebuilds the whole board from level data. The cell lists and the outer arrays are reset
    /// first. The cells are then drawn, and after them the crosses, rivers and clouds, because
    /// those index hexagons. Next come the dot pairs, and the neighbour links come last so that
    /// they see every final cell state.
    /// </summary>
    public void LoadLevel(Data.Level level)
    {
        currentLevel = level;

        deActiveHexagons = new List<Hexagon>();
        blockHexagons = new List<Hexagon>();
        crossHexagons = new List<Hexagon>();
        riverHexagons = new List<Hexagon>();
        cloudHexagons = new List<Hexagon>();

        Width = currentLevel.width;
        Height = currentLevel.height;

        // Width parity fixes the geometry. With Width 7 isEvenBoard is false, so the odd columns
        // 1, 3 and 5 get no top cell.
        if (Width % 2 == 0)
        {
            isEvenBoard = true;
        }
        else
        {
            isEvenBoard = false;
        }

        MoveCount = 0;
        TotalHexagonCount = 0;

        hexagons = null;
        // Only the outer arrays are allocated here; DrawHexagon creates each column's inner array.
        hexagons = new Hexagon[Width][];

        defaults = null;
        defaults = new GameObject[Width][];

        currentPath = new FlowPath();

        // River and cloud cells set hexa.type after DrawHexagon may have set BLOCK, so for a cell
        // listed in several groups the type from the later call wins.
        DrawHexagon();
        DrawCross();
        DrawRiver();
        DrawCloud();

        // The level's flow paths are created before the neighbour links are built, because those
        // links depend on blocked and hidden cells, which are already final at this point.
        InitFlowPaths(currentLevel.paths, currentLevel.dots);
        UpdateHexagonNeighbours();
    }

    /// <summary>
    /// Stores six neighbour references on every usable cell. It skips the missing top slot of odd
    /// columns on odd-width boards and any cell for which IsInvalidHexagon is true.
    /// DeActivateHexagon, ActivateHexagon and ActivateHexagonByUndo call it again after they change
    /// visibility.
    /// </summary>
    void UpdateHexagonNeighbours()
    {
        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                // In TUTORIAL mode this skip is not taken, but a missing slot is still null in
                // hexagons, so IsInvalidHexagon skips it on the next check.
                if (isEvenBoard == false && mode != MODE.TUTORIAL)
                {
                    if (i % 2 != 0 && j == Height - 1)
                    {
                        continue;
                    }
                }

                if (IsInvalidHexagon(i, j))
                {
                    continue;
                }

                // Each direction is resolved independently; GetNeighbours returns null where the
                // board edge, a missing slot, a hidden cell or a block stands in the way.
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.U, GetNeighbours(i, j, ConstData.Dir.U));
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.RU, GetNeighbours(i, j, ConstData.Dir.RU));
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.RD, GetNeighbours(i, j, ConstData.Dir.RD));
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.D, GetNeighbours(i, j, ConstData.Dir.D));
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.LD, GetNeighbours(i, j, ConstData.Dir.LD));
                hexagons[i][j].UpdateNeighbours(ConstData.Dir.LU, GetNeighbours(i, j, ConstData.Dir.LU));
            }
        }
    }

    /// <summary>
    /// Maps a grid position and a direction to the adjacent Hexagon, or null when none is
    /// reachable. Odd and even columns sit half a cell apart, so the row offset of a diagonal move
    /// depends on x % 2. For example, on an even-width board RU from (2,3) is (3,3), and RU from
    /// (3,3) is (4,4). The break statements after the returning blocks are never reached.
    /// </summary>
    Hexagon GetNeighbours(int x, int y, ConstData.Dir d)
    {
        switch (d)
        {
            // Moving up needs y to be below the column's top index from GetColumnHeight. For
            // example, on a 5x6 odd board, U from (1,4) returns null because column 1 ends at y 4.
            case ConstData.Dir.U:
                {
                    if (y < GetColumnHeight(x))
                    {
                        if (IsInvalidHexagon(x, y + 1))
                        {
                            return null;
                        }
                        return hexagons[x][y + 1];
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
            // Up-right keeps the same row from an even column and goes one row higher from an odd
            // column, so only the odd-column move needs the top-row limit.
            case ConstData.Dir.RU:
                {
                    if (x < Width - 1)
                    {
                        if (isEvenBoard)
                        {
                            if (x % 2 == 0)
                            {
                                if (IsInvalidHexagon(x + 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x + 1][y];
                            }
                            else
                            {
                                if (y < GetColumnHeight(x))
                                {
                                    if (IsInvalidHexagon(x + 1, y + 1))
                                    {
                                        return null;
                                    }
                                    return hexagons[x + 1][y + 1];
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            // On odd-width boards, the non-tutorial branches check
                            // IsInvalidHexagon. The TUTORIAL branches instead return the array
                            // entry directly after a height check, so they do not test for hidden
                            // or blocked cells.
                            if (x % 2 == 0)
                            {
                                if (mode != MODE.TUTORIAL)
                                {
                                    if (y < GetColumnHeight(x))
                                    {
                                        if (IsInvalidHexagon(x + 1, y))
                                        {
                                            return null;
                                        }
                                        return hexagons[x + 1][y];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    // In TUTORIAL mode GetColumnHeight returns Height - 1 for
                                    // every column, so this comparison with <= also lets y equal
                                    // Height - 1.
                                    if (y <= GetColumnHeight(x))
                                    {
                                        return hexagons[x + 1][y];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                if (mode != MODE.TUTORIAL)
                                {
                                    if (IsInvalidHexagon(x + 1, y + 1))
                                    {
                                        return null;
                                    }
                                    return hexagons[x + 1][y + 1];
                                }
                                else
                                {
                                    if (y < GetColumnHeight(x))
                                    {
                                        return hexagons[x + 1][y + 1];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
            // Down-right is the mirror of up-right: an even column steps one row lower and an odd
            // column keeps the row. For example, RD from (2,3) is (3,2), and RD from (3,3) is
            // (3+1,3).
            case ConstData.Dir.RD:
                {
                    if (x < Width - 1)
                    {
                        if (y > 0)
                        {
                            if (x % 2 == 0)
                            {
                                if (IsInvalidHexagon(x + 1, y - 1))
                                {
                                    return null;
                                }
                                return hexagons[x + 1][y - 1];
                            }
                            else
                            {
                                if (IsInvalidHexagon(x + 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x + 1][y];
                            }
                        }
                        else
                        {
                            // On the bottom row an even column has no lower diagonal, because that
                            // would need y - 1 = -1. An odd column still reaches (x+1, 0).
                            if (x % 2 == 0)
                            {
                                return null;
                            }
                            else
                            {
                                if (IsInvalidHexagon(x + 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x + 1][y];
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
            case ConstData.Dir.D:
                {
                    if (y > 0)
                    {
                        if (IsInvalidHexagon(x, y - 1))
                        {
                            return null;
                        }
                        return hexagons[x][y - 1];
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
            // Down-left uses the same row offsets as down-right, but goes to column x - 1. Column
            // 0 has no left neighbours.
            case ConstData.Dir.LD:
                {
                    if (x > 0)
                    {
                        if (y > 0)
                        {
                            if (x % 2 == 0)
                            {
                                if (IsInvalidHexagon(x - 1, y - 1))
                                {
                                    return null;
                                }
                                return hexagons[x - 1][y - 1];
                            }
                            else
                            {
                                if (IsInvalidHexagon(x - 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x - 1][y];
                            }
                        }
                        else
                        {
                            if (x % 2 == 0)
                            {
                                return null;
                            }
                            else
                            {
                                if (IsInvalidHexagon(x - 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x - 1][y];
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
                break;
            // Up-left mirrors up-right toward column x - 1, with the same even-board and odd-board
            // and TUTORIAL splits, so a change to one of the two cases usually needs the same
            // change in the other.
            case ConstData.Dir.LU:
                {
                    if (x > 0)
                    {
                        if (isEvenBoard)
                        {
                            if (x % 2 == 0)
                            {
                                if (IsInvalidHexagon(x - 1, y))
                                {
                                    return null;
                                }
                                return hexagons[x - 1][y];
                            }
                            else
                            {
                                if (y < GetColumnHeight(x))
                                {
                                    if (IsInvalidHexagon(x - 1, y + 1))
                                    {
                                        return null;
                                    }
                                    return hexagons[x - 1][y + 1];
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            if (x % 2 == 0)
                            {
                                if (mode != MODE.TUTORIAL)
                                {
                                    if (y < GetColumnHeight(x))
                                    {
                                        if (IsInvalidHexagon(x - 1, y))
                                        {
                                            return null;
                                        }
                                        return hexagons[x - 1][y];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    if (y <= GetColumnHeight(x))
                                    {
                                        return hexagons[x - 1][y];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                            else
                            {
                                if (mode != MODE.TUTORIAL)
                                {
                                    if (IsInvalidHexagon(x - 1, y + 1))
                                    {
                                        return null;
                                    }
                                    return hexagons[x - 1][y + 1];
                                }
                                else
                                {
                                    if (y < GetColumnHeight(x))
                                    {
                                        return hexagons[x - 1][y + 1];
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        return null;
                    }
                }
            default:
                {
                    return null;
                }
                break;
        }
    }
    /// <summary>
    /// Returns the highest row index from which a cell still has a cell above it in the same
    /// column. For example, with Height 6 this is 5 on even boards and in even columns, and 4 in
    /// odd columns of odd-width boards outside TUTORIAL.
    /// </summary>
    int GetColumnHeight(int index)
    {
        if (isEvenBoard)
        {
            return Height - 1;
        }
        else
        {
            if (index % 2 == 0)
            {
                return Height - 1;
            }
            else
            {
                if (mode == MODE.TUTORIAL)
                {
                    return Height - 1;
                }
                else
                {
                    return Height - 2;
                }
            }
        }
    }
    /// <summary>
    /// Creates one pooled Hexagon and one background object for each slot, classifies the slot from
    /// the level's deactivated and block lists, and stores the cell in hexagons. Slots that are
    /// skipped stay null, which IsInvalidHexagon and the other loops rely on.
    /// </summary>
    void DrawHexagon()
    {
        for (int i = 0; i < Width; i++)
        {
            hexagons[i] = new Hexagon[Height];
            defaults[i] = new GameObject[Height];

            for (int j = 0; j < Height; j++)
            {
                // This skip ignores mode, so on odd-width boards the top slot of every odd column
                // is null even in TUTORIAL mode.
                if (isEvenBoard == false)
                {
                    if (i % 2 != 0 && j == Height - 1)
                    {
                        continue;
                    }
                }

                GameObject go = BMPool.GetItem("Hexagon", null);
                go.transform.parent = boardRoot.transform;

                Hexagon hexa = go.GetComponent<Hexagon>();
                hexa.Reset();
                hexa.Init(i, j);

                {
                    // The background object copies the hexagon's transform after Init(i, j) and is
                    // placed one unit further along z, so it is drawn behind the cell.
                    GameObject @default = BMPool.GetItem("Default", null);
                    @default.transform.parent = boardRoot.transform;
                    @default.transform.localPosition = hexa.transform.localPosition + Vector3.forward;
                    @default.transform.localScale = hexa.transform.localScale;
                    @default.transform.localRotation = hexa.transform.localRotation;

                    defaults[i][j] = @default;
                }

                // A deactivated cell keeps its collider in EDITOR and TUTORIAL mode, so the
                // editor's raycasts can still hit it and ActivateHexagon can restore it.
                if (IsDeActiveHexagon(i, j))
                {
                    hexa.GetComponent<Renderer>().enabled = false;

                    if (mode == MODE.NORMAL || mode == MODE.DAILYPUZZLE)
                    {
                        hexa.circleCollider.enabled = false;
                    }

                    if (!deActiveHexagons.Contains(hexa))
                        deActiveHexagons.Add(hexa);
                }
                else if (IsBlockHexagon(i, j))
                {
                    // Blocked cells are listed in blockHexagons so that GetBlockCellsFromList can
                    // export them and ToggleBlock can remove them.
                    if (mode == MODE.NORMAL || mode == MODE.DAILYPUZZLE)
                    {
                        hexa.circleCollider.enabled = false;
                    }
                    hexa.block.SetActive(true);
                    blockHexagons.Add(hexa);
                    hexa.type = Hexagon.TYPE.BLOCK;
                }
                else
                {
                    // Only cells that are neither hidden nor blocked are counted. Cross, river and
                    // cloud cells are still counted, because those kinds are applied after this
                    // loop.
                    TotalHexagonCount++;
                }

                hexagons[i][j] = hexa;
            }
        }
    }

    /// <summary>
    /// Applies cross cells from the level: each entry's t value goes to SetCross, and the cell is
    /// listed so that GetCrossCellsFromList can export it. A null array means the level has no
    /// crosses.
    /// </summary>
    void DrawCross()
    {
        var crossCells = currentLevel.crossCells;
        if (crossCells == null)
        {
            return;
        }

        for (int i = 0, length = crossCells.Length; i < length; i++)
        {
            int x = crossCells[i].x;
            int y = crossCells[i].y;
            int value = crossCells[i].t;

            hexagons[x][y].SetCross(value);
            crossHexagons.Add(hexagons[x][y]);
        }
    }

    /// <summary>
    /// A path number is transport index * OFFSET + colour. For example, transport 2 with colour 3
    /// is 23, and n % OFFSET gives the colour 3 back, so colours must stay below 10.
    /// </summary>
    const int OFFSET = 10;
    /// <summary>
    /// Marks each listed point as a river cell and keeps it in riverHexagons for export and
    /// rotation. The points must be valid, non-null slots in hexagons.
    /// </summary>
    void DrawRiver()
    {
        var path = currentLevel.riverCells;
        if (path == null || path.points == null)
        {
            return;
        }

        for (int i = 0; i < path.points.Length; i++)
        {
            Hexagon hexa = hexagons[path.points[i][0]][path.points[i][1]];
            hexa.river.SetActive(true);
            riverHexagons.Add(hexa);
            hexa.type = Hexagon.TYPE.RIVER;
        }
    }

    /// <summary>
    /// Same as DrawRiver, for cloud cells and cloudHexagons.
    /// </summary>
    void DrawCloud()
    {
        var path = currentLevel.cloudCells;
        if (path == null || path.points == null)
        {
            return;
        }

        for (int i = 0; i < path.points.Length; i++)
        {
            Hexagon hexa = hexagons[path.points[i][0]][path.points[i][1]];
            hexa.cloud.SetActive(true);
            cloudHexagons.Add(hexa);
            hexa.type = Hexagon.TYPE.CLOUD;
        }
    }

    /// <summary>
    /// Creates one FlowPath for each solution path, using only its first and last points as the
    /// pair of dots. flowPaths is reset to an empty list even when paths is null, so later loops
    /// over it do not need a null check.
    /// </summary>
    void InitFlowPaths(Data.Path[] paths, Data.Dot[] dots)
    {
        flowPaths = new List<FlowPath>();

        if (paths == null)
        {
            return;
        }

        for (int i = 0; i < paths.Length; i++)
        {
            var points = paths[i].points;
            int length = paths[i].points.Length - 1;

            int t, c;
            // When the level stores fewer dots than paths, the dot for index i comes from
            // CommonFunc.GetDot(i). This keeps path i and its dot type and colour in step.
            if (dots == null || dots.Length <= i)
            {
                Data.Dot dot = CommonFunc.GetDot(i);
                t = dot.t;
                c = dot.c;
            }
            else
            {
                t = dots[i].t;
                c = dots[i].c;
            }
            

            // Only the end points matter here; the cells in between are the solution, which
            // UseHint and IsEqualPath read later.
            int sx = points[0][0];
            int sy = points[0][1];

            int ex = points[length][0];
            int ey = points[length][1];

            FlowPath flowPath = new FlowPath();
            flowPath.Create(hexagons[sx][sy], hexagons[ex][ey], t, c);

            flowPaths.Add(flowPath);
        }
    }

    /// <summary>
    /// Replaces the first path whose Num equals key. If none matches, nothing is added.
    /// </summary>
    void SetFlowPath(int key, FlowPath _flowPath)
    {
        for (int i = 0, iCount = flowPaths.Count; i < iCount; i++)
        {
            if (flowPaths[i].Num == key)
            {
                flowPaths[i] = _flowPath;
                break;
            }
        }
    }

    /// <summary>
    /// Returns the list index of the first path numbered key, or -1. The dot-removal code uses it
    /// before calling RemoveAt.
    /// </summary>
    int GetFlowPathIndex(int key)
    {
        for (int i = 0, iCount = flowPaths.Count; i < iCount; i++)
        {
            if (flowPaths[i].Num == key)
            {
                return i;
            }
        }
        return -1;
    }

    FlowPath GetFlowPath(int key)
    {
        for (int i = 0, iCount = flowPaths.Count; i < iCount; i++)
        {
            if (flowPaths[i].Num == key)
            {
                return flowPaths[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Looks a path up by the Num of a cell. When no path matches, it asserts through Debugger and
    /// returns null.
    /// </summary>
    FlowPath GetFlowPath(Hexagon hexa)
    {
        for (int i = 0, iCount = flowPaths.Count; i < iCount; i++)
        {
            if (flowPaths[i].Num == hexa.Num)
            {
                return flowPaths[i];
            }
        }

        Debugger.Assert(false, "GetFlowPath  hexa : " + hexa.Num);
        return null;
    }

    /// <summary>
    /// Picks the path that a press acts on. A press on a non-transfer dot restarts that dot's path
    /// from the dot. A press on an owned cell, or on a cross cell's crossing path, calls Remove on
    /// that path at the cell. Each of these choices also updates MoveCount.
    /// </summary>
    void TouchHexagon()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        Vector3 pos = cam.ScreenToWorldPoint(position);
        pos.z = -10;
        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            // A transfer cell belongs to two paths, so GetFlowPath(hexa) could not choose one; the
            // existing comment marks this early return.
            if (hexa.hasDot)
            {
                Debug.Log(hexa.type + " hexa : " + hexa);
                if (hexa.type == Hexagon.TYPE.TRANSFER) // 텔레포트 출발지 선점 시키지 않음
                {
                    return;
                }

                // Clear(false) empties the path before the pressed dot becomes its first cell, so
                // a drag always grows from the dot that was touched.
                currentPath = GetFlowPath(hexa);
                currentPath.Clear(false);

                currentPath.Add(hexa);

                CalculateMoveCount(hexa);

                if (hexa.pair != null)
                {
                    hexa.pair.AnimationBlink();
                }
            }
            else if (hexa.Num >= 0)
            {
                // A plain press on a drawn route makes that route current, and Remove cuts it at
                // the touched cell so that the drag continues from there.
                CalculateMoveCount(hexa);

                currentPath = GetFlowPath(hexa.Num);

                currentPath.Remove(hexa);
            }
            else if (hexa.CrossNum >= 0)
            {
                // CrossNum names the path that crosses this cell on the other axis; it is used
                // only when the cell has no main owner (Num < 0).
                CalculateMoveCount(hexa);

                currentPath = GetFlowPath(hexa.CrossNum);

                currentPath.Remove(hexa);
            }
        }
    }

    /// <summary>
    /// Records the pressed hexagon so OnMouseUp can tell a click, where press and release are on
    /// the same cell, from a drag. It then runs TouchHexagon to pick the active path.
    /// </summary>
    void OnMouseDown()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        // Cleared on every press, so a press that misses every hexagon can never match the release
        // cell.
        downHexa = null;
        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            downHexa = hexa;
        }
        TouchHexagon();
    }

    /// <summary>
    /// Extends or reroutes currentPath toward the hexagon under the pointer. It first clears
    /// conflicts: an occupied cell is cut out of the path that owns it, or the current path is cut
    /// back to it. Other paths are reverted when the current path no longer passes through them.
    /// The cell is then added when it is free or belongs to the current route. The play-info text
    /// is refreshed after every step that IsMovable allowed.
    /// </summary>
    void OnMouseDrag()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (currentPath == null)
            {
                return;
            }
            
            // crossNum starts as the main owner of the target cell. For cross cells it may be
            // switched to CrossNum below, depending on the axis from which the drag enters.
            int crossNum = hexa.Num;

            Hexagon lastHexa = currentPath.GetLastHexagon();

            // The drag reacts only when the pointer reaches a cell other than the path's current
            // end, so holding still over one cell changes nothing.
            if (lastHexa != null && lastHexa != hexa)
            { 
                Hexagon prevLastHexa = currentPath.GetPrevLastHexagon();
                Hexagon beginHexa = currentPath.GetFirstHexagon();

                // IsMovable gets the start dot's transport and the last two cells, so movement
                // rules can depend on both the path kind and the direction of travel.
                if ( hexa.IsMovable(beginHexa.transport, prevLastHexa, lastHexa) )
                {
                    // An occupied cell that is not a dot belongs to some path. The branch cuts the
                    // current path back to this cell, and if another path owns it, that path is
                    // cut too.
                    if (hexa.Count() > 0 && hexa.hasDot == false)
                    {
                        if (hexa.type == Hexagon.TYPE.CROSS)
                        {
                            // When the drag enters the cross cell along the crossing axis, the
                            // conflict is with the path on that axis (CrossNum), not with the
                            // cell's main owner.
                            if (hexa.IsOnCross(lastHexa))
                            {
                                crossNum = hexa.CrossNum;
                            }
                        }

                        if (crossNum >= 0)
                        {
                            currentPath.Remove(hexa);

                            if (currentPath.IsComplete)
                            {
                                return;
                            }

                            // Completion is read before Remove cuts the other path, so a complete
                            // path gets the disconnect sound and IsBroken. SnapShotFlowPath later
                            // looks for IsBroken to offer an undo.
                            if (GetFlowPath(crossNum).IsComplete)
                            {
                                BMSoundHelper.Play("disconnect");
                                GetFlowPath(crossNum).IsBroken = true;
                            }
                            GetFlowPath(crossNum).Remove(hexa);
                        }
                        else
                        {
                            // Here the cell has no main owner number, so only the current path is
                            // cut back. The other paths are reverted unless the current route
                            // still passes through them.
                            currentPath.Remove(hexa);

                            if (currentPath.IsComplete)
                            {
                                return;
                            }

                            if (currentPath.PassOtherPath())
                            {
                                return;
                            }

                            RevertOtherPath(currentPath.Num);
                        }
                    }
                    else if (hexa.Count() > 0 && hexa.hasDot == true)
                    {
                        // Dragging back onto the starting dot drops the temporary route and starts
                        // again with just that dot.
                        if (beginHexa != null && beginHexa == hexa)
                        {
                            currentPath.ClearTempPath();
                            currentPath.Add(hexa);
                        }

                        if (crossNum >= 0) // 연결된 도착점 혹은 루트가 있
                        {
                            if (beginHexa.type == Hexagon.TYPE.TRANSFER && hexa.hasDot && beginHexa.transfer.IsNum(crossNum)) // 순간이동 둘 간의 연결일 때
                            {
                                currentPath.Add(hexa);
                            }
                            else if (hexa.type == Hexagon.TYPE.TRANSFER && hexa.hasDot && hexa.transfer.IsNum(beginHexa.Num)) // 순간이동 둘 간의 연결일 때
                            {
                                currentPath.Add(hexa);
                            }
                            else
                            {
                                // A drag cannot break into a finished path through its dot, and
                                // nothing changes once the current path is complete.
                                if (currentPath.IsComplete)
                                {
                                    return;
                                }

                                if (GetFlowPath(crossNum).IsComplete)
                                {
                                    return;
                                }

                                if (currentPath.Num != crossNum)
                                {
                                    if (currentPath.PassOtherPath())
                                    {
                                        return;
                                    }
                                }

                                // 지나왔던 경로 Disconnect
                                GetFlowPath(crossNum).Remove(hexa);

                                RevertOtherPath(currentPath.Num);
                            }
                        }
                        else
                        {
                            Debug.LogError("이런 경우가 있어????");
                            currentPath.Remove(hexa);
                            RevertOtherPath(currentPath.Num);
                        }
                    }

                    // After conflicts are resolved, the cell is appended only if nothing passes
                    // through it and the route is not finished. A transfer linked to this path is
                    // always appended.
                    if (hexa.HasPass == false && currentPath.IsComplete == false)
                    {

                        if (beginHexa.type == Hexagon.TYPE.TRANSFER && hexa.hasDot && beginHexa != lastHexa && beginHexa.transfer.IsNum(crossNum))// 순간이동 둘 간의 연결일 때
                        {
                            currentPath.Add(hexa);
                        }
                        else if (hexa.type == Hexagon.TYPE.TRANSFER && hexa.transfer.IsNum(currentPath.Num))// 순간이동 둘 간의 연결일 때
                        {
                            currentPath.Add(hexa);
                        }
                        else
                        {
                            if (hexa.hasDot == true && crossNum != currentPath.Num) // 지나가려는 Hexagon이 출발점, 도착점 Hexagon일때
                            {
                                // Another path's dot is never added, because a route cannot end on
                                // a foreign dot. Only the other paths are reverted here.
                                if (currentPath.PassOtherPath() == false)
                                {
                                    RevertOtherPath(currentPath.Num);
                                }
                            }
                            else if (hexa.hasDot == false && crossNum < 0)
                            {
                                if (currentPath.PassOtherPath() == false)
                                {
                                    RevertOtherPath(currentPath.Num);
                                }

                                currentPath.Add(hexa);
                            }
                            else
                            {
                                // This covers the current path's own dot and cells with an owner
                                // number, such as a cross cell entered on its free axis.
                                currentPath.Add(hexa);
                            }
                        }
                    }

                    // The info text goes to the handler for the current mode; DontRequireReceiver
                    // means that a missing handler just drops the message.
                    if( mode == MODE.DAILYPUZZLE )
                        Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
                    else
                        Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
                }
            }

        }
    }

    /// <summary>
    /// Takes an undo snapshot when a finished path was broken, and turns the scene's undo button on
    /// or off to match. In EDITOR and TUTORIAL mode no snapshot is taken.
    /// </summary>
    void ShowSnapShot()
    {
        if( mode == MODE.NORMAL )
        {
            if (SnapShotFlowPath())
            {
                Scene.SendMessage<PlaySceneHandler>("SetUndoButton", true, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Scene.SendMessage<PlaySceneHandler>("SetUndoButton", false, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if( mode == MODE.DAILYPUZZLE )
        {
            if (SnapShotFlowPath())
            {
                Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", true, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", false, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    
    /// <summary>
    /// Ends a press. If it was released on the same hexagon it started on, it is an editor click
    /// and an edit runs. Otherwise a drag ends: the paths are committed, and a completed route is
    /// recorded and animated.
    /// </summary>
    void OnMouseUp()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            // This is a click. The edit chosen depends on the kind of currentHexagon, but each
            // edit raycasts again and acts on the clicked cell.
            if (downHexa == hexa)
            {
                // With no currentHexagon chosen, a click does nothing. In either case the method
                // returns before the path-commit steps below.
                if (currentHexagon == null)
                    return;

                if (currentHexagon.hasDot)
                {
                    CreateDot();
                }
                else if (currentHexagon.type == Hexagon.TYPE.BLOCK)
                {
                    ToggleBlock();
                }
                else if (currentHexagon.type == Hexagon.TYPE.CROSS)
                {
                    ToggleCross();
                }
                else if (currentHexagon.type == Hexagon.TYPE.RIVER)
                {
                    ToggleRiver();
                }
                else if (currentHexagon.type == Hexagon.TYPE.CLOUD)
                {
                    ToggleCloud();
                }
                else if (currentHexagon.type == Hexagon.TYPE.NORMAL)
                {
                    ActivateHexagon();
                }
                downHexa = null;
                return;
            }
        }

        // currentPath is null after the previous release or after a dot deletion removed its path,
        // so there is nothing to commit.
        if (currentPath == null)
            return;

        if (currentPath.Num >= 0)
        {
            // The snapshot is taken before FixAllPath, so SnapShotFlowPath still sees the IsBroken
            // flags set during this drag.
            ShowSnapShot();

            FixAllPath(currentPath.Num);

            // A newly complete route plays the connect sound for its transport, adds one to the
            // saved line counter, saves the game data and animates.
            if (currentPath.IsComplete)
            {
                CommonFunc.PlayConnect(currentPath.GetStartHexagon().transport);

                // 게임에서 사용하는 라인 갯수 
                DataContainer<Data.Root>.Data.gameData.record.lineCount++;

                DataContainer<Data.Root>.Data.gameData.SaveContext();

                currentPath.AnimatePath();
            }

            currentPath = null;

        }
    }

    /// <summary>
    /// A right-click edit. It removes a dot when currentHexagon holds one, or hides the cell under
    /// the pointer when currentHexagon is a normal cell. Because Update calls it every frame while
    /// the button is held, it must not fail when it runs again.
    /// </summary>
    void OnMouseRightDown()
    {
        if (currentHexagon == null)
            return;

        if (currentHexagon.hasDot)
        {
            DeleteDot();
        }
        else if (currentHexagon.type == Hexagon.TYPE.BLOCK)
        {
        }
        else if (currentHexagon.type == Hexagon.TYPE.CROSS)
        {
        }
        else if (currentHexagon.type == Hexagon.TYPE.RIVER)
        {

        }
        else if (currentHexagon.type == Hexagon.TYPE.CLOUD)
        {
        }
        else if (currentHexagon.type == Hexagon.TYPE.NORMAL)
        {            
            DeActivateHexagon();
        }
    }

    /// <summary>
    /// Removes every dot on the board. Each dot is taken out of its path or paths, a path with
    /// neither end left is dropped from flowPaths, and the cell is reset with Init.
    /// </summary>
    public void DeleteAllDot()
    {
        for (int i = 0, length = hexagons.Length; i < length; i++)
        {
            for (int j = 0, length2 = hexagons[i].Length; j < length2; j++)
            {
                Hexagon hexa = hexagons[i][j];
                if (hexa != null)
                {
                    if (hexa.hasDot)
                    {
                        int n = hexa.Num;

                        // A transfer cell carries two path numbers, so the dot is removed from
                        // both num1 and num2, and each path is checked on its own for removal.
                        if (hexa.type == Hexagon.TYPE.TRANSFER)
                        {
                            int n1 = hexa.transfer.num1;
                            int n2 = hexa.transfer.num2;

                            currentPath = GetFlowPath(n1);
                            currentPath.DotRemove(hexa);
                            // A path is deleted only when both ends are gone; removing one dot of
                            // a pair keeps the path, so SetHexagonPath can give it a new end
                            // later.
                            if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                            {
                                int idx1 = GetFlowPathIndex(n1);
                                if (idx1 > -1)
                                {
                                    flowPaths.RemoveAt(idx1);
                                }
                                currentPath = null;
                            }

                            currentPath = GetFlowPath(n2);
                            currentPath.DotRemove(hexa);
                            if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                            {
                                int idx2 = GetFlowPathIndex(n2);
                                if (idx2 > -1)
                                {
                                    flowPaths.RemoveAt(idx2);
                                }
                                currentPath = null;
                            }
                        }
                        else
                        {
                            currentPath = GetFlowPath(n);
                            currentPath.DotRemove(hexa);
                            if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                            {
                                int idx = GetFlowPathIndex(n);
                                if (idx > -1)
                                {
                                    flowPaths.RemoveAt(idx);
                                }
                                currentPath = null;
                            }
                        }

                        // Init(X, Y) resets the cell at its own coordinates, which clears its dot
                        // state.
                        hexa.Init(hexa.X, hexa.Y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the dot under the pointer, in the same way as DeleteAllDot does for one cell. It
    /// asserts that a dot cell has a path number of zero or more.
    /// </summary>
    void DeleteDot()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.hasDot)
            {
                int n = hexa.Num;
                Debugger.Assert(n >= 0);

                if (hexa.type == Hexagon.TYPE.TRANSFER)
                {
                    int n1 = hexa.transfer.num1;
                    int n2 = hexa.transfer.num2;

                    currentPath = GetFlowPath(n1);
                    currentPath.DotRemove(hexa);
                    if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                    {
                        int idx1 = GetFlowPathIndex(n1);
                        if (idx1 > -1)
                        {
                            flowPaths.RemoveAt(idx1);
                        }
                        currentPath = null;
                    }

                    currentPath = GetFlowPath(n2);
                    currentPath.DotRemove(hexa);
                    if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                    {
                        int idx2 = GetFlowPathIndex(n2);
                        if (idx2 > -1)
                        {
                            flowPaths.RemoveAt(idx2);
                        }
                        currentPath = null;
                    }
                }
                else
                {
                    currentPath = GetFlowPath(n);
                    currentPath.DotRemove(hexa);
                    if (currentPath.GetStartHexagon() == null && currentPath.GetEndHexagon() == null)
                    {
                        int idx = GetFlowPathIndex(n);
                        if (idx > -1)
                        {
                            flowPaths.RemoveAt(idx);
                        }
                        currentPath = null;
                    }
                }

                hexa.Init(hexa.X, hexa.Y);
            }
        }
    }

    /// <summary>
    /// Switches the clicked cell between BLOCK and NORMAL.
    /// </summary>
    void ToggleBlock()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            // Both the block visual and list membership are checked. An active block missing from
            // the list is added, and a listed cell with an inactive visual is left unchanged.
            if (hexa.block.activeSelf == true && blockHexagons.Contains(hexa))
            {
                hexa.block.SetActive(false);
                hexa.type = Hexagon.TYPE.NORMAL;
                blockHexagons.Remove(hexa);
            }
            else if (blockHexagons.Contains(hexa) == false)
            {
                hexa.block.SetActive(true);
                blockHexagons.Add(hexa);
                hexa.type = Hexagon.TYPE.BLOCK;
            }
        }
    }

    /// <summary>
    /// Switches the clicked cell between CROSS and NORMAL, in the same way as ToggleBlock. A new
    /// cross takes the editor's crossType value through SetCross.
    /// </summary>
    void ToggleCross()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.cross.activeSelf == true && crossHexagons.Contains(hexa))
            {
                hexa.cross.SetActive(false);
                hexa.type = Hexagon.TYPE.NORMAL;
                crossHexagons.Remove(hexa);
            }
            else if (crossHexagons.Contains(hexa) == false)
            {
                hexa.cross.SetActive(true);
                crossHexagons.Add(hexa);
                hexa.type = Hexagon.TYPE.CROSS;
                hexa.SetCross(crossType);
            }
        }
    }

    /// <summary>
    /// Switches the clicked cell between RIVER and NORMAL based only on the river object's
    /// visibility. List removal on a cell that is not in the list has no effect.
    /// </summary>
    void ToggleRiver()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.river.activeSelf == true)
            {
                hexa.river.SetActive(false);
                hexa.type = Hexagon.TYPE.NORMAL;                
                riverHexagons.Remove(hexa);
            }
            else
            {
                hexa.river.SetActive(true);
                hexa.type = Hexagon.TYPE.RIVER;
                riverHexagons.Add(hexa);
            }
        }
    }

    /// <summary>
    /// Same as ToggleRiver, for the cloud object and cloudHexagons.
    /// </summary>
    void ToggleCloud()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.cloud.activeSelf == true)
            {
                hexa.cloud.SetActive(false);
                hexa.type = Hexagon.TYPE.NORMAL;
                cloudHexagons.Remove(hexa);
            }
            else
            {
                hexa.cloud.SetActive(true);
                hexa.type = Hexagon.TYPE.CLOUD;
                cloudHexagons.Add(hexa);
            }
        }
    }

    /// <summary>
    /// Places a dot on the clicked cell through SetHexagonPath. Both branches make the same call,
    /// so the result does not depend on hasDot.
    /// </summary>
    void CreateDot()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.hasDot)
            {
                SetHexagonPath(hexa);
            }
            else
            {
                SetHexagonPath(hexa);
            }
        }
    }

    /// <summary>
    /// Places a dot for the editor's chosen transportIndex and transportColor on the first path
    /// number with a free end. It creates a new path with only a start dot, fills a missing end, or
    /// fills a missing start. It returns false for transfer cells, when the cell already is that
    /// path's dot, or when every candidate number is full.
    /// </summary>
    bool SetHexagonPath(Hexagon hexa)
    {
        if (hexa.type == Hexagon.TYPE.TRANSFER)
        {
            return false;
        }

        // c is the first colour to try and colorCnt the last, so the candidate numbers run from t
        // + c to t + colorCnt inclusive. For example, transportIndex 1 with transportColor 4 gives
        // exactly one candidate, 14.
        int c = transportColor;
        int t = transportIndex * OFFSET;

        int colorCnt = c;

        // A transportColor of -1 means pick any colour: the scan starts at colour 0 and stops at
        // GetMaxColor(...) - 1. For example, if GetMaxColor returns 4 for transport index 2, the
        // candidates are 20 to 23.
        if (transportColor == -1)
        {
            colorCnt = CommonFunc.GetMaxColor((Hexagon.TRANSPORT)transportIndex + 1) - 1;
            c = 0;
        }

        int n = t + c;
        int colors = t + colorCnt;

        // Each number is tried in order, and the first number with no path, or with a path missing
        // a dot, is used. So automatic colours fill the lowest free colour first.
        for (; n <= colors; n++)
        {
            if (GetFlowPath(n) == null)
            {
                Vector2 position = hexa.GetLogicalPosition();

                FlowPath flowPath = new FlowPath();
                flowPath.Create(hexagons[(int)position.x][(int)position.y], null, transportIndex, n % OFFSET);

                flowPaths.Add(flowPath);
                return true;
            }
            else
            {
                // A path with a start but no end gets this cell as its end, unless the cell is
                // already that path's start (hexa.Num == n).
                Hexagon endHexa = GetFlowPath(n).GetEndHexagon();
                if (endHexa == null)
                {
                    if (hexa.Num == n)
                    {
                        return false;
                    }

                    Vector2 position = hexa.GetLogicalPosition();
                    GetFlowPath(n).SetEndHexagon(hexagons[(int)position.x][(int)position.y], transportIndex, n % OFFSET);
                    return true;
                }
                else
                {
                    // The variable is reused for the start cell here. Paths whose start was
                    // deleted while their end remained get this cell as the new start.
                    endHexa = GetFlowPath(n).GetStartHexagon();
                    if (endHexa == null)
                    {
                        if (hexa.Num == n)
                        {
                            return false;
                        }

                        Vector2 position = hexa.GetLogicalPosition();
                        GetFlowPath(n).SetStartHexagon(hexagons[(int)position.x][(int)position.y], transportIndex, n % OFFSET);
                        return true;
                    }
                }
            }
        }

        // All candidate numbers already hold full pairs. The error text reports either the
        // automatic-colour limit or a colour that is already in use.
        if (transportColor == -1)
        {
            Debug.LogError("" + (Hexagon.TRANSPORT)(transportIndex + 1) + " 최대 개수 " + (colorCnt + 1) + " 초과했습니다");
        }
        else
        {
            Debug.LogError("존재하는 색상입니다.");
        }

        return false;
    }

    /// <summary>
    /// Calls RevertPath on every path except the one being drawn. OnMouseDrag calls it after
    /// cutting or extending the current route, and null entries are skipped.
    /// </summary>
    void RevertOtherPath(int currentPathNum)
    {
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            if (flowPaths[i].Num == currentPathNum)
            {
                continue;
            }
            // Path 되돌림
            flowPaths[i].RevertPath();
        }
    }

    /// <summary>
    /// Set to EDITOR by Init. It selects the TUTORIAL geometry, the collider rules and the scene
    /// handler that gets UI messages.
    /// </summary>
    MODE mode;
    /// <summary>
    /// Indexed [x][y]. Entries are null for the missing top slot of odd columns on odd-width
    /// boards; IsInvalidHexagon and the scan loops check for this.
    /// </summary>
    Hexagon[][] hexagons;
    /// <summary>
    /// Background objects created by DrawHexagon, one for each hexagon slot; they are kept in step
    /// with hexagons.
    /// </summary>
    GameObject[][] defaults;
    FlowPath currentPath;
    /// <summary>
    /// Undo snapshot taken by SnapShotFlowPath; Undo restores it and then clears it, so only one
    /// step can be undone.
    /// </summary>
    FlowPath capturedCurrentPath;
    List<FlowPath> flowPaths;
    List<FlowPath> capturedFlowPaths;
    /// <summary>
    /// Last hexagon that CalculateMoveCount counted; ResetBoard clears it, so the next touch counts
    /// as a new move.
    /// </summary>
    Hexagon prevHexagon;
    bool buttonDown;
    /// <summary>
    /// When true, Update ignores all input; LoadLevel, Init and ResetBoard set it back to false.
    /// </summary>
    bool isLevelClear;
    bool isShowNotFilledPopup = false;

    List<Hexagon> deActiveHexagons = new List<Hexagon>();
    List<Hexagon> blockHexagons = new List<Hexagon>();
    List<Hexagon> crossHexagons = new List<Hexagon>();
    List<Hexagon> riverHexagons = new List<Hexagon>();
    List<Hexagon> cloudHexagons = new List<Hexagon>();

    /// <summary>
    /// Editor selection that chooses which edit a click or right-click performs.
    /// </summary>
    public Hexagon currentHexagon;
    public tk2dSprite editorBlocker;
    /// <summary>
    /// Cross type that ToggleCross applies to new cross cells.
    /// </summary>
    public int crossType;
    /// <summary>
    /// Transport index for new dots; it is multiplied by OFFSET to form the path number.
    /// </summary>
    public int transportIndex;
    /// <summary>
    /// Colour for new dots, or -1 to pick the lowest free colour automatically.
    /// </summary>
    public int transportColor;
    /// <summary>
    /// Hexagon under the last press, or null; OnMouseUp compares it with the release cell.
    /// </summary>
    Hexagon downHexa;

    /// <summary>
    /// Returns true and stores deep clones of all paths when some path is broken, meaning it is
    /// incomplete, flagged IsBroken and still holding cells. Otherwise it stores nothing and leaves
    /// any earlier snapshot as it was.
    /// </summary>
    bool SnapShotFlowPath()
    {
        bool isBroken = false;
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            if (flowPaths[i].IsComplete == false && flowPaths[i].IsBroken == true && flowPaths[i].GetHexagons().Count > 0)
            {
                isBroken = true;
                break;
            }
        }

        if (isBroken)
        {
            // ConvertAll with Clone gives the snapshot its own FlowPath objects, so later changes
            // to the live paths do not alter it.
            capturedFlowPaths = flowPaths.ConvertAll( item => item.Clone());

            capturedCurrentPath = currentPath.Clone();
            capturedCurrentPath.FixPath();
        }

        return isBroken;
    }

    /// <summary>
    /// Calls FixPath on every path, with the path numbered currentPathNum going last.
    /// </summary>
    void FixAllPath(int currentPathNum)
    {
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            if (flowPaths[i].Num == currentPathNum)
            {
                continue;
            }

            flowPaths[i].FixPath();
        }

        // If currentPathNum matches no path, for example after DeleteDot removed it, only a log
        // line is written.
        if (flowPaths != null && flowPaths.Count > 0)
        {
            if (GetFlowPath(currentPathNum) == null)
            {
                Debug.Log("currentPathNum : " + currentPathNum);
            }
            else
            {
                GetFlowPath(currentPathNum).FixPath();
            }
        }
    }

    /// <summary>
    /// Exports the cells of every complete path as byte coordinate arrays, in the order of
    /// flowPaths. The first pass counts them to size the array. For example, with 5 paths of which
    /// 3 are complete, the result has length 3 and incomplete paths are left out.
    /// </summary>
    public Data.Path[] GetPathFromFlowPath()
    {
        int connectedCnt = 0;
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] != null && flowPaths[i].IsComplete)
            {
                connectedCnt++;
            }
        }

        Data.Path[] paths = new Data.Path[connectedCnt];

        int k = 0;
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] != null && flowPaths[i].IsComplete)
            {
                paths[k] = new Data.Path();
                paths[k].points = flowPaths[i].GetHexagonListToByteArray();
                k++;
            }
        }

        return paths;
    }

    /// <summary>
    /// Builds one dot entry for each exported path from the transport and colour of the path's
    /// first cell. Passing the output of GetPathFromFlowPath keeps dots[i] paired with paths[i],
    /// which InitFlowPaths expects when loading.
    /// </summary>
    public Data.Dot[] GetDots(Data.Path[] paths)
    {
        Data.Dot[] dots = new Data.Dot[paths.Length];

        for (int i = 0, iCount = paths.Length; i < iCount; i++)
        {
            var points = paths[i].points;

            int sx = points[0][0];
            int sy = points[0][1];

            var hexa = hexagons[sx][sy];

            dots[i] = new Data.Dot();
            dots[i].t = hexa.transportIndex;
            dots[i].c = hexa.transportColor;
        }

        return dots;
    }

    /// <summary>
    /// Exports the hidden cells as coordinate pairs, or returns null when there are none.
    /// IsDeActiveHexagon treats a null list as no hidden cells.
    /// </summary>
    public Data.Path GetDeActiveCellsFromList()
    {
        Data.Path path = new Data.Path();
        int deActiveSize = deActiveHexagons.Count;
        if (deActiveSize <= 0)
        {
            return null;
        }

        byte[][] points = new byte[deActiveSize][];

        for (int i = 0; i < deActiveSize; i++)
        {
            var position = deActiveHexagons[i].GetLogicalPosition();

            // Coordinates are stored as bytes, so an x or y above 255 would wrap around.
            points[i] = new byte[] { (byte)position.x, (byte)position.y };

        }

        path.points = points;

        return path;
    }

    /// <summary>
    /// Exports blocked cells in the same way; null means no blocks, which IsBlockHexagon accepts.
    /// </summary>
    public Data.Path GetBlockCellsFromList()
    {
        Data.Path path = new Data.Path();

        int blockSize = blockHexagons.Count;
        if (blockSize <= 0)
        {
            return null;
        }

        byte[][] points = new byte[blockSize][];

        for (int i = 0; i < blockSize; i++)
        {
            var position = blockHexagons[i].GetLogicalPosition();

            points[i] = new byte[] { (byte)position.x, (byte)position.y };

        }

        path.points = points;

        return path;
    }

    /// <summary>
    /// Exports river cells in list order; null means none, which DrawRiver accepts.
    /// </summary>
    public Data.Path GetRiverCellsFromList()
    {
        Data.Path path = new Data.Path();

        int riversize = riverHexagons.Count;
        if (riversize <= 0)
        {
            return null;
        }

        byte[][] points = new byte[riversize][];

        for (int i = 0; i < riversize; i++)
        {
            var position = riverHexagons[i].GetLogicalPosition();

            points[i] = new byte[] { (byte)position.x, (byte)position.y };

        }

        path.points = points;

        return path;
    }

    /// <summary>
    /// Exports cloud cells in list order; null means none, which DrawCloud accepts.
    /// </summary>
    public Data.Path GetCloudCellsFromList()
    {
        Data.Path path = new Data.Path();

        int cloudsize = cloudHexagons.Count;
        if (cloudsize <= 0)
        {
            return null;
        }

        byte[][] points = new byte[cloudsize][];

        for (int i = 0; i < cloudsize; i++)
        {
            var position = cloudHexagons[i].GetLogicalPosition();

            points[i] = new byte[] { (byte)position.x, (byte)position.y };

        }

        path.points = points;

        return path;
    }

    /// <summary>
    /// Exports cross cells with their crossType as t, the value DrawCross passes back to SetCross;
    /// null means none.
    /// </summary>
    public Data.Cross[] GetCrossCellsFromList()
    {
        int crossSize = crossHexagons.Count;
        if (crossSize <= 0)
        {
            return null;
        }

        Data.Cross[] crossCells = new Data.Cross[crossSize];

        for (int i = 0; i < crossSize; i++)
        {
            var position = crossHexagons[i].GetLogicalPosition();

            crossCells[i] = new Data.Cross();
            crossCells[i].x = (int)position.x;
            crossCells[i].y = (int)position.y;
            crossCells[i].t = crossHexagons[i].crossType;
        }

        return crossCells;
    }

    /// <summary>
    /// Clears every drawn route with Clear(true), resets the move count, the undo snapshot and the
    /// hint records, and refreshes the info text unless in TUTORIAL mode or leaving the scene. It
    /// does nothing before a board exists.
    /// </summary>
    public void ResetBoard(bool isLeaveScene = false)
    {
        if (flowPaths == null)
        {
            return;
        }

        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            flowPaths[i].Clear(true);
        }

        isLevelClear = false;
        prevHexagon = null;
        MoveCount = 0;
        capturedFlowPaths = null;
        capturedHintPaths.Clear();

        // EDITOR mode sends its message to PlaySceneHandler, the same handler as NORMAL.
        if (mode != MODE.TUTORIAL && isLeaveScene == false)
        {
            if (mode == MODE.NORMAL || mode == MODE.EDITOR)
            { 
                Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
            }
            else if (mode == MODE.DAILYPUZZLE)
            {
                Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Returns the number of solution paths in the level, or 0 when the level has none.
    /// </summary>
    public int GetCurrentLevelPathCount()
    {
        if (currentLevel.paths == null)
        {
            return 0;
        }
        return currentLevel.paths.Length;
    }

    /// <summary>
    /// A board is clear when every solution path's flow is complete and every usable cell, meaning
    /// not missing, hidden or blocked, has a route through it.
    /// </summary>
    public bool IsClear()
    {
        if (IsConnectedAllPath() == false)
        {
            return false;
        }

        bool isClear = true;

        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                if (isEvenBoard == false && mode != MODE.TUTORIAL)
                {
                    if (i % 2 != 0 && j == Height - 1)
                    {
                        continue;
                    }
                }

                if (IsInvalidHexagon(i, j))
                {
                    continue;
                }

                if (hexagons[i][j].HasPass == false)
                {
                    isClear = false;
                    // break leaves only the inner loop, but isClear stays false, so the result
                    // does not change.
                    break;
                }
            }
        }

        return isClear;
    }

    /// <summary>
    /// Counts non-null cells that have a route through them. Unlike IsClear it does not skip hidden
    /// or blocked cells.
    /// </summary>
    public int GetFilledHexagon()
    {
        int sum = 0;

        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                if (isEvenBoard == false && mode != MODE.TUTORIAL)
                {
                    if (i % 2 != 0 && j == Height - 1)
                    {
                        continue;
                    }
                }

                if (hexagons[i][j] != null && hexagons[i][j].HasPass == true)
                {
                    sum++;
                }
            }
        }

        return sum;
    }

    /// <summary>
    /// Returns false at the first cell without a route. It skips only the missing slots of odd
    /// columns and does not skip hidden or blocked cells.
    /// </summary>
    public bool IsFilledAllHexagon()
    {
        bool isFilled = true;

        for (int i = 0; i < Width; i++)
        {
            for (int j = 0; j < Height; j++)
            {
                if (isEvenBoard == false && mode != MODE.TUTORIAL)
                {
                    if (i % 2 != 0 && j == Height - 1)
                    {
                        continue;
                    }
                }

                if (hexagons[i][j].HasPass == false)
                {
                    isFilled = false;
                    return isFilled;
                }
            }
        }

        return isFilled;
    }

    /// <summary>
    /// Checks that the flow path for each solution path is complete, and returns false when the
    /// level has no solution paths. Each flow is found through the Num of the solution's first
    /// cell.
    /// </summary>
    public bool IsConnectedAllPath()
    {
        bool isConnectedAll = true;

        if (currentLevel == null)
        {
            Debug.Log("currentLevel == null");
        }

        if (currentLevel.paths == null)
        {
            Debug.Log("currentLevel.paths == null");
            return false;
        }

        var paths = currentLevel.paths;

        for (int i = 0, iCount = paths.Length; i < iCount; i++)
        {
            var points = paths[i].points;

            int sx = points[0][0];
            int sy = points[0][1];

            var start = hexagons[sx][sy];

            // A transfer cell carries two path numbers, so the solution's last point is used to
            // find the owning flow instead.
            if (start.type == Hexagon.TYPE.TRANSFER)
            {
                sx = points[paths[i].points.Length - 1][0];
                sy = points[paths[i].points.Length - 1][1];

                start = hexagons[sx][sy];
            }

            if (GetFlowPath(start.Num).IsComplete == false)
            {
                isConnectedAll = false;
                break;
            }
        }

        return isConnectedAll;
    }

    /// <summary>
    /// Lays one solution path onto the board. It picks the longest path that is incomplete or
    /// wrong, clears the cells on its route from whatever path holds them, replaces the flow with
    /// the solution and animates it. It returns at once when the board is already clear or when no
    /// path qualifies.
    /// </summary>
    public void UseHint()
    {
        Debugger.Assert(flowPaths != null);

        if (currentLevel.paths == null)
        {
            Debug.LogError("UseHint!!!!!!! currentLevel.paths == null");
            return;
        }

        if (IsClear())
        {
            return;
        }

        var paths = currentLevel.paths;
        var dots = currentLevel.dots;

        // A result of -1 means every flow already matches its solution.
        int idx = GetMaxFlowPathIndex(paths);

        if (idx >= 0)
        {
            int t, c;
            if (dots == null || dots.Length <= idx)
            {
                Data.Dot dot = CommonFunc.GetDot(idx);
                t = dot.t;
                c = dot.c;
            }
            else
            {
                t = dots[idx].t;
                c = dots[idx].c;
            }

            // This is the path number formula used elsewhere. For example, t = 1 and c = 4 give
            // 14.
            int n = (t * OFFSET) + c;

            FlowPath hexaPath = new FlowPath();

            // GetPoints reverses routes that start on a transfer cell, so hexaPath is built from
            // the non-transfer dot outward.
            var points = GetPoints(paths[idx]);

            int length = paths[idx].points.Length - 1;

            int sx = points[0][0];
            int sy = points[0][1];

            int ex = points[length][0];
            int ey = points[length][1];

            hexaPath.Create(hexagons[sx][sy], hexagons[ex][ey], t, c, true);

            CalculateMoveCount(hexagons[sx][sy]);

            FlowPath currFlowPath = GetFlowPath(n);
            
            // Before each solution cell is added, any path that owns it, including this path's own
            // earlier route, drops that cell and is fixed.
            for (int i = 0; i <= length; i++)
            {
                Hexagon hexa = hexagons[points[i][0]][points[i][1]];
                if (hexa.HasPass)
                {
                    if (hexa.Num >= 0)
                    {
                        currFlowPath = GetFlowPath(hexa.Num);
                        currFlowPath.ClearHexagon(hexa);
                        currFlowPath.FixPath();
                    }
                }

                hexaPath.Add(hexa);
            }

            // The new path object replaces the old one under the same number, so lookups by Num
            // find the hint route.
            SetFlowPath(n, hexaPath);

            currFlowPath = GetFlowPath(n);

            currFlowPath.FixPath();

            currFlowPath.AnimatePath();
        }
    }

    /// <summary>
    /// Returns the path's points ordered to start away from a transfer cell. When the first point
    /// is a transfer, it returns a reversed copy, for example A, B, C becomes C, B, A. Otherwise it
    /// returns the original array, not a copy.
    /// </summary>
    byte[][] GetPoints(Data.Path path)
    {
        byte[][] points = path.points;
        byte[][] copiedPoints = new byte[points.Length][];

        int length = points.Length - 1;

        int sx = points[0][0];
        int sy = points[0][1];

        if (hexagons[sx][sy].type == Hexagon.TYPE.TRANSFER)
        {
            for (int i = 0; i <= length; i++)
            {
                copiedPoints[i] = new byte[2];
                copiedPoints[i][0] = points[length - i][0];
                copiedPoints[i][1] = points[length - i][1];
            }

            return copiedPoints;
        }

        return points;
    }

    /// <summary>
    /// Reverses a found route when it begins on a transfer cell, so cells are added from the other
    /// end, in the same way as GetPoints.
    /// </summary>
    List<Hexagon> GetHexagons(List<Hexagon> path)
    {
        if (path[0].type == Hexagon.TYPE.TRANSFER)
        {
            List<Hexagon> hexas = new List<Hexagon>();
            for (int j = path.Count - 1; j >= 0; j--)
            {
                hexas.Add(path[j]);
            }
            return hexas;
        }
        return path;
    }

        /// <summary>
        /// Returns the index of the longest solution path whose flow is incomplete or, with
        /// isCorrect, complete but not equal to the solution. The comparison is strict, so the
        /// first of equal lengths wins. For example, lengths 5 (incomplete), 8 (correct) and 6
        /// (wrong) give index 2. It returns -1 when no path qualifies.
        /// </summary>
        int GetMaxFlowPathIndex(Data.Path[] hintPaths, bool isCorrect = true)
    {
        int index = -1;
        int max = 0;

        var dots = currentLevel.dots;

        for (int i = 0; i < hintPaths.Length; i++)
        {
            if (hintPaths[i].points == null)
            {
                continue;
            }

            FlowPath flow;

            if (dots == null || dots.Length <= i)
            {
                Data.Dot dot = CommonFunc.GetDot(i);
                flow = GetFlowPath(dot.t * OFFSET + dot.c);
            }
            else
            {
                flow = GetFlowPath(dots[i].t * OFFSET + dots[i].c);
            }

            if (flow == null)
            {
                continue;
            }

            // Length is counted in solution points. Because max starts at 0, any qualifying path
            // with at least one point can be picked.
            int count = hintPaths[i].points.Length;

            if (flow.IsComplete == false)
            {
                if (count > max)
                {
                    max = count;
                    index = i;
                }
            }
            else
            {
                if (isCorrect)
                {
                    bool isEqual = flow.IsEqualPath(hintPaths[i]);

                    if (isEqual == false && count > max)
                    {
                        max = count;
                        index = i;
                    }
                }
            }
        }

        return index;
    }

    /// <summary>
    /// Restores the single snapshot taken by SnapShotFlowPath, redraws every path and turns the
    /// undo button off. It does nothing when no snapshot exists.
    /// </summary>
    public void Undo()
    {
        if (capturedFlowPaths == null)
        {
            return;
        }

        // The snapshot is cloned again instead of being used directly, so the live paths never
        // share objects with it.
        flowPaths = capturedFlowPaths.ConvertAll(item => item.Clone());
        currentPath = capturedCurrentPath.Clone();
        currentPath.Clear(false);

        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            flowPaths[i].ReDrawPath();
        }

        // The snapshot is dropped after use, so a second Undo does nothing until another broken
        // path is captured.
        capturedFlowPaths = null;
        capturedCurrentPath = null;

        if (mode == MODE.DAILYPUZZLE)
        {
            Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
            Scene.SendMessage<DailyPuzzlePlaySceneHandler>("SetUndoButton", false, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Scene.SendMessage<PlaySceneHandler>("SetPlayInfoText", null, SendMessageOptions.DontRequireReceiver);
            Scene.SendMessage<PlaySceneHandler>("SetUndoButton", false, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Adds a move only when the touched cell's path number differs from the last counted one. For
    /// example, touching paths 3, 3 and then 5 gives counts 1, 1 and 2. The first touch after a
    /// reset always counts.
    /// </summary>
    void CalculateMoveCount(Hexagon hexa)
    {
        if (prevHexagon == null)
        {
            MoveCount++;
            prevHexagon = hexa;
        }
        else if (hexa.Num != prevHexagon.Num)
        {
            MoveCount++;
            prevHexagon = hexa;
        }
    }

    /// <summary>
    /// Reports whether a path with the same Num is already in capturedHintPaths.
    /// </summary>
    bool IsAlreadyUsedHintPath(FlowPath path)
    {
        bool isExist = false;
        for (int i = 0; i < capturedHintPaths.Count; i++)
        {
            if (capturedHintPaths[i].Num == path.Num)
            {
                isExist = true;
                break;
            }
        }

        return isExist;
    }

    /// <summary>
    /// Counts the complete paths in flowPaths, skipping null entries.
    /// </summary>
    int GetConnectedFlowCount()
    {
        int sum = 0;
        for (int i = 0; i < flowPaths.Count; i++)
        {
            if (flowPaths[i] == null)
            {
                continue;
            }

            if (flowPaths[i].IsComplete)
            {
                sum++;
            }
        }

        return sum;
    }

    /// <summary>
    /// Calls UseHint once for each flow path. Each call fixes at most one path, and calls after the
    /// board is clear return at once.
    /// </summary>
    public void AutoHint()
    {
        for (int i = 0; i < flowPaths.Count; i++)
        {
            UseHint();
        }
    }

    /// <summary>
    /// Rotates the dot and letter visuals by angle on every path and on block, river and cloud
    /// cells. Cross and plain cells are not included.
    /// </summary>
    public void RotateDotAndLetter(float angle)
    {
        for (int i = 0; i < flowPaths.Count; i++)
        {
            flowPaths[i].RotateDotAndLetter(angle);
        }

        for (int i = 0; i < blockHexagons.Count; i++)
        {
            blockHexagons[i].RotateDotAndLetter(angle);
        }

        for (int i = 0; i < riverHexagons.Count; i++)
        {
            riverHexagons[i].RotateDotAndLetter(angle);
        }

        for (int i = 0; i < cloudHexagons.Count; i++)
        {
            cloudHexagons[i].RotateDotAndLetter(angle);
        }
    }

    /// <summary>
    /// Hides the cell under the pointer and adds it to deActiveHexagons once. The neighbour links
    /// are then rebuilt so that IsInvalidHexagon cuts the cell off from its neighbours.
    /// </summary>
    public void DeActivateHexagon()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.gameObject.activeSelf)
            {
                hexa.GetComponent<Renderer>().enabled = false;
                if (deActiveHexagons.Contains(hexa) == false)
                {
                    deActiveHexagons.Add(hexa);
                }
            }
        }

        // The rebuild runs even when the raycast hit nothing.
        UpdateHexagonNeighbours();
    }

    /// <summary>
    /// Shows the clicked cell again and removes it from deActiveHexagons, then rebuilds the
    /// neighbour links. The Count check only skips the work when no cell is hidden.
    /// </summary>
    public void ActivateHexagon()
    {
        Vector3 position = Input.mousePosition;
        Ray ray = cam.ScreenPointToRay(position);
        RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);

        if (hit.collider != null)
        {
            Hexagon hexa = hit.transform.GetComponent<Hexagon>();

            if (hexa == null)
            {
                return;
            }

            if (hexa.gameObject.activeSelf && deActiveHexagons.Count > 0)
            {
                Debug.Log("active : " + hexa.GetLogicalPosition());
                hexa.GetComponent<Renderer>().enabled = true;
                deActiveHexagons.Remove(hexa);
            }
        }

        UpdateHexagonNeighbours();
    }

    /// <summary>
    /// Restores the most recently hidden cell. List order is insertion order, so repeated calls
    /// undo the hides in reverse, last in, first out.
    /// </summary>
    public void ActivateHexagonByUndo()
    {
        if (deActiveHexagons.Count > 0)
        {
            int idx = deActiveHexagons.Count - 1;
            Debug.Log("active : " + deActiveHexagons[idx].GetLogicalPosition());
            deActiveHexagons[idx].GetComponent<Renderer>().enabled = true;
            deActiveHexagons.RemoveAt(idx);
        }

        UpdateHexagonNeighbours();
    }

    /// <summary>
    /// True when Width is even. Every column then has Height cells; otherwise the odd columns lose
    /// their top slot.
    /// </summary>
    public bool isEvenBoard;
    /// <summary>
    /// Builds a blank board of the given size with no cell kinds and no dots. Old routes are
    /// cleared with Clear(true), transport defaults to index 0 with automatic colour, and the cells
    /// and links are rebuilt as LoadLevel does.
    /// </summary>
    public void MakeEmptyBoard(int _width, int _height)
    {
        currentLevel = new Data.Level();

        deActiveHexagons = new List<Hexagon>();
        blockHexagons = new List<Hexagon>();
        crossHexagons = new List<Hexagon>();
        riverHexagons = new List<Hexagon>();
        cloudHexagons = new List<Hexagon>();

        currentLevel.width = _width;
        currentLevel.height = _height;

        Width = _width;
        Height = _height;
        hexagons = null;
        hexagons = new Hexagon[Width][];

        defaults = null;
        defaults = new GameObject[Width][];

        // Sets the editor defaults: the first transport with colour chosen automatically by
        // SetHexagonPath.
        transportIndex = 0;
        transportColor = -1;

        if (Width % 2 == 0)
        {
            isEvenBoard = true;
        }
        else
        {
            isEvenBoard = false;
        }

        MoveCount = 0;
        TotalHexagonCount = 0;

        // Old paths are cleared before the list is replaced, so their drawings do not stay on
        // screen.
        if (flowPaths != null)
        {
            for (int i = 0; i < flowPaths.Count; i++)
            {
                if (flowPaths[i] == null)
                {
                    continue;
                }

                flowPaths[i].Clear(true);
            }
        }

        flowPaths = new List<FlowPath>();
        currentPath = new FlowPath();

        // The new level has no cell lists, so DrawHexagon creates every slot as a plain, counted
        // cell.
        DrawHexagon();

        UpdateHexagonNeighbours();
    }

    /// <summary>
    /// Returns true when (x, y) is in the level's deactivated cell list. A missing level or list
    /// means false.
    /// </summary>
    bool IsDeActiveHexagon(int x, int y)
    {
        if (currentLevel == null)
        {
            return false;
        }

        var deActives = currentLevel.deActiveCells;

        if (deActives == null || deActives.points == null)
        {
            return false;
        }

        for (int i = 0; i < deActives.points.Length; i++)
        {
            if (x == deActives.points[i][0] && y == deActives.points[i][1])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when (x, y) is in the level's block cell list. A missing level or list means
    /// false.
    /// </summary>
    bool IsBlockHexagon(int x, int y)
    {
        if (currentLevel == null)
        {
            return false;
        }

        var blocks = currentLevel.blockCells;

        if (blocks == null || blocks.points == null)
        {
            return false;
        }

        for (int i = 0; i < blocks.points.Length; i++)
        {
            if (x == blocks.points[i][0] && y == blocks.points[i][1])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A slot cannot be used when it is missing, hidden (renderer off) or blocked. The caller must
    /// keep x and y inside the array bounds, because the index is not checked here.
    /// </summary>
    bool IsInvalidHexagon(int x, int y)
    {
        if (hexagons[x][y] == null || hexagons[x][y].GetComponent<Renderer>().enabled == false || hexagons[x][y].block.activeSelf)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists the cells the solver may step to from h while routing the path numbered num. A
    /// transfer cell is allowed if it carries num and has no route for num yet. Other cells are
    /// allowed only if no route passes through them, with extra rules for crosses and for dots.
    /// </summary>
    List<Hexagon> GetAllNeighbours(Hexagon h, int num, Hexagon.TRANSPORT beginTransport, Hexagon prevH)
    {
        Vector2 position = h.GetLogicalPosition(); // 현재 node 위치
        int x = (int)position.x ;
        int y = (int)position.y ;

        List<Hexagon> result = new List<Hexagon>();

        // For an even column the side neighbours are at rows y and y - 1, and for an odd column at
        // rows y and y + 1. For example, from (2,3) the solver tries (1,3), (1,2), (3,3) and
        // (3,2).
        int col = x % 2 == 0 ? -1 : 1;

        int colUp = y + col;

        // Null slots, such as the missing top of odd columns, reach this filter and are dropped.
        var act = new System.Action<Hexagon> ( c =>        {
            if (c != null)
            {
                if (c.type == Hexagon.TYPE.TRANSFER)
                {
                    if (c.transfer.IsNum(num) && c.transfer.IsHasPass(num) == false)
                    {
                        result.Add(c);
                    }
                }
                else if (c.HasPass == false)
                {
                    // An empty cross cell is always allowed. An occupied one is allowed only if
                    // the axis being entered shows none of its line objects, so each axis holds at
                    // most one route.
                    if (c.type == Hexagon.TYPE.CROSS)
                    {
                        if (c.Count() > 0)
                        {
                            if (c.IsOnCross(h))
                            {
                                if (c.crossStart.activeSelf == false && c.crossLine.activeSelf == false)
                                {
                                    result.Add(c);
                                }
                            }
                            else
                            {
                                if (c.round60.activeSelf == false && c.round120.activeSelf == false && c.line.activeSelf == false)
                                {
                                    result.Add(c);
                                }
                            }
                        }
                        else
                        {
                            result.Add(c);
                        }
                    }
                    else if (c.IsMovable(beginTransport, prevH, h))
                    {
                        // A non-cross cell that IsMovable accepts is allowed if it has no dot or
                        // has this path's own dot, so the target dot is reachable but foreign dots
                        // are not.
                        if (c.hasDot == false || c.Num == num)
                        {
                            result.Add(c);
                        }
                    }
                }
            }
        });

        // UP
        if (y < Height - 1)
            if (deActiveHexagons.Contains(hexagons[x][y + 1]) == false)
                act(hexagons[x][y + 1]);

        // DOWN
        if (y > 0)
            if (deActiveHexagons.Contains(hexagons[x][y - 1]) == false)
                act(hexagons[x][y - 1]);

        // The side neighbours are checked only when the column exists, and colUp is checked to be
        // inside the rows.
        if (x > 0)
        {
            if (deActiveHexagons.Contains(hexagons[x - 1][y]) == false)
                act(hexagons[x - 1][y]);

            if (colUp < Height && colUp >= 0)
                if (deActiveHexagons.Contains(hexagons[x - 1][colUp]) == false)
                    act(hexagons[x - 1][colUp]);
        }

        if (x < Width - 1)
        {
            if (deActiveHexagons.Contains(hexagons[x + 1][y]) == false)
                act(hexagons[x + 1][y]);

            if (colUp < Height && colUp >= 0)
                if (deActiveHexagons.Contains(hexagons[x + 1][colUp]) == false)
                    act(hexagons[x + 1][colUp]);
        }

        return result;
    }

    /// <summary>
    /// Runs the PathFind search from one dot to the other. Every step costs 1, the estimate is the
    /// straight-line distance in grid coordinates, and neighbours come from GetAllNeighbours with
    /// the start cell's path number and transport.
    /// </summary>
    IEnumerable<Hexagon> FindPath(Hexagon from, Hexagon to)
    {
        Func<Hexagon, Hexagon, float> distance = (node1, node2) =>
        {
            return 1;
        };

        Func<Hexagon, float> estimate = t =>
        {
            return Vector2.Distance(t.GetLogicalPosition(), to.GetLogicalPosition());
        };

        return PathFind.PathFind.FindPath<Hexagon>(
                from,
                to,
                distance,
                estimate,
                (t, pt) => GetAllNeighbours(t, from.Num, from.transport, pt));
    }

    /// <summary>
    /// Solves the board from its current state. Each incomplete path with both dots becomes a
    /// two-point routing request, and each complete path keeps its full cell list, so its cells
    /// stay where they are. Returns true when some ordering routes everything.
    /// </summary>
    public bool Solve(Action callback = null)
    {
        List<Data.Path> paths = new List<Data.Path>();

        foreach (var flow in flowPaths)
        {
            if (flow.IsComplete == false)
            {
                Data.Path path = new Data.Path();
                path.points = new byte[2][];

                var start = flow.GetStartHexagon();
                var end = flow.GetEndHexagon();
                // A path with one dot placed has no pair to route yet.
                if (end == null) continue;

                Vector2 s = start.GetLogicalPosition();
                Vector2 e = end.GetLogicalPosition();

                // A route must not start on a transfer cell, so the request is flipped to run from
                // the other dot.
                if (start.type == Hexagon.TYPE.TRANSFER)
                {
                    path.points[0] = new byte[] { (byte)e.x, (byte)e.y };
                    path.points[1] = new byte[] { (byte)s.x, (byte)s.y };
                }
                else
                {
                    path.points[0] = new byte[] { (byte)s.x, (byte)s.y };
                    path.points[1] = new byte[] { (byte)e.x, (byte)e.y };
                }
                paths.Add(path);
            }
            else
            {
                // A finished path is passed with all its cells. Solve skips anything that is not
                // exactly two points long, so the route stays in place and blocks other routes.
                Data.Path path = new Data.Path();
                path.points = flow.GetHexagonListToByteArray();
                paths.Add(path);
            }
        }

        return Solve(paths.ToArray(), callback);
    }

    /// <summary>
    /// Tries every ordering of the requests, because a route found early can block one found later.
    /// Within an order, each two-point request is routed and committed with FixPath, and the order
    /// stops at the first failure. The number of orders is n!, for example 720 for six paths, and
    /// complete paths are included in that count.
    /// </summary>
    bool Solve(Data.Path[] paths, Action callback = null)
    {
        foreach (var permut in Permutation(paths))
        {
            bool solved = true;
            foreach (var path in permut)
            {
                // Only two-point entries are routed. A finished path that is exactly two cells
                // long also has two points and is routed again.
                if (path.points.Length != 2)
                    continue;

                byte[][] points = path.points;

                int length = points.Length - 1;

                Hexagon from, to;
                from = hexagons[points[0][0]][points[0][1]];
                to = hexagons[points[length][0]][points[length][1]];

                int num = from.Num;
                var found = FindPath(from, to);
                if (found != null)
                {
                    List<Hexagon> hexas = new List<Hexagon>();

                    foreach (var item in found)
                    {
                        hexas.Add(item);
                    }

                    // Found routes are reversed when they start on a transfer, and are added to
                    // the path of the start cell's number, read before routing began.
                    hexas = GetHexagons(hexas);
                    FlowPath flow = GetFlowPath(num);
                    foreach (var item in hexas)
                    {
                        flow.Add(item);
                    }

                    flow.FixPath();
                }
                else
                {
                    solved = false;
                    break; 
                }
            }

            if (solved)
            {
                Debug.Log("solved");

                if (callback != null)
                {
                    callback();
                }

                return true;
            }

            // A failed order leaves partial routes behind. Clearing the paths it routes gives the
            // next order a clean board; finished paths stay. The callback runs after each failed
            // order as well as on success.
            foreach (var path in paths)
            {
                if (path.points.Length == 2)
                    GetFlowPath(hexagons[path.points[0][0]][path.points[0][1]]).Clear(false);
            }

            if (callback != null)
            {
                callback();
            }
        }

        return false;
    }

    /// <summary>
    /// Yields every ordering of array by picking each element first and permuting the rest, so n
    /// items give n! arrays. For example, a, b, c gives abc, acb, bac, bca, cab, cba. An empty
    /// array yields one empty array.
    /// </summary>
    [System.Diagnostics.DebuggerHidden]
    IEnumerable<T[]> Permutation<T>(T[] array)
    {
        if (array.Length == 0)
        {
            yield return new T[0];
            yield break;
        }
        else
        {
            for (int pick = 0; pick < array.Length; pick++)
            {
                var item = array[pick];
                // Items are skipped by position, not by value, so equal items still produce
                // separate orderings. Orders are produced lazily, so Solve stops generating them
                // after the first success.
                IEnumerable<T> rest = array.Where((p, i) => i != pick);
                foreach (var restPermuted in Permutation(rest.ToArray()))
                {
                    yield return new[] { item }.Concat(restPermuted).ToArray();
                }
            }
        }
    }
}
