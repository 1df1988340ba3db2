/*
 * Static helpers for a hexagon board of transport lines. They map a transport and color index to
 * sprite postfixes, flat dot indexes and connect sounds, and place the board and bottom UI around
 * an ad banner. They also compute hex cell positions and counts and rate a finished level with
 * stars. GetMaxColor, GetSpritePostFixByColorIndex and ConstData.GetColor share one color index
 * order per transport, and GetDot relies on GetMaxColor to split a flat index.
 * GetBannerHeightInWorld feeds ReArrangeBottomUI, and a banner height passed to GetBoardRatio
 * shrinks the playing area.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;

using PriveLio.Diagnostics;
using PriveLio;

using SeltaVex;

public static class CommonFunc
{
    public static void SetItemSprite(tk2dBaseSprite _sprite, string spriteName)
    {
        int sid = _sprite.GetSpriteIdByName(spriteName);
        _sprite.spriteId = sid;
    }

    /// <summary>
    /// Any transport not listed, including the enum's LENGTH marker, has no colors, so it adds
    /// nothing to GetDot's running total.
    /// </summary>
    public static int GetMaxColor(Hexagon.TRANSPORT transport)
    {
        // max color count of transport
        if (transport == Hexagon.TRANSPORT.TRAIN)
            return 4;
        if (transport == Hexagon.TRANSPORT.TRAM)
            return 2;
        if (transport == Hexagon.TRANSPORT.BUS)
            return 2;
        if (transport == Hexagon.TRANSPORT.TAXI)
            return 2;
        if (transport == Hexagon.TRANSPORT.CRUISE)
            return 2;
        if (transport == Hexagon.TRANSPORT.AIRLINER)
            return 2;

        return 0;
    }

    public static string GetSpritePostFixByColorIndex(Hexagon.TRANSPORT transport, int colorIndex)
    {
        // Returned for an unlisted transport or for a color index past that transport's
        // GetMaxColor count.
        string spritePostfix = "_lightgrey";

        if (transport == Hexagon.TRANSPORT.TRAIN)
        {
            if (colorIndex == 0)
                spritePostfix = "_red";
            else if (colorIndex == 1)
                spritePostfix = "_orange";
            else if (colorIndex == 2)
                spritePostfix = "_grey";
            else if (colorIndex == 3)
                spritePostfix = "_green";
            return spritePostfix;
        }
        if (transport == Hexagon.TRANSPORT.TRAM)
        {
            if (colorIndex == 0)
                spritePostfix = "_blue";
            else if (colorIndex == 1)
                spritePostfix = "_yellowgreen";
            return spritePostfix;
        }
        if (transport == Hexagon.TRANSPORT.BUS)
        {
            if (colorIndex == 0)
                spritePostfix = "_khaki";
            else if (colorIndex == 1)
                spritePostfix = "_indigo";
            return spritePostfix;
        }
        if (transport == Hexagon.TRANSPORT.TAXI)
        {
            if (colorIndex == 0)
                spritePostfix = "_yellow";
            else if (colorIndex == 1)
                spritePostfix = "_darkgrey";
            return spritePostfix;
        }
        if (transport == Hexagon.TRANSPORT.CRUISE)
        {
            if (colorIndex == 0)
                spritePostfix = "_brown";
            else if (colorIndex == 1)
                spritePostfix = "_purple";
            return spritePostfix;
        }
        if (transport == Hexagon.TRANSPORT.AIRLINER)
        {
            if (colorIndex == 0)
                spritePostfix = "_skyblue";
            else if (colorIndex == 1)
                spritePostfix = "_pink";
            return spritePostfix;
        }

        return spritePostfix;
    }

    public static string GetSpritePostFix(Hexagon.TRANSPORT transport)
    {
        // Bus and taxi share the road sprite, and an unlisted transport falls back to the train
        // sprite.
        string spritePostfix = "_train";

        if (transport == Hexagon.TRANSPORT.TRAIN)
            spritePostfix = "_train";
        else if (transport == Hexagon.TRANSPORT.TRAM)
            spritePostfix = "_tram";
        else if (transport == Hexagon.TRANSPORT.BUS)
            spritePostfix = "_road";
        else if (transport == Hexagon.TRANSPORT.TAXI)
            spritePostfix = "_road";
        else if (transport == Hexagon.TRANSPORT.CRUISE)
            spritePostfix = "_ship";
        else if (transport == Hexagon.TRANSPORT.AIRLINER)
            spritePostfix = "_airplane";

        return spritePostfix;
    }

    /// <summary>
    /// Splits a flat dot index into transport slot t and color c by adding each transport's color
    /// count from enum value 1 until the running total passes the index; t is the enum value minus
    /// one. Example with 4 colors at value 1 and 2 at value 2: index 5 gives totals 4 then 6, stops
    /// at i = 2, so t = 1 and c = 2 - (6 - 5) = 1.
    /// </summary>
    public static Data.Dot GetDot(int index)
    {
        Data.Dot dot = new Data.Dot();
        int tmpCount = 0;
        int maxColor = 0;
        int colorIndex = 0;
        for (int i = 1; i < (int)Hexagon.TRANSPORT.LENGTH; i++)
        {
            maxColor = CommonFunc.GetMaxColor((Hexagon.TRANSPORT)i);
            tmpCount += maxColor;
            if (index <= tmpCount - 1)
            {
                dot.t = i - 1;
                break;
            }
        }

        // When the index is at or past the sum of all color counts the loop never breaks, t keeps
        // its default and c is computed from the last transport's count.
        dot.c = maxColor - (tmpCount - index);

        return dot;
    }

    public static void AbandonUsingGameObject(string name)
    {
        List<GameObject> objects = BMPool.GetUsingItems(name);

        foreach (GameObject go in objects)
        {
            BMPool.Abandon(go);
        }
    }

    /// <summary>
    /// Number of decimal digits in the hint count, e.g. 12 gives 2 and 0 gives 1; a negative count
    /// also gives 1.
    /// </summary>
    public static int GetHintDigit()
    {
        int count = PriveLio.Wallet.GetItemCount("Hint");

        if (count >= 0)
        { return count.ToString().Length; }

        return 1;
    }

    public static float GetBannerHeightInWorld(GameObject go, float _offsetMilli = 0.0f)
    {
        Camera cam = Scene.FindCameraForObject(go);
        // When no camera is found the main camera is used; without it the result is 0, so callers
        // lay out as if no banner were shown.
        if (cam == null)
        {
            Debug.Log("camera not found. use mainCamera");
            cam = Camera.main;
            Debugger.Assert(cam != null, "mainCamera is null");
            if (cam == null) return 0f;
        }

        // The banner's pixel height is converted to world units with the same camera as the
        // millimeter offset, so both terms share one scale.
        float offset = SeltaVex.BMTool.ConvertMillimeterToWorldLength(cam, _offsetMilli);
        float bannerSizeInPixel = 0;

        bannerSizeInPixel = AdManager.GetBannerHeightInPixel();

        float value = BMTool.ConvertPixelToWorldLength(cam, bannerSizeInPixel) + offset;

        return value;
    }

    /// <summary>
    /// Resets t to its parent's origin, then, only when a banner takes space, lifts it to half the
    /// banner height plus 0.15; a banner 1.0 world units tall puts it at y = 0.65.
    /// </summary>
    public static void ReArrangeBottomUI(GameObject go, Transform t)
    {
        t.localPosition = new Vector3(0f, 0f, 0f);

        float height = 0f;

        height = GetBannerHeightInWorld(go, 0f);

        if (height > 0f)
            t.SetLocalPositionY(height / 2.0f + 0.15f);
    }

    /// <summary>
    /// Logs a purchase under a screen name built from the upper-cased package name and level
    /// number, e.g. package "city" at level 12 gives "CITY_12"; with no current package, or one
    /// with an empty name, the active scene's name is used.
    /// </summary>
    public static void SendDWATTCustomEvent(string itemId)
    {
        string packageName = string.Empty;
        if (DataContainer<Data.Root>.Data.currentPackage != null)
        {
            packageName = DataContainer<Data.Root>.Data.currentPackage.name.ToUpper();
        }

        string screenName = string.Empty;
        if (packageName != string.Empty)
        {
            screenName = string.Format("{0}_{1}", packageName,
                DataContainer<Data.Root>.Data.currentLevelNumber);
        }
        else
        {
            screenName = Scene.CurrentScene().name;
        }

        DWATTHelper.logEvent("BUY_ITEM", new object[] { screenName, itemId });
    }

    /// <summary>
    /// Fits the board into 95% of the camera width and into the camera height less the banner and
    /// the fixed top and bottom bars (2 + 2 + 2.5 = 6.5 units), taking the smaller ratio so both
    /// fit. Example: a 10 by 20 view with a 1 unit banner leaves 9.5 by 12.5; a 5 by 5 board gives
    /// ratios 1.9 and 2.5, so 1.9 is returned.
    /// </summary>
    public static float GetBoardRatio(float boardWidth, float boardHeight, float bannerHeight)
    {
        Camera cam = Scene.SceneCamera;
        tk2dCamera t2cam = cam.gameObject.GetComponent<tk2dCamera>();
        Rect cameraRect = t2cam.ScreenExtents;

        float camHeight = cameraRect.height;
        float camWidth = cameraRect.width * 0.95f;
        float playHeight = camHeight - bannerHeight - ConstData.PLAY_TOP_HEIGHT1 - ConstData.PLAY_TOP_HEIGHT2 - ConstData.PLAY_BOTTOM_HEIGHT;

        float xRatio = camWidth / boardWidth;
        float yRatio = playHeight / boardHeight;

        float retRatio = 1f;

        if (xRatio > yRatio)
        {
            retRatio = yRatio;
        }
        else
        {
            retRatio = xRatio;
        }

        return retRatio;
    }

    /// <summary>
    /// Treats offset.width and offset.height as end coordinates, so the extents are width - x and
    /// height - y, and returns half of each extent in hex units times ratio; sign times absolute
    /// value is the extent itself. Example: x = 1, width = 5, y = 0, height = 3 gives x = 2 * ratio
    /// and y = 3 * 0.868 * 0.5 = 1.302 * ratio.
    /// </summary>
    public static Vector3 GetBoardRootPosition(Rect offset, float ratio, bool isRotate)
    {
        Vector3 offsetVector = Vector3.zero;
        float boardWidth = offset.width - offset.x;
        float boardHeight = offset.height - offset.y;
        float boardWidthSign = (boardWidth == 0) ? 0 : Mathf.Sign(boardWidth);
        float boardHeightSign = (boardHeight == 0) ? 0 : Mathf.Sign(boardHeight);

        if (isRotate == false)
        {
            offsetVector.x = boardWidthSign * (Mathf.Abs(boardWidth) * (ConstData.HEXAGON_WIDTH)) * 0.5f * ratio;
            offsetVector.y = boardHeightSign * (Mathf.Abs(boardHeight) * (ConstData.HEXAGON_HEIGHT)) * 0.5f * ratio;
        }
        else
        {
            // Rotated, the height extent drives x and the width extent drives a negated y, a
            // quarter turn of the board.
            offsetVector.x = boardHeightSign * (Mathf.Abs(boardHeight) * (ConstData.HEXAGON_WIDTH)) * 0.5f * ratio;
            offsetVector.y = -boardWidthSign * (Mathf.Abs(boardWidth) * (ConstData.HEXAGON_HEIGHT)) * 0.5f * ratio;
        }

        return offsetVector;
    }

    public static void PlayConnect(Hexagon.TRANSPORT transport)
    {
        // Transports with no case play no sound.
        switch (transport)
        {
            case Hexagon.TRANSPORT.AIRLINER:
                BMSoundHelper.Play("connect_air", false, 1);
                break;
            case Hexagon.TRANSPORT.BUS:
                BMSoundHelper.Play("connect_bus", false, 1);
                break;
            case Hexagon.TRANSPORT.TRAIN:
                BMSoundHelper.Play("connect_metro", false, 1);
                break;
            case Hexagon.TRANSPORT.TAXI:
                BMSoundHelper.Play("connect_taxi", false, 1);
                break;
            case Hexagon.TRANSPORT.TRAM:
                BMSoundHelper.Play("connect_tram", false, 1);
                break;
            case Hexagon.TRANSPORT.CRUISE:
                BMSoundHelper.Play("connect_cruise", false, 1);
                break;

        }
    }

    /// <summary>
    /// Columns sit 0.75 hex widths apart and odd columns are raised half a hex height so
    /// neighbouring columns interlock; x = 3, y = 2 gives (2.25, 0.434 + 1.736 = 2.17, 0).
    /// </summary>
    public static Vector3 GetPos(int x, int y)
    {
        Vector3 ret = Vector3.zero;

        if (x % 2 == 0)
        {
            ret = new Vector3(x * ConstData.HEXAGON_WIDTH * 0.75f, y * ConstData.HEXAGON_HEIGHT, 0);
        }
        else
        {
            ret = new Vector3(x * ConstData.HEXAGON_WIDTH * 0.75f, ConstData.HEXAGON_HEIGHT * 0.5f + y * ConstData.HEXAGON_HEIGHT, 0);
        }

        return ret;
    }

    /// <summary>
    /// Counts playable cells: each cell of the board shape that is in neither the deactivated nor
    /// the blocked point list, where each point is an [x, y] pair. A point listed twice still
    /// removes only one cell, since each cell is checked once.
    /// </summary>
    public static int GetActiveCellCount(Data.Level level)
    {
        int width = level.width;
        int height = level.height;

        int activeCount = 0;
        bool isOddWidth = (width % 2 == 1);
        for (int x = 0; x < width; x++)
        {
            // With an odd width, odd columns are one cell shorter; width 3 and height 4 give
            // columns of 4, 3 and 4 cells, 11 in all, while an even width keeps every column at
            // full height.
            int realHeight = height + ((isOddWidth && x % 2 == 1) ? -1 : 0);
            for (int y = 0; y < realHeight; y++)
            {
                bool isDeActivePoint = false;
                bool isBlockPoint = false;
                if (level.deActiveCells != null && level.deActiveCells.points != null && level.deActiveCells.points.Length > 0)
                {
                    for (int i = 0; i < level.deActiveCells.points.Length; i++)
                    {
                        int deActiveX = level.deActiveCells.points[i][0];
                        int deActiveY = level.deActiveCells.points[i][1];
                        if (x == deActiveX && y == deActiveY)
                        {
                            isDeActivePoint = true;
                            break;
                        }
                    }
                }
                if (level.blockCells != null && level.blockCells.points != null && level.blockCells.points.Length > 0)
                {
                    for (int i = 0; i < level.blockCells.points.Length; i++)
                    {
                        int blockX = level.blockCells.points[i][0];
                        int blockY = level.blockCells.points[i][1];
                        if (x == blockX && y == blockY)
                        {
                            isBlockPoint = true;
                            break;
                        }
                    }
                }


                if (isDeActivePoint == false && isBlockPoint == false)
                    activeCount++;
            }
        }
        return activeCount;
    }

    /// <summary>
    /// Same board shape as GetActiveCellCount with nothing excluded.
    /// </summary>
    public static int GetBoardCellCount(int width, int height)
    {
        int boardCount = 0;
        bool isOddWidth = (width % 2 == 1);
        for (int x = 0; x < width; x++)
        {
            int realHeight = height + ((isOddWidth && x % 2 == 1) ? -1 : 0);
            for (int y = 0; y < realHeight; y++)
            {
                boardCount++;
            }
        }
        return boardCount;
    }

    /// <summary>
    /// No recorded paths gives 0 stars. Otherwise, with a best move count of 10, 10 or more paths
    /// give 3, 8 paths give 2 since round(10.4) = 10, and 7 give 1 since round(9.1) = 9.
    /// </summary>
    public static int CalculateStarCount(Data.Level lv)
    {
        int retCount = 0;
        int bestMove = lv.record.bestMoveCount;
        if (lv.paths == null || lv.paths.Length <= 0)
            return retCount;

        int userMoveCount = lv.paths.Length;
        if (userMoveCount >= bestMove)
            retCount = 3;
        else if ((int)Mathf.Round(userMoveCount * 1.3f) >= bestMove)
            retCount = 2;
        else
            retCount = 1;
        return retCount;
    }

}
