/*
 * Holds game-wide static state for the puzzle. The selected difficulty Mode picks a
 * columns-by-rows grid, and an optional piece limit falls back to that grid's cell count.
 * ServerIndex uses -1 for none. The last picture set alias and picture index are persisted through
 * SettingsManager. Every field size lookup goes through the one switch in GetFieldSize, where a
 * mode of -1 (the default argument) means the current Mode.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameState
{
    public static bool isStartedNewGame = false;

    public static bool ShowSpecialEventView
    {
        get { return false; }
        set { showSpecialEventView = value; }
    }
    private static bool showSpecialEventView = false;

    public static int Mode
    {
        get { return mode; }
        set { mode = value; }
    }
    private static int mode = 4;

    public static int PiecesLimit
    {
        // A limit below 1, such as the -1 restored by ResetPieciesLimit, counts as unset, so the
        // current mode's cell count is used instead; mode 4 gives 13 * 9 = 117.
        get { return piecesLimit < 1 ? _GetNumbersPiecesCount(mode) : piecesLimit; }
        set { piecesLimit = value; }
    }
    private static int piecesLimit = -1;

    public static Dictionary<int, string> NameDifficulty = new Dictionary<int, string>();
    public static int TotalModes = 6;
    public static bool IsLastGameFinished = false;

    public static bool IsBigFieldEnabled
    {
        // Modes 3 and above, from the 10 by 6 grid upward, count as big fields.
        get { return Mode >= 3; }
    }

    public static void ResetPieciesLimit()
    {
        piecesLimit = -1;
    }

    public static GameFieldSize GetPiecesCount(int gameMode)
    {
        return GetGameFieldSize(gameMode);
    }

    public static int _GetNumbersPiecesCount(int gameMode)
    {
        GameFieldSize size = GetGameFieldSize(gameMode);
        return size.Xcount * size.Ycount;
    }

    public static GameFieldSize GetGameFieldSize(int gameMode = -1)
    {
        return GetFieldSize(gameMode);
    }

    public static int GetDefaultDifficulty()
    {
        return _GetNumbersPiecesCount(mode);
    }

    private static GameFieldSize GetFieldSize(int gameMode = -1)
    {
        // Modes 6 and 7 share the 27 by 14 grid, and any other unlisted mode falls through to 3 by
        // 2.
        switch (gameMode == -1 ? mode : gameMode)
        {
            case 0: return new GameFieldSize(4, 3);
            case 1: return new GameFieldSize(6, 4);
            case 2: return new GameFieldSize(8, 5);
            case 3: return new GameFieldSize(10, 6);
            case 4: return new GameFieldSize(13, 9);
            case 5: return new GameFieldSize(17, 11);
            case 6: return new GameFieldSize(27, 14);
            case 7: return new GameFieldSize(27, 14);
            default: return new GameFieldSize(3, 2);
        }
    }

    public static string LastPictureSetAlias
    {
        get { return SettingsManager.GetString("package_code", string.Empty); }
        set { SettingsManager.SetString("package_code", value); }
    }

    public static int ServerIndex = -1;

    public static void SetDefaultServerIndex()
    {
        ServerIndex = -1;
    }

    public static bool IsServerIndexExist
    {
        get { return ServerIndex > -1; }
    }

    public static DLC.Picture LastUsedPicture
    {
        get; set;
    }

    public static int LastUsedPictureIndex
    {
        get
        {
            // Gives -1 when no index has been stored yet.
            return SettingsManager.GetInt("last_open_picture_index", -1);
        }
        set
        {
            SettingsManager.SetInt("last_open_picture_index", value);
        }
    }
}
