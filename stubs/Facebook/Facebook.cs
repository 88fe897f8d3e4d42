// Stand-in for the Prime31 Facebook plug-in's Facebook class and Prime31.HTTPVerb: answers the graph paths
// "me" and "me/friends" from the logged-in account file as IDictionary/IList of plain values; posts are logged.
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb
    {
        GET,
        POST,
        PUT,
        DELETE
    }
}

public class Facebook
{
    private static readonly Facebook _instance = new Facebook();

    public static Facebook instance
    {
        get { return _instance; }
    }

    // Host-side: the messages posted.
    public static readonly List<string> Posts = new List<string>();

    public bool debugRequests;

    /// <summary>
    /// In this stub, no HTTP request is made and the handler is called synchronously. Only GET on
    /// "me" and "me/friends" is answered, from the loaded account file, and any other path gives an
    /// error string instead of a Graph API reply.
    /// </summary>
    public void graphRequest(string path, Prime31.HTTPVerb verb, Action<string, object> completionHandler)
    {
        if (debugRequests) Debug.Log("Facebook: " + verb + " " + path);
        if (!FacebookAndroid.Account.HasValue)
        {
            completionHandler("not logged in", null);
            return;
        }
        int q = path.IndexOf('?');
        string node = (q < 0 ? path : path.Substring(0, q)).Trim('/');
        HashSet<string> fields = Fields(q < 0 ? string.Empty : path.Substring(q + 1));
        JsonElement account = FacebookAndroid.Account.Value;
        if (verb != Prime31.HTTPVerb.GET || (node != "me" && node != "me/friends"))
        {
            completionHandler("unsupported graph request: " + verb + " " + node, null);
            return;
        }
        Dictionary<string, object> friends = new Dictionary<string, object>();
        friends["data"] = Friends(account, node == "me/friends" ? fields : null);
        if (node == "me/friends")
        {
            completionHandler(null, friends);
            return;
        }
        Dictionary<string, object> me = Select((Dictionary<string, object>)ToPlain(account.GetProperty("me")), fields);
        if (fields == null || fields.Contains("friends")) me["friends"] = friends;
        completionHandler(null, me);
    }

    /// <summary>
    /// This stub publishes nothing: the message is only stored in Posts and answered with "ok" at
    /// once. It still fails with "not logged in" when no account is loaded.
    /// </summary>
    public void postMessage(string message, Action<string, object> completionHandler)
    {
        if (!FacebookAndroid.Account.HasValue)
        {
            completionHandler("not logged in", null);
            return;
        }
        Posts.Add(message);
        Debug.Log("Facebook: posted \"" + message + "\"");
        completionHandler(null, "ok");
    }

    private static List<object> Friends(JsonElement account, HashSet<string> fields)
    {
        List<object> list = new List<object>();
        JsonElement friends;
        if (!account.TryGetProperty("friends", out friends) || friends.ValueKind != JsonValueKind.Array) return list;
        foreach (JsonElement f in friends.EnumerateArray())
        {
            Dictionary<string, object> friend = (Dictionary<string, object>)ToPlain(f);
            // Facebook sends "installed" only for friends who have the app.
            object installed;
            if (friend.TryGetValue("installed", out installed) && !(installed is bool && (bool)installed)) friend.Remove("installed");
            list.Add(Select(friend, fields));
        }
        return list;
    }

    // "fields=name,picture.width(128).height(128)" -> {name, picture}; null when no fields are asked (all are sent).
    private static HashSet<string> Fields(string query)
    {
        foreach (string part in query.Split('&'))
        {
            if (!part.StartsWith("fields=")) continue;
            HashSet<string> names = new HashSet<string> { "id" };
            int depth = 0;
            string name = string.Empty;
            bool inName = true;
            foreach (char c in part.Substring(7) + ",")
            {
                if (c == '(' || c == '{') depth++;
                if (c == ')' || c == '}') depth--;
                if (depth == 0 && c == ',')
                {
                    names.Add(name.Trim());
                    name = string.Empty;
                    inName = true;
                }
                else if (c == '.' || c == '(' || c == '{') inName = false;
                else if (inName && depth == 0) name += c;
            }
            return names;
        }
        return null;
    }

    private static Dictionary<string, object> Select(Dictionary<string, object> obj, HashSet<string> fields)
    {
        if (fields == null) return obj;
        Dictionary<string, object> picked = new Dictionary<string, object>();
        foreach (KeyValuePair<string, object> kv in obj)
        {
            if (fields.Contains(kv.Key)) picked[kv.Key] = kv.Value;
        }
        return picked;
    }

    // JSON -> Dictionary<string, object> / List<object> / string / bool / long / double; ids stay strings.
    private static object ToPlain(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    dict[p.Name] = p.Name == "id" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetRawText() : ToPlain(p.Value);
                    // A photo named without a scheme lies beside the account file.
                    if (p.Name == "url" && !((string)dict[p.Name]).Contains("://"))
                    {
                        dict[p.Name] = new Uri(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(FacebookAndroid.AccountFile)), (string)dict[p.Name]))).AbsoluteUri;
                    }
                }
                return dict;
            case JsonValueKind.Array:
                List<object> list = new List<object>();
                foreach (JsonElement item in e.EnumerateArray()) list.Add(ToPlain(item));
                return list;
            case JsonValueKind.String:
                return e.GetString();
            case JsonValueKind.Number:
                long l;
                return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }
}
