/*
 * Holds game-wide constants and lookup tables: dot and hint counts, animation times, the tutorial
 * key, hex cell geometry, layout bar heights, color tables, praise sentences, dot sound names and
 * the six hex directions. GetColor uses the same per-transport color index order as CommonFunc's
 * sprite postfix mapping, and its colors also make up packageColors.
 */
using UnityEngine;
using SeltaVex;
using PriveLio.Diagnostics;
using PriveLio;

public static class ConstData
{
	//==============================
	// Game setting
	//==============================
	public const int MAX_DOT_COUNT = 14;
	public const int LEVEL_CLEAR_BONUS_HINT = 3;

	//==============================
	// Animation
	//==============================
	public const int HINT_ANIMATION_TIME = 30;
	public const int DOT_ANIMATION_TIME = 30;
	public const int BUBBLE_ANIMATION_TIME = 5;

	//==============================
	// Tutorial
	//==============================
	public const string FINISH_TUTORIAL_KEY = "FINISH_TUTORIAL";

	//==============================
	// Position
	//==============================
	public const float HEXAGON_WIDTH = 1f;
	/// <summary>
	/// Height of one hex relative to HEXAGON_WIDTH; CommonFunc.GetPos steps rows by it and columns
	/// by 0.75 of the width.
	/// </summary>
	public const float HEXAGON_HEIGHT = 0.868f;

	public const float HEXAGON_SCALE = 0.2835f;
	/// <summary>
	/// These two top bars and the bottom bar, in world units, are subtracted together with the
	/// banner from the camera height in CommonFunc.GetBoardRatio.
	/// </summary>
	public const float PLAY_TOP_HEIGHT1 = 2f;
	public const float PLAY_TOP_HEIGHT2 = 2f;
	public const float PLAY_BOTTOM_HEIGHT = 2.5f;

    /// <summary>
    /// Fourteen colors with the same RGB values GetColor returns, listed as train 0 to 3, then
    /// tram, bus, taxi, cruise and airliner 0 and 1; the count equals MAX_DOT_COUNT and the sum 4 +
    /// 2 + 2 + 2 + 2 + 2 of CommonFunc.GetMaxColor.
    /// </summary>
    public static Color[] packageColors = new Color[]
        {
            new Color(209/255f, 0/255f, 3/255f), new Color(255/255f, 85/255f, 0/255f), new Color(119/255f, 119/255f, 119/255f), 
            new Color( 27/255f, 136/255f, 106/255f), new Color( 52/255f, 87/255f, 198/255f), new Color( 124/255f, 193/255f, 86/255f),
            new Color( 105/255f, 99/255f, 0/255f), new Color( 44/255f, 47/255f, 126/255f), new Color( 235/255f, 173/255f, 19/255f),
            new Color( 40/255f, 40/255f, 40/255f), new Color( 146/255f, 92/255f, 35/255f), new Color( 130/255f, 57/255f, 167/255f),
            new Color( 98/255f, 165/255f, 181/255f), new Color( 255/255f, 118/255f, 132/255f),
        };

    /// <summary>
    /// Nineteen colors, a table separate from packageColors and GetColor.
    /// </summary>
    public static Color[] notFillColors = new Color[]
        {
            new Color( 0.48f, 0.18f, 0.16f), new Color( 0.1f, 0.41f, 0.15f), new Color( 0.56f, 0.49f, 0.16f), 
            new Color( 0.39f, 0.15f, 0.53f), new Color( 0.07f, 0.29f, 0.44f), new Color( 0.33f, 0.21f, 0.15f),
            new Color( 0.34f, 0.36f, 0.38f), new Color( 0.28f, 0.35f, 0.15f), new Color( 0.15f, 0.24f, 0.57f),
            new Color( 0.57f, 0.26f, 0.13f), new Color( 0.04f, 0.45f, 0.46f), new Color( 0.53f, 0.21f, 0.38f),
            new Color( 0.33f, 0.21f, 0.6f), new Color( 0.44f, 0.08f, 0.14f), new Color( 0.05f, 0.31f, 0.25f),
            new Color( 0.16f, 0.15f, 0.47f), new Color( 0.27f, 0.4f, 0.2f), new Color( 0.11f, 0.13f, 0.16f),
            new Color( 0.51f, 0.24f, 0.12f),
        };

