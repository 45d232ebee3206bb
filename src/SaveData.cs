/*
 * Keeps the tutorial flag and the best score in PlayerPrefs, writing them to disk on each set.
 */
using UnityEngine;

/// <summary>
/// Kept in PlayerPrefs, so the values outlive the program.
/// </summary>
public static class SaveData
{
    private const string completedTutorialKey = "CompletedTutorial";
    private const string bestScoreKey = "BestScore";

    public static bool CompletedTutorial
    {
        // An unset key reads as 0, so false, and any stored value other than 1 also reads as
        // false.
        get { return PlayerPrefs.GetInt(completedTutorialKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(completedTutorialKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static int BestScore
    {
        get { return PlayerPrefs.GetInt(bestScoreKey, 0); }
        set
        {
            PlayerPrefs.SetInt(bestScoreKey, value);
            PlayerPrefs.Save();
        }
    }
}
