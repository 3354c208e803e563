/*
 * Gives the game static shortcuts for its sounds: each method passes one fixed resource path to
 * Common.SoundMaster. Stage tracks go through PlayMusic with true as the second argument, and
 * effects go through PlaySound. Callers need no instance, because the helpers are static.
 */
using UnityEngine;

public class KjSoundMaster : MonoBehaviour
{
    /// <summary>
    /// Resource paths for the stage music; LoopBGM1 to LoopBGM6 each play one of these by number.
    /// </summary>
    public const string STAGE_BGM_001 = "BGM/01_title_take01";
    public const string STAGE_BGM_002 = "BGM_Tutorial/02_mainmenu_take01";
    public const string STAGE_BGM_003 = "BGM_Tutorial/03_nearhome_take01";
    public const string STAGE_BGM_004 = "BGM_Tutorial/04_nearscool_take01";
    public const string STAGE_BGM_005 = "BGM_Game/05_nearriver_take01";
    public const string STAGE_BGM_006 = "BGM_Game/06_nearpark_take01";

    /// <summary>
    /// Effect paths. The numbers in the paths don't follow declaration order, so look each one up
    /// by its constant name, not by position.
    /// </summary>
    public const string SE_TITLE_TAP = "SE/se_001";
    public const string SE_MENU_OPEN = "SE/se_010";
    public const string SE_MENU_CLOSE = "SE/se_011";
    public const string SE_DECIDE = "SE/se_012";
    public const string SE_CANCEL = "SE/se_013";
    public const string SE_OPEN_BOOK = "SE/se_014";  
    public const string SE_GACHA_OPEN = "SE/se_015";
    public const string SE_BATTLE_RESULT = "SE/se_002";
    public const string SE_PAUSE_OPEN = "SE/se_003";

    public const string GAME_CLEAR_BGM = "SE/gameClear";

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Plays any music path the caller gives, with the same second argument of true as the numbered
    /// variants.
    /// </summary>
    public static void LoopBGM(string BGMName)
    {
        Common.SoundMaster.PlayMusic(BGMName, true);
    }

    public static void LoopBGM1()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_001, true);
    }
    public static void LoopBGM2()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_002, true);
    }
    public static void LoopBGM3()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_003, true);
    }
    public static void LoopBGM4()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_004, true);
    }
    public static void LoopBGM5()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_005, true);
    }
    public static void LoopBGM6()
    {
        Common.SoundMaster.PlayMusic(STAGE_BGM_006, true);
    }
    public static void Cancel()
    {
        Common.SoundMaster.PlaySound(SE_CANCEL);
    }

    public static void OpenBook()
    {
        Common.SoundMaster.PlaySound(SE_OPEN_BOOK);
    }

    public static void Decide()
    {
        Common.SoundMaster.PlaySound(SE_DECIDE);
    }

    public static void OpenMenu()
    {
        Common.SoundMaster.PlaySound(SE_MENU_OPEN);
    }

    public static void CloseMenu()
    {
        Common.SoundMaster.PlaySound(SE_MENU_CLOSE);
    }

    public static void TapTitle()
    {
        Common.SoundMaster.PlaySound(SE_TITLE_TAP);
    }

    /// <summary>
    /// GAME_CLEAR_BGM sits under the SE folder and goes through PlaySound like the other effects,
    /// not through PlayMusic.
    /// </summary>
    public static void GameClear()
    {
        Common.SoundMaster.PlaySound(GAME_CLEAR_BGM);
    }
}
