/*
 * Stores the target level name in shared state and opens "LoadScene", where LevelLoaderHelper then
 * loads that level.
 */
using UnityEngine;

public static class LevelLoader 
{
    public static void LoadLevel(string levelName)
    {
        TemporaryInformation.SharedInformation.TargetLevelName = levelName;
        Application.LoadLevel("LoadScene");
    }
}