    public static string[] clearSentence = new string[]
        {"NICE WORK!", "CRAZY GOOD!", "THUMBS UP!", "BODACIOUS!", "AWESOME!", "FANTASTIC!", "BEAUTIFUL!", "SUPER!", "AMAZING!", "MARVELLOUS!", "WONDERFUL!", "GORGEOUS!", "BRAVO!", "BRILLIANT!", "DELIGHTFUL!"};

    public static string[] startSentence = new string[]
        {"START!", "Let's Do it!"};

    /// <summary>
    /// Unlisted transports and indexes past a transport's color count keep the light grey default,
    /// just as CommonFunc.GetSpritePostFixByColorIndex falls back to "_lightgrey".
    /// </summary>
    public static Color GetColor(Hexagon.TRANSPORT transport, int colorIndex)
    {
        Color value = new Color(213/255f, 213/255f, 213/255f);
        if (transport == Hexagon.TRANSPORT.TRAIN)
        {
            if (colorIndex == 0)
                value = new Color(209/255f, 0/255f, 3/255f);
            else if (colorIndex == 1)
                value = new Color(255/255f, 85/255f, 0/255f);
            else if (colorIndex == 2)
                value = new Color(119/255f, 119/255f, 119/255f);
            else if (colorIndex == 3)
                value = new Color(27/255f, 136/255f, 106/255f);
            return value;
        }
        if (transport == Hexagon.TRANSPORT.TRAM)
        {
            if (colorIndex == 0)
                value = new Color(52/255f, 87/255f, 198/255f);
            else if (colorIndex == 1)
                value = new Color( 124/255f, 193/255f, 86/255f);
            return value;
        }
        if (transport == Hexagon.TRANSPORT.BUS)
        {
            if (colorIndex == 0)
                value = new Color( 105/255f, 99/255f, 0/255f);
            else if (colorIndex == 1)
                value = new Color( 44/255f, 47/255f, 126/255f);
            return value;
        }
        if (transport == Hexagon.TRANSPORT.TAXI)
        {
            if (colorIndex == 0)
                value = new Color( 235/255f, 173/255f, 19/255f);
            else if (colorIndex == 1)
                value = new Color( 40/255f, 40/255f, 40/255f);
            return value;
        }
        if (transport == Hexagon.TRANSPORT.CRUISE)
        {
            if (colorIndex == 0)
                value = new Color( 146/255f, 92/255f, 35/255f);
            else if (colorIndex == 1)
                value = new Color( 130/255f, 57/255f, 167/255f);
            return value;
        }
        if (transport == Hexagon.TRANSPORT.AIRLINER)
        {
            if (colorIndex == 0)
                value = new Color( 98/255f, 165/255f, 181/255f);
            else if (colorIndex == 1)
                value = new Color( 255/255f, 118/255f, 132/255f);
            return value;
        }

        return value;

    }

    public static string[] dotSoundName = new string[]
        {
            "dot1", "dot2", "dot3"
        };

    /// <summary>
    /// Neighbour directions of a hex cell, numbered clockwise from up, so the opposite of any of
    /// the first six is (d + 3) % 6, e.g. RU (1) and LD (4); NONE marks no direction.
    /// </summary>
    public enum Dir
    {
        U = 0,      // up
        RU = 1,     // rightup
        RD = 2,     // rightdown
        D = 3,      // down
        LD = 4,     // leftdown
        LU = 5,     // leftup
        NONE = 6,
    };

}
