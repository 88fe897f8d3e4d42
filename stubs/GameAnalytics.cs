// Stand-in for GameAnalytics (GA, GA_User): records every event in GA.Events and logs it.
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
    public static readonly List<string> Events = new List<string>();

    public static readonly GA_API API = new GA_API();

    internal static void Record(string text)
    {
        // Events stay in memory and in the log here; the GameAnalytics SDK sends them to its
        // servers.
        Events.Add(text);
        Debug.Log("GA: " + text);
    }
}

public class GA_API
{
    public readonly GA_Design Design = new GA_Design();
    public readonly GA_Business Business = new GA_Business();
    public readonly GA_User User = new GA_User();
}

public class GA_Design
{
    public void NewEvent(string eventName)
    {
        GA.Record("Design " + eventName);
    }
}

public class GA_Business
{
    public void NewEvent(string eventName, string currency, int amount)
    {
        GA.Record("Business " + eventName + " " + amount + " " + currency);
    }
}

public class GA_User
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public void NewUser(Gender gender, int? birthYear, int? friendCount)
    {
        GA.Record("User " + gender + " born " + (birthYear.HasValue ? birthYear.ToString() : "?")
            + " friends " + (friendCount.HasValue ? friendCount.ToString() : "?"));
    }
}
