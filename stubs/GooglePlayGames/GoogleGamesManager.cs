// Stand-in for the Google Play Games plug-in's GoogleGamesManager (its result events) and GoogleAchievement.
using System;
using System.Collections.Generic;

public static class GoogleGamesManager
{
    public static event Action OnSignInSucceeded;
    public static event Action OnSignInFailed;
    public static event Action<int, List<GoogleAchievement>> OnAchievementsLoaded;

    internal static void RaiseSignIn(bool succeeded)
    {
        Action handler = succeeded ? OnSignInSucceeded : OnSignInFailed;
        if (handler != null) handler();
    }

    internal static void RaiseAchievementsLoaded(int status, List<GoogleAchievement> achievements)
    {
        if (OnAchievementsLoaded != null) OnAchievementsLoaded(status, achievements);
    }
}

public class GoogleAchievement
{
    private readonly string _id;
    private readonly bool _standard;
    private readonly bool _unlocked;
    private readonly int _steps;

    internal GoogleAchievement(string id, bool standard, bool unlocked, int steps)
    {
        _id = id;
        _standard = standard;
        _unlocked = unlocked;
        _steps = steps;
    }

    public string GetAchievementId()
    {
        return _id;
    }

    public bool IsStandardAchievement()
    {
        return _standard;
    }

    public bool IsUnlocked()
    {
        return _unlocked;
    }

    public int GetCurrentSteps()
    {
        return _steps;
    }
}
