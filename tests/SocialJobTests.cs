/*
 * Checks the social features reached from the menu: Google Play sign-in and achievement progress,
 * and Facebook login, friends, wall posts and friends' buff help. Each test class instance writes
 * a fake Facebook account file, with friends and a shared photo, into its own temporary folder,
 * and deletes that folder when it is disposed. Results are read from the player profile, the
 * GA.Events log, UserInfoSender.Sent, Facebook.Posts and the friend views found in the scene.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Social;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuJobTests;

namespace Game.Tests
{
    /// <summary>Google Play sign-in and progress, Facebook friends and their help, from the menu.</summary>
    public class SocialJobTests : World, IDisposable
    {
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mNwAAAAQgBBhL+OYgAAAABJRU5ErkJggg==");

        /// <summary>
        /// The folder name includes a new GUID, so each instance, and so each test, writes to its
        /// own folder.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "facebook-" + Guid.NewGuid().ToString("N"));

        void IDisposable.Dispose()
        {
            // World's own cleanup runs before the folder is removed.
            Dispose();
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>A Facebook account with friends 201, 202, ... (the first ones have the game) sharing one photo.</summary>
        void Account(int installed, int others)
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllBytes(Path.Combine(_folder, "photo.png"), Png);
            // Friends get ids 200 + i, so they are 201, 202 and so on. Only the first `installed`
            // of them carry "installed": true.
            var friends = Enumerable.Range(1, installed + others).Select(i => "{\"id\": \"" + (200 + i) + "\", \"name\": \"Friend No" + i
                + "\", \"username\": \"f" + i + "\", \"picture\": {\"data\": {\"url\": \"photo.png\"}}" + (i <= installed ? ", \"installed\": true}" : "}"));
            // The path is set before the file is written; FacebookAndroid reads the account from
            // this path.
            FacebookAndroid.AccountFile = Path.Combine(_folder, "account.json");
            File.WriteAllText(FacebookAndroid.AccountFile, "{\"me\": {\"id\": \"100\", \"name\": \"Pat\", \"email\": \"pat@example.org\", "
                + "\"birthday\": \"04/17/1990\", \"gender\": \"female\"}, \"friends\": [" + string.Join(",", friends) + "]}");
        }

        static FacebookFriendView[] Views()
        {
            // All friend views in the scene are found, active or not.
            return UnityEngine.Object.FindObjectsOfType(typeof(FacebookFriendView)).Cast<FacebookFriendView>().ToArray();
        }

        [Fact]
        public void TheMenuSignsInPushesSavedProgressAndKeepsNewKills()
        {
            const string kills = "com.pririrex.toyspatrol.achievement.10kills";
            var id = SocialAchievement.Achievements.First(a => a.SharedId == kills).Id;
            // Progress of 5 is saved before the achievements are reloaded, so the loader starts
            // from it.
            PlayerPrefs.SetInt("SocialAchievement_" + id, 5);
            SocialAchievement.Achievements = SocialAchievementLoader.LoadAchievements();
            // Sign-in is set to succeed before the menu opens.
            GoogleGamesBinding.SignInAnswer = "success";

            Menu();
            Assert.True(SocialHelper.IsInitialized);
            // Signing in on the menu pushes the saved 5 steps to the service.
            Assert.Equal(5, SocialRulesTests.ServiceSteps(id));

            SocialHelper.IncrementAchievementProgress(kills, 1, false);
            Assert.Equal(6, SocialRulesTests.ServiceSteps(id));
            // Quitting is expected to save the new total of 6.
            Engine.Quit();
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.Equal(6, PlayerPrefs.GetInt("SocialAchievement_" + id));
        }

        [Fact]
        public void LoginPaysOnceAndShowsInstalledFriendsWithPhotosUntilLogout()
        {
            // Nine friends have the game and two don't, which makes 11 in all.
            Account(9, 2);
            Menu();
            Tap("FacebookLoginButton");
            // Logging in adds 50 gems to the starting 65.
            Assert.Equal(65 + 50, Player.Gem);
            Assert.Contains("User Female born 1990 friends 11", GA.Events);
            Assert.Equal(new[] { "100", "Pat", "pat@example.org" }, UserInfoSender.Sent.Last());
            var views = Views();
            // Seven different friends are shown, all with ids among the installed ones (201 to
            // 209).
            Assert.Equal(7, views.Select(v => v.getFriendId()).Where(f => f > 200 && f < 210).Distinct().Count());
            Assert.All(views, v => Assert.Equal(1, v.Sprite.Collection.texture.width));
            Assert.False(Active("FacebookLoginButton"));
            Tap("WallPostButton");
            Assert.Equal(LanguageManager.GetText("_wallPost"), Facebook.Posts.Last());

            Tap("FacebookLogoutButton");
            Assert.Empty(Views());
            Tap("FacebookLoginButton");
            Assert.Equal(7, Views().Length);
            // The second login adds no more gems, so the reward is paid once.
            Assert.Equal(65 + 50, Player.Gem);

            // The menu opened again starts logged in: logout and login still work, for an account that shares a
            // birthday without its year, then none.
            Menu();
            Tap("FacebookLogoutButton");
            File.WriteAllText(FacebookAndroid.AccountFile, File.ReadAllText(FacebookAndroid.AccountFile).Replace("04/17/1990", "04/17"));
            Tap("FacebookLoginButton");
            Assert.Equal(7, Views().Length);
            Tap("FacebookLogoutButton");
            File.WriteAllText(FacebookAndroid.AccountFile, File.ReadAllText(FacebookAndroid.AccountFile).Replace("\"birthday\": \"04/17\", ", ""));
            Tap("FacebookLoginButton");
            // The fourth word of each User event is the birth year. The two full birthdays give
            // 1990; the birthday without a year and the missing one give "?".
            Assert.Equal(new[] { "1990", "1990", "?", "?" }, GA.Events.Where(e => e.StartsWith("User")).Select(e => e.Split(' ')[3]));
        }

        [Fact]
        public void AFriendSharesABuffThenSleepsAnHour()
        {
            // A single friend who has the game, with id 201.
            Account(1, 0);
            Menu();
            Tap("FacebookLoginButton");
            Tap("FriendView");
            // Closing and reopening the window tests that the help can be offered again.
            Tap("FriendsHelpCloseButton");
            Tap("FriendView");
            Assert.True(Active("FriendsHelpWindow"));
            Assert.Equal(LanguageManager.GetText("_friendTakeText"), Text("FriendsHelpText"));
            Tap("TakeBuffButton");
            var buff = Player.BuffStates.Single();
            Assert.True(buff.Information.Price > 0 && !buff.IsTimesUp);
            Assert.False(Active("FriendsHelpWindow"));
            // Taking the buff saves a sleep entry under the friend's id.
            Assert.NotEqual("", PlayerPrefs.GetString("FacebookFriendSleep_201"));

            Tap("FriendView");
            Assert.Equal(LanguageManager.GetText("_friendSleepText"), Text("FriendsHelpText"));
            // While the friend sleeps, the window offers invites instead of a buff.
            Assert.True(Active("InviteFriendsButton"));
            Assert.False(Active("TakeBuffButton"));
            Tap("InviteFriendsButton");
            Tap("FriendsHelpCloseButton");

            Tap("FacebookLogoutButton");
            Tap("FacebookLoginButton");
            // After logging in again, the friend's timer shows just under an hour, between 59:50
            // and 59:59.
            Assert.Matches("^59:5[0-9]$", Text("FriendTimer"));
        }
    }
}
