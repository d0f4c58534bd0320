/*
 * Stores tutorial completion as a PlayerPrefs integer under one key: only 1 reads as done, and a
 * missing key falls back to 0, not done.
 */
using UnityEngine;

/// <summary>
/// The game's saved state, kept in PlayerPrefs.
/// </summary>
public class GamePlayerPrefs
{
    private static GamePlayerPrefs _instance = new GamePlayerPrefs();
    public static GamePlayerPrefs Instance { get { return _instance; } }

    private const string TutorialCompletedKey = "TutorialCompleted";

    public bool IsTutorialCompleted()
    {
        return PlayerPrefs.GetInt(TutorialCompletedKey, 0) == 1;
    }

    public void CompleteTutorial()
    {
        PlayerPrefs.SetInt(TutorialCompletedKey, 1);
    }
}
