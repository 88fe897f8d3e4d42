// Stand-in for UserInfoSender, the game's client of its own server: the server is not here, so calls are recorded and logged.
using System.Collections.Generic;
using UnityEngine;

public static class UserInfoSender
{
    public static readonly List<string[]> Sent = new List<string[]>();

    public static void SendInfo(string userId, string name, string email)
    {
        Sent.Add(new[] { userId, name, email });
        Debug.Log("UserInfoSender: id=" + userId + " name=" + name + " email=" + email + " (no server; recorded)");
    }
}
