/*
 * Decides when to show the rate-this-app prompt and handles its answers through PlayerPrefs.
 * ShowPrompt and HidePrompt load and unload the UI and keep a static showing flag in step. Rating
 * or declining stores a version key that blocks later prompts; remind-later stores a future date.
 */
using System;
using System.Globalization;
using UnityEngine;

public class RateThisAppManager
{
    private static bool _showing = false;
    
    public static bool Showing()
    {
        return _showing;
    }
    
    public const int rtaRemindDays = 3;
    public static bool ShouldShowPrompt()
    {
        if (PlayerPrefs.HasKey("rtaVersion"))
        {//user has rated
            return false;
        }

        // The stored reminder string is parsed with the invariant culture, as ToString wrote it.
        if (PlayerPrefs.HasKey("rtaRemind"))
        {//rtaRemindDays haven't passed yet
            DateTime RemindDate = DateTime.Parse(PlayerPrefs.GetString("rtaRemind"), CultureInfo.InvariantCulture);
            // Once the stored date has passed, this check no longer blocks the prompt.
            if (RemindDate > DateTime.Now)
            {
                return false;
            }
        }

        // The prompt waits until a score for level_12 has been stored.
        if (!PlayerPrefs.HasKey("level_12.score"))
        {
            return false;
        }
        
        return true;
    }

    public static void ShowPrompt()
    {
        _showing = true;
        UIController.GetInstance().LoadRateThisApp();
    }
    
    private static void HidePrompt()
    {
        UIController.GetInstance().UnloadRateThisApp();
        _showing = false;
    }

    public static void RateThisApp()
    {
        MarkAsRated();
        HidePrompt();
        Application.OpenURL("market://details?id=com.example.game");
    }

    public static void RemindLater()
    {
        // The reminder date is rtaRemindDays ahead, e.g. Monday plus 3 gives Thursday.
        DateTime remindDate = DateTime.Now.AddDays(rtaRemindDays);
        PlayerPrefs.SetString("rtaRemind", remindDate.ToString(CultureInfo.InvariantCulture));
        HidePrompt();
    }

    public static void DontAskAgain()
    {
        MarkAsRated();
        HidePrompt();
    }

    private static void MarkAsRated()
    {
        // Any stored value blocks the prompt, since ShouldShowPrompt only checks that the key
        // exists.
        PlayerPrefs.SetString("rtaVersion", Localization.Get("STR_VERSION"));
    }
}
