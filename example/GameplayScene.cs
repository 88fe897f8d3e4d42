// The gameplay scene, one layout for every level: services, controller, HUD and windows, player, spawner.
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Weapon;
using Assets.Scripts.IAP;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Build is the single entry point. Sound, Player and Joystick are helpers called from it, and
    /// GameplayPrefabs.Spawner runs last.
    /// </summary>
    public static class GameplayScene
    {
        public static void Build()
        {
            // The cache, IAP manager, sound manager and status bar are created before the
            // controller, the player and the spawner.
            Add<ObjectsCache>("ObjectsCache");
            Add<IAPManager>("IAPManager");
            Sound();
            var bar = Add<StatusBar>("StatusBar");
            bar.BarText = Text("StatusBarText", bar.transform);
            // The UI root is an orthographic camera with tk2dCamera. The shop window, lose window,
            // curtain, HUD and joysticks are all parented under it.
            var ui = Make("tk2dCamera").transform;
            ui.gameObject.AddComponent<Camera>().orthographic = true;
            ui.gameObject.AddComponent<tk2dCamera>();

            var game = Add<GameplayController>("GameplayController");
            game.Curtain = Sprite("Curtain", ui, "curtain");
            game.EnemyDieEffect = Prefab("EnemyDieEffect");
            // Makes one weapon prefab per WeaponInformation.Weapons entry, in the same order, each
            // looked up by the weapon's Name.
            game.WeaponsPrefab = WeaponInformation.Weapons.Select(w => Prefab(w.Name)).ToArray();
            var shop = game.ShopManager = Add<InGameShopManager>("InGameShopManager", ui);
            // The window's buttons are made while it is still active. The window is then switched
            // off so it starts hidden, and its children stay hidden with it.
            shop.Window = Make("InGameShopWindow", ui);
            shop.firstaid0 = Button("FirstAid0Button", shop.Window.transform, "First aid x1");
            shop.firstaid1 = Button("FirstAid1Button", shop.Window.transform, "First aid x3");
            shop.ammo0 = Button("Ammo0Button", shop.Window.transform, "Ammo x2000");
            shop.close = Button("ShopCloseButton", shop.Window.transform);
            shop.Window.SetActive(false);
            var lose = game.LoseManager = Add<LoseWindowManager>("LoseWindowManager", ui);
            // Built the same way as the shop window: the buttons first, then the window is
            // deactivated.
            lose.Window = Make("LoseWindow", ui);
            lose.LoseButton = Button("LoseButton", lose.Window.transform, "Give up");
            lose.ReviveButton = Button("ReviveButton", lose.Window.transform, "Revive");
            lose.Window.SetActive(false);

            // The ground under the level (its top at y -0.5); the player and enemies stand at y 0.
            Make("Ground", null, new Vector3(0, -1, 0)).AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
            // Player runs before the spawner. It receives ui so its joysticks, bars and texts hang
            // under the UI camera.
            Player(ui);
            GameplayPrefabs.Spawner();
        }

        static void Sound()
        {
            var sound = Add<SoundManager>("SoundManager");
            // The names game0 and game1 here match the ClipName values of the two backgrounds
            // below.
            sound.Clips = new[]
            {
                Clip("LevelUp", 1), Clip("GunShot", 0.2f), Clip("StartReload", 0.5f), Clip("Shotgun Reloading", 0.3f),
                Clip("die", 1), Clip("clock", 10), Clip("victory", 3), Clip("game0", 90), Clip("game1", 90)
            };
            // Both backgrounds share the sequence name game and are ordered by SequenceIndex, 0
            // then 1.
            sound.Backgrounds = new[]
            {
                new SoundManager.BackgroundSequence { ClipName = "game0", SequenceName = "game", SequenceIndex = 0 },
                new SoundManager.BackgroundSequence { ClipName = "game1", SequenceName = "game", SequenceIndex = 1 }
            };
        }

        static void Player(Transform ui)
        {
            var go = Make("Player");
            go.layer = 9;
            // Tall enough (y -0.1..2.1) for the enemies' shots from their feet and muzzles.
            var body = go.AddComponent<CharacterController>();
            body.center = new Vector3(0, 1, 0);
            body.radius = 1.1f;
            var player = go.AddComponent<PlayerController>();
            // Forward movement keeps multiplier 1, while aiming and shooting both use 0.5.
            player.ForwardSpeedMultiply = 1;
            player.AimSpeedMultiply = 0.5f;
            player.ShootSpeedMultiply = 0.5f;
            player.rotateSpeed = 10;
            player.StartShootLatency = 0.2f;
            player.Animator = go.AddComponent<Animator>();
            player.ModelTransform = Make("Model", go.transform).transform;
            // The weapon mount sits 0.3 right, 1.3 up and 0.3 ahead of the player's origin.
            // WeaponPosition and the rifle both sit at the mount's origin.
            player.WeaponTransform = Make("WeaponTransform", go.transform, new Vector3(0.3f, 1.3f, 0.3f)).transform;
            player.WeaponPosition = Make("WeaponPosition", player.WeaponTransform, Vector3.zero).transform;

            var rifle = Make("Rifle", player.WeaponTransform, Vector3.zero).AddComponent<AutoRifleLauncher>();
            player.Weapon = rifle;
            rifle.LayerName = "Player";
            rifle.EnemyAutoAimName = "Enemy";
            rifle.AmmoClipSize = 30;
            // Along the rifle's forward axis the shot starts at 0.8, the effect shows at 0.9, and
            // the text shows at 1 unit and 0.5 higher.
            rifle.StartPoint = Make("StartPoint", rifle.transform, new Vector3(0, 0, 0.8f)).transform;
            rifle.EffectPoint = Make("EffectPoint", rifle.transform, new Vector3(0, 0, 0.9f)).transform;
            rifle.TextPoint = Make("TextPoint", rifle.transform, new Vector3(0, 0.5f, 1)).transform;
            rifle.ShootEffect = Prefab("ShootEffect");
            rifle.TextEffect = Prefab("ShootTextEffect");
            // The transporter and damager live on the rifle's own object. The tracer prefab gets a
            // BulletMover and a child MeshRenderer named TraserMesh.
            var transporter = rifle.gameObject.AddComponent<PlayerBulletTransporter>();
            transporter.Traser = Prefab("Traser");
            transporter.Traser.AddComponent<BulletMover>();
            Add<MeshRenderer>("TraserMesh", transporter.Traser.transform);
            rifle.Transporter = transporter;
            var damager = rifle.gameObject.AddComponent<PlayerBulletDamager>();
            damager.HitEffect = Prefab("BulletHitEffect");
            damager.CritEffect = Prefab("CritEffect");
            rifle.Damager = damager;

            // The main camera is a child of the player at (0.5, 2, -4), the same value given to
            // DistancePosition below.
            var cameraObject = Make("MainCamera", go.transform, new Vector3(0.5f, 2, -4));
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<Camera>();
            var view = player.CameraController = cameraObject.AddComponent<CameraController>();
            view.Player = go.transform;
            // Two camera pivots at height 2, listed in order: 0.5 to the player's left, then 1 to
            // the right.
            view.Points = new[] { Make("CameraPointLeft", go.transform, new Vector3(-0.5f, 2, 0)).transform, Make("CameraPointRight", go.transform, new Vector3(1, 2, 0)).transform };
            view.DistancePosition = new Vector3(0.5f, 2, -4);
            view.AimPosition = new Vector3(0.8f, 1.8f, -2);
            view.DiePosition = new Vector3(0, 5, -6);
            Add<ArrowTarget>("Arrow", go.transform).transform.localPosition = new Vector3(0, 2.6f, 1.5f);

            // Each joystick is a tk2dUIItem object with a TKUIJoystick added. This lets Program's
            // press action find it by name and read its Radius.
            player.MoveJoystick = Joystick("MoveJoystick", ui);
            player.AimJoystick = Joystick("AimJoystick", ui);
            player.RotatorJoystick = Add<TKUIRotator>("RotatorJoystick", ui);
            player.RotatorJoystick.gameObject.AddComponent<tk2dUIItem>();
            player.HealthBar = Add<tk2dClippedSprite>("HealthBar", ui);
            player.AmmoBar = Add<tk2dClippedSprite>("AmmoBar", ui);
            player.LevelTextMesh = Text("LevelTextMesh", ui);
            player.AmmoTextMesh = Text("AmmoTextMesh", ui);
            player.reloadButton = Button("ReloadButton", ui);
            player.firstAidButton = Button("FirstAidButton", ui);
            player.firstAidCount = Text("FirstAidCount", player.firstAidButton.transform);
            rifle.AimSprite = Sprite("AimSprite", ui, "aim").transform;
            Text("TimeTextMesh", ui);
            Text("LeftTextMesh", ui);
            Sprite("TimeSprite", ui, "clock");
            // Six sprites share the name UnbuffSprite and the unbuff image, all under ui.
            for (var i = 0; i < 6; i++)
            {
                Sprite("UnbuffSprite", ui, "unbuff");
            }
            // The help text is a child of the GameplayHelpShow object rather than of ui directly.
            Text("GameplayHelpText", Add<GameplayHelpShow>("GameplayHelp", ui).transform, "Left stick moves, right stick aims and fires");
        }

        static TKUIJoystick Joystick(string name, Transform ui)
        {
            // Add returns the tk2dUIItem. The joystick is added to that same object, and the
            // joystick is what gets returned.
            return Add<tk2dUIItem>(name, ui).gameObject.AddComponent<TKUIJoystick>();
        }
    }
}
