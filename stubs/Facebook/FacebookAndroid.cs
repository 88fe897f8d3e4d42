// Stand-in for the Prime31 Facebook plug-in's FacebookAndroid, FacebookManager and FacebookSessionDefaultAudience:
// the account comes from the JSON file named by FACEBOOK_ACCOUNT_FILE; no readable file -> login fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
    None,
    OnlyMe,
    Friends,
    Everyone
}

public static class FacebookManager
{
    public static event Action<string> loginFailedEvent;
    public static event Action sessionOpenedEvent;
    public static event Action reauthorizationSucceededEvent;

    internal static void RaiseLoginFailed(string error)
    {
        if (loginFailedEvent != null) loginFailedEvent(error);
    }

    internal static void RaiseSessionOpened()
    {
        if (sessionOpenedEvent != null) sessionOpenedEvent();
    }

    internal static void RaiseReauthorizationSucceeded()
    {
        if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent();
    }
}

public static class FacebookAndroid
{
    // Path of the account file; tests may point it elsewhere.
    public static string AccountFile { get; set; } = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT_FILE");

    // The open session: the account read at login (null when logged out) and the granted permissions.
    internal static JsonElement? Account;
    internal static readonly List<string> Permissions = new List<string>();

    public static void init()
    {
        // Only logs here; the plug-in's init sets up the native Facebook SDK.
        Debug.Log("Facebook: init, account file " + (AccountFile ?? "(none)"));
    }

    public static bool isSessionValid()
    {
        return Account.HasValue;
    }

    public static void loginWithReadPermissions(string[] permissions)
    {
        Debug.Log("Facebook: login asking " + string.Join(",", permissions));
        if (string.IsNullOrEmpty(AccountFile))
        {
            FacebookManager.RaiseLoginFailed("Facebook login failed: no account file (FACEBOOK_ACCOUNT_FILE is not set)");
            return;
        }
        JsonElement account;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(AccountFile)))
            {
                account = doc.RootElement.Clone();
            }
            if (account.ValueKind != JsonValueKind.Object || !account.TryGetProperty("me", out _))
            {
                throw new InvalidDataException("no \"me\" object");
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is InvalidDataException)
        {
            FacebookManager.RaiseLoginFailed("Facebook login failed: cannot read account file " + AccountFile + ": " + e.Message);
            return;
        }
        Account = account;
        Permissions.Clear();
        JsonElement granted;
        if (account.TryGetProperty("permissions", out granted) && granted.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement p in granted.EnumerateArray())
            {
                Permissions.Add(p.GetString());
            }
        }
        Debug.Log("Facebook: session opened");
        FacebookManager.RaiseSessionOpened();
    }

    public static void logout()
    {
        Account = null;
        Permissions.Clear();
        Debug.Log("Facebook: logged out");
    }

    public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
    {
        if (!isSessionValid())
        {
            Debug.Log("Facebook: not logged in, reauthorization ignored");
            return;
        }
        foreach (string p in permissions)
        {
            if (!Permissions.Contains(p)) Permissions.Add(p);
        }
        // The permissions are granted at once without asking the user, and the audience only goes
        // into the log; the plug-in asks Facebook for them.
        Debug.Log("Facebook: granted " + string.Join(",", permissions) + " for audience " + audience);
        FacebookManager.RaiseReauthorizationSucceeded();
    }

    public static List<object> getSessionPermissions()
    {
        return new List<object>(Permissions);
    }

    public static void showDialog(string dialogType, Dictionary<string, object> parameters)
    {
        List<string> parts = new List<string>();
        foreach (KeyValuePair<string, object> kv in parameters)
        {
            parts.Add(kv.Key + "=" + kv.Value);
        }
        // Only logs the dialog type and its parameters; the plug-in opens the Facebook dialog on
        // the device, and nothing is shown here.
        Debug.Log("Facebook: dialog '" + dialogType + "' " + string.Join(", ", parts));
    }
}
