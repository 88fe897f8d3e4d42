// The Menu scene: the daily map, the persistent managers (sound, billing, Facebook, Google Play), the status bar,
// the money/gem counters and the windows (accept, shop in MenuShop.cs, level-up, friends help).
// Creation order is the order of Awake and Start: StatusBar wakes first (the daily gift may show on it), the
// managers start before the friends area that uses them, and GameplayHelpShow starts before LevelManager, which
// clears CompleteWindowShow.
using Assets.Scripts.IAP;
using Assets.Scripts.SocialNetworks;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Build is the only public method. Each helper builds one window or prefab and returns it, to
    /// be stored on MenuManager or FrendsViewManager.
    /// </summary>
    public static class MenuScene
    {
        public static void Build()
        {
            Add<StatusBar>("StatusBar").BarText = Text("StatusBarText", null);
            Add<ObjectsCache>("ObjectsCache");
            Sounds();
            Add<IAPManager>("IAPManager");
            Add<SocialNetworkManager>("SocialNetworkManager");
            Add<SocialLogin>("SocialLogin");
            Text("GameplayHelpText", Add<GameplayHelpShow>("GameplayHelp").transform, "Tap a point on the map to play");

            // The map, dragged by a finger on MapDrag; the menu's friend walks between the Points children.
            var map = Add<StopDragMap>("Map");
            map.width = 20;
            map.height = 10;
            // The drag area is a separate root object with its own tk2dUIItem. It is linked to the
            // map only through tkRotate.
            map.tkRotate = Add<TKRotate>("MapDrag");
            map.tkRotate.gameObject.AddComponent<tk2dUIItem>();
            // Seven map points. LevelManager receives this array and its length as MapsCount, so
            // changing the size here changes both.
            var points = new GameObject[7];
            for (var i = 0; i < points.Length; i++)
            {
                // The button names are bare numbers, 0 to 6, so a tap by name can match another
                // button with the same number. Program then picks the newest one.
                points[i] = Button(i.ToString(), map.transform, "Map " + i).gameObject;
            }
            // Three walk points: left at x -10, up at y 6, and down to the right at (10, -4).
            var walkPoints = Make("Points", map.transform);
            Make("Point0", walkPoints.transform, new Vector3(-10, 0, 0));
            Make("Point1", walkPoints.transform, new Vector3(0, 6, 0));
            Make("Point2", walkPoints.transform, new Vector3(10, -4, 0));
            Add<WalksFriends>("WalkingFriend", map.transform);

            var top = Make("TopBar");
            var moneyCount = Text("MoneyCount", top.transform);
            var gemCount = Text("GemCount", top.transform);

            var menu = Add<MenuManager>("MenuManager");
            menu.ShopButton = Button("ShopButton", top.transform, "Shop");
            // The shop window must be stored on menu before BeginPlayWindow is built, because that
            // call reads menu.ShopWindow to reach ShopWindowManagerVol2.
            menu.ShopWindow = MenuShop.Build(menu, moneyCount, gemCount);
            menu.ShopManager = menu.ShopWindow.GetComponent<ShopWindowManagerVol2>();
            // The close button is found by name as a direct child of the shop window, where
            // MenuShop.Build makes it. If either name changes, Find returns null and GetComponent
            // throws.
            menu.ShopCloseButton = menu.ShopWindow.transform.Find("ShopCloseButton").GetComponent<tk2dUIItem>();
            menu.BeginPlayWindow = MenuShop.BeginPlayWindow(menu, moneyCount, gemCount);
            // These buttons are added after MenuShop has deactivated the window, so they start
            // hidden with it.
            menu.PlayButton = Button("PlayButton", menu.BeginPlayWindow.transform, "Play");
            menu.AcceptCloseButton = Button("AcceptCloseButton", menu.BeginPlayWindow.transform, "Close");
            menu.LevelUpWindow = LevelUpWindow(menu);
            // The close button is added here after FriendsHelpWindow has already hidden the
            // window.
            menu.FriendsHelpWindow = FriendsHelpWindow(menu);
            menu.FriendsHelpCloseButton = Button("FriendsHelpCloseButton", menu.FriendsHelpWindow.transform, "Close");

            // The friends area is created after the social managers, and its logout button starts
            // hidden.
            var friends = Add<FrendsViewManager>("Friends");
            friends.FacebookLoginButton = Button("FacebookLoginButton", friends.transform, "Login");
            friends.FacebookLogoutButton = Button("FacebookLogoutButton", friends.transform, "Logout");
            friends.FacebookLogoutButton.gameObject.SetActive(false);
            friends.FriendViewPrefab = FriendViewPrefab();
            // The share button sits under the friends object but is stored on MenuManager.
            menu.WallPostButton = Button("WallPostButton", friends.transform, "Share");

            // LevelManager is created last. It gets the seven point objects, their count, the
            // insane button and the menu manager.
            var levels = Add<LevelManager>("LevelManager");
            levels.points = points;
            levels.MapsCount = points.Length;
            levels.TypesCount = 4;
            levels.insaneLevel = Button("InsaneButton", map.transform, "Insane").gameObject;
            levels.menuManager = menu;
        }

        /// <summary>Blank clips of the effects the scripts play and the "game" background sequence.</summary>
        static void Sounds()
        {
            var sound = Add<SoundManager>("SoundManager");
            sound.Clips = new[]
            {
                Clip("LevelUp", 1), Clip("die", 2), Clip("GunShot", 0.3f), Clip("StartReload", 1), Clip("Shotgun Reloading", 1.5f),
                Clip("victory", 3), Clip("clock", 1), Clip("game0", 60), Clip("game1", 90)
            };
            sound.Backgrounds = new[]
            {
                new SoundManager.BackgroundSequence { ClipName = "game0", SequenceName = "game", SequenceIndex = 0 },
                new SoundManager.BackgroundSequence { ClipName = "game1", SequenceName = "game", SequenceIndex = 1 }
            };
        }

        /// <summary>
        /// Builds the level-up window and hides it. The scroll area's content container is its own
        /// LevelUpContent child, and the tile prefab gets a tk2dUIItem and a graphic sprite.
        /// </summary>
        static LevelUpWindowManager LevelUpWindow(MenuManager menu)
        {
            var window = Add<LevelUpWindowManager>("LevelUpWindow");
            window.menuManager = menu;
            window.levelUp = Text("LevelUpText", window.transform, "Level up!");
            window.moneyCount = Text("LevelUpMoney", window.transform);
            window.avialeble = Text("LevelUpAvailable", window.transform, "New weapons:");
            window.area = Add<tk2dUIScrollableArea>("LevelUpScrollArea", window.transform);
            window.weaponContent = Make("LevelUpContent", window.area.transform);
            window.area.contentContainer = window.weaponContent;
            window.close = Button("LevelUpCloseButton", window.transform, "OK");
            window.weaponPref = Prefab("LevelUpTile");
            window.weaponPref.AddComponent<tk2dUIItem>();
            Sprite("LevelUpTileGraphic", window.weaponPref.transform);
            window.gameObject.SetActive(false);
            return window;
        }

        /// <summary>
        /// Builds the friends-help window, links it back to menu and hides it. Build adds its close
        /// button afterwards.
        /// </summary>
        static FriendsHelpWindowManager FriendsHelpWindow(MenuManager menu)
        {
            var window = Add<FriendsHelpWindowManager>("FriendsHelpWindow");
            window.menuManager = menu;
            window.BuffImage = Sprite("FriendBuffImage", window.transform);
            window.helpText = Text("FriendsHelpText", window.transform);
            window.takeBuffButton = Button("TakeBuffButton", window.transform, "Take");
            window.inviteNewFriends = Button("InviteFriendsButton", window.transform, "Invite");
            window.gameObject.SetActive(false);
            return window;
        }

        /// <summary>A friend's view: photo (animated until it loads), name and cooldown timer; tapping it asks for help.</summary>
        static GameObject FriendViewPrefab()
        {
            var prefab = Prefab("FriendView");
            prefab.AddComponent<tk2dUIItem>();
            var view = prefab.AddComponent<FacebookFriendView>();
            view.Sprite = Sprite("FriendPhoto", prefab.transform, "friend-placeholder");
            // The animator sits on the photo sprite's own object, not on the prefab root.
            view.Animator = view.Sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
            view.NameText = Text("FriendName", prefab.transform);
            view.TimerText = Text("FriendTimer", prefab.transform);
            return prefab;
        }
    }
}
