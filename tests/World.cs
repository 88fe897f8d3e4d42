using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Gameplay;
using Assets.Scripts.IAP;
using Assets.Scripts.Social;
using Assets.Scripts.SocialNetworks;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh player for each test: no objects, a new PlayerPrefs file, and the game's and plug-ins' shared
    /// state forgotten, as when the program starts for the first time.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected World()
        {
            Engine.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            Forget(typeof(PlayerInformation), "_sharedInformation");
            Forget(typeof(TemporaryInformation), "_sharedInformation");
            Forget(typeof(IAPManager), "PurchaseManager");
            Forget(typeof(GoogleGamesManager), null);
            Forget(typeof(FacebookManager), null);
            FacebookFriend.Friends = null;
            FacebookAndroid.logout();
            FacebookAndroid.AccountFile = null;
            GoogleGamesBinding.ResetService();
            GoogleGamesBinding.SignInAnswer = null;
            SocialAchievement.Achievements = SocialAchievementLoader.LoadAchievements();
            GA.Events.Clear();
            UnityEngine.Random.seed = 7;
            Scenes.Register();
        }

        /// <summary>Clears a static field, or with no name every static event of the type.</summary>
        static void Forget(Type type, string field)
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.Name == field || field == null && typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }

        public void Dispose()
        {
            Assert.Empty(Engine.Errors);
            File.Delete(PlayerPrefs.FilePath);
        }

        /// <summary>Builds objects as a scene would hold them: fields set first, then Awake and OnEnable.</summary>
        protected static void Build(Action build)
        {
            Engine.RegisterScene("test", build);
            Engine.LoadLevel("test");
        }

        protected static T Find<T>() where T : Component
        {
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        protected static tk2dUIItem Button(string name)
        {
            var item = UnityEngine.Object.FindObjectsOfType(typeof(tk2dUIItem)).Cast<tk2dUIItem>().FirstOrDefault(i => i.name == name);
            Assert.True(item != null, "no active button " + name);
            return item;
        }

        protected static void Tap(string name)
        {
            Button(name).SimulateClick();
            Engine.Frame();
        }

        protected static string Text(string name)
        {
            return GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
        }
    }
}
