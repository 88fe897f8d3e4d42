// Stand-in for the Google Play Games plug-in's GoogleGamesBinding: sign-in answers as GOOGLE_PLAY_SIGNIN says
// ("success" signs in, anything else fails); achievement steps and unlocks are kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public static class GoogleGamesBinding
{
    private class Progress
    {
        public int Steps;
        public bool Unlocked;
    }

    private static readonly Dictionary<string, Progress> _progress = new Dictionary<string, Progress>();
    private static bool _signedIn;

    // "success" makes DoSignIn succeed; tests may set it.
    public static string SignInAnswer { get; set; } = Environment.GetEnvironmentVariable("GOOGLE_PLAY_SIGNIN");

    // Host-side: signs out and forgets all achievement progress.
    public static void ResetService()
    {
        _signedIn = false;
        _progress.Clear();
    }

    public static bool GetIsSignedIn()
    {
        return _signedIn;
    }

    public static void DoSignIn()
    {
        _signedIn = SignInAnswer == "success";
        Debug.Log("GooglePlay: sign-in " + (_signedIn ? "succeeded" : "failed"));
        GoogleGamesManager.RaiseSignIn(_signedIn);
    }

    public static void DoShowAllLeaderboards()
    {
        // Only logs here; the plug-in opens the Play Games leaderboard screen.
        if (SignedIn("show leaderboards")) Debug.Log("GooglePlay: showing all leaderboards");
    }

    public static void DoShowAllAchievements()
    {
        if (SignedIn("show achievements")) Debug.Log("GooglePlay: showing all achievements");
    }

    public static void DoSubmitScore(string leaderboardId, long score)
    {
        // The score is only logged, not kept, so no leaderboard here ever holds it.
        if (SignedIn("submit score")) Debug.Log("GooglePlay: score " + score + " submitted to " + leaderboardId);
    }

    public static void DoUnlockAchievement(string achievementId)
    {
        if (!SignedIn("unlock " + achievementId)) return;
        Progress p = Get(achievementId);
        p.Unlocked = true;
        int target;
        if (RegisteredTargets().TryGetValue(achievementId, out target)) p.Steps = Math.Max(p.Steps, target);
        Debug.Log("GooglePlay: achievement " + achievementId + " unlocked");
    }

    public static void DoIncrementAchievement(string achievementId, int steps)
    {
        if (!SignedIn("increment " + achievementId)) return;
        Progress p = Get(achievementId);
        p.Steps += steps;
        int target;
        if (RegisteredTargets().TryGetValue(achievementId, out target) && p.Steps >= target) p.Unlocked = true;
        Debug.Log("GooglePlay: achievement " + achievementId + " +" + steps + " = " + p.Steps + (p.Unlocked ? " (unlocked)" : ""));
    }

    public static void DoLoadAchievements()
    {
        if (!SignedIn("load achievements")) return;
        List<GoogleAchievement> list = new List<GoogleAchievement>();
        foreach (KeyValuePair<string, int> entry in RegisteredTargets())
        {
            Progress p = Get(entry.Key);
            list.Add(new GoogleAchievement(entry.Key, entry.Value == 1, p.Unlocked, p.Steps));
        }
        Debug.Log("GooglePlay: " + list.Count + " achievements loaded");
        // The status is always 0, the Play Games code for success.
        GoogleGamesManager.RaiseAchievementsLoaded(0, list);
    }

    private static bool SignedIn(string action)
    {
        if (!_signedIn) Debug.Log("GooglePlay: not signed in, ignored: " + action);
        return _signedIn;
    }

    private static Progress Get(string id)
    {
        Progress p;
        if (!_progress.TryGetValue(id, out p))
        {
            p = new Progress();
            _progress[id] = p;
        }
        return p;
    }

    // The achievements the app registered with the service: Id -> TargetValue, from the game's resource file.
    private static Dictionary<string, int> RegisteredTargets()
    {
        Dictionary<string, int> targets = new Dictionary<string, int>();
        // Targets come from the game's AchievementsAndroid resource, not from the Play Games
        // service, which keeps its own achievement definitions.
        TextAsset file = (TextAsset)Resources.Load("AchievementsAndroid", typeof(TextAsset));
        if (file == null) return targets;
        foreach (XElement ach in XDocument.Parse(file.text).Descendants().Where(e => e.Name.LocalName == "SocialAchievement"))
        {
            XElement id = ach.Elements().FirstOrDefault(e => e.Name.LocalName == "Id");
            XElement target = ach.Elements().FirstOrDefault(e => e.Name.LocalName == "TargetValue");
            if (id != null) targets[id.Value.Trim()] = target != null ? int.Parse(target.Value.Trim()) : 1;
        }
        return targets;
    }
}
