/*
 * Drives the menu, the loading scene, the shop and the shared services the way the player does,
 * and checks both the UI text and colours and the saved profile in
 * PlayerInformation.SharedInformation. TemporaryInformation.SharedInformation carries the chosen
 * level and the last level's result from the menu to loading, to the level and back. Several tests
 * set that result before loading the menu, so the menu handles a finished level. Some tests
 * reassign PlayerPrefs.FilePath to itself before reading saved values back, as the restart test
 * does before loading a new PlayerInformation.
 */
using System;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Helpers;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The menu and loading jobs and the ones used everywhere, driven as the player does.</summary>
    public class MenuJobTests : World
    {
        internal static PlayerInformation Player { get { return PlayerInformation.SharedInformation; } }

        internal static TemporaryInformation Result { get { return TemporaryInformation.SharedInformation; } }

        internal static void Menu()
        {
            Engine.LoadLevel("menu");
            Engine.Frame();
        }

        /// <summary>Taps a tile by its name under a panel (tiles share names with the map points).</summary>
        internal static void TapIn(string panel, string name)
        {
            // Transform.Find looks only under the panel, so a map point with the same name
            // elsewhere is never hit; a frame follows so the panel can react.
            GameObject.Find(panel).transform.Find(name).GetComponent<tk2dUIItem>().SimulateClick();
            Engine.Frame();
        }

        internal static bool Active(string name)
        {
            return GameObject.Find(name) != null;
        }

        internal static Color Colour(string name)
        {
            return GameObject.Find(name).GetComponent<tk2dTextMesh>().color;
        }

        /// <summary>
        /// The shop brings the shown tab's content forward to z -2, which is the value the tests
        /// read.
        /// </summary>
        internal static float Tab(string content)
        {
            return GameObject.Find(content).transform.localPosition.z;
        }

        [Fact]
        public void TheDayShowsItsMapsAndAPointPlaysItsLevel()
        {
            Menu();
            var maps = Player.AvialebleLevels;
            Assert.NotEmpty(maps);
            // Map tiles 0 to 6 exist, and exactly those whose ids are on the day's list are
            // active.
            Assert.Equal(maps.Select(m => m.Id).OrderBy(i => i), Enumerable.Range(0, 7).Where(i => Active(i.ToString())));

            // The insane button sets level "5" in Survive mode.
            Tap("InsaneButton");
            Assert.Equal("5", Result.TargetLevelName);
            Assert.Equal(GameType.Survive, Result.GameType);
            Tap("AcceptCloseButton");
            Assert.False(Active("BeginPlayWindow"));

            // Tapping a map opens the begin window for a level whose name starts with the map's id
            // and is in the scene list, in the map's own mode.
            var map = maps[0];
            Tap(map.Id.ToString());
            Assert.True(Active("BeginPlayWindow"));
            Assert.StartsWith(map.Id.ToString(), Result.TargetLevelName);
            Assert.Contains(Result.TargetLevelName, Scenes.Levels);
            Assert.Equal((GameType)map.Type, Result.GameType);
            // The first map is also the last, so this profile offers a single map.
            Assert.Same(map, maps.Last());

            var level = Result.TargetLevelName;
            // Play opens the load scene first, and the load scene opens the level one frame later.
            Tap("PlayButton");
            Assert.Equal("LoadScene", Application.loadedLevelName);
            Engine.Frame();
            Assert.Equal(level, Application.loadedLevelName);
        }

        [Fact]
        public void LoadingShowsATipUnlessAResultIsPending()
        {
            // The time scale is set to 0.1 to show that loading puts it back to 1.
            Result.TargetLevelName = "0-1";
            Time.timeScale = 0.1f;
            Engine.LoadLevel("LoadScene");
            var tip = Find<LevelLoaderHelper>().text;
            Engine.Frame();
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal("0-1", Application.loadedLevelName);
            // The tip is looked-up text: text keys start with an underscore, as
            // _youReceiveFreeGems does.
            Assert.Matches("^[^_]", tip.text);

            // With a result pending, the tip is blank and moved off screen to x 10000.
            Result.CompleteWindowShow = true;
            Result.TargetLevelName = "menu";
            Engine.LoadLevel("LoadScene");
            tip = Find<LevelLoaderHelper>().text;
            Engine.Frame();
            Assert.Equal("", tip.text);
            Assert.Equal(10000f, tip.transform.position.x);
            Assert.Equal("menu", Application.loadedLevelName);
        }

        [Fact]
        public void AWonLevelIsCreditedSavedAndRaisesTheLevel()
        {
            // Level 2 with 10990 points and two maps, then a won result worth 500 money and 100
            // experience.
            PlayerPrefs.SetInt("Player_Level", 2);
            PlayerPrefs.SetInt("Player_ExpPoints", 10990);
            PlayerPrefs.SetString("Player_AvialebleLevel", "1<:>0!3<:>1!");
            Result.Victory = Result.CompleteWindowShow = true;
            Result.MoneyProfit = 500;
            Result.ExperienceProfit = 100;

            Menu();
            Engine.Frame();
            // 10990 + 100 = 11090 points reaches level 3, which brings one talent point, and the
            // win counts as one completed level.
            Assert.Equal(new[] { 3, 1, 11090, 1 }, new[] { Player.Level, Player.TalentsPoints, Player.ExpPoints, Player.CompletedLevelsCount });
            // Money is 1000 + 500 won + a 330 level-up bonus, the figure the level-up window
            // shows.
            Assert.Equal(1000 + 500 + 330, Player.Money);
            // Map 3 drops out of the list and its tile is hidden, while map 1 stays.
            Assert.Equal(new[] { 1 }, Player.AvialebleLevels.Select(l => l.Id));
            var map = GameObject.Find("Map").transform;
            Assert.True(map.Find("1").gameObject.activeSelf && !map.Find("3").gameObject.activeSelf);
            Assert.False(Active("GameplayHelp"));
            Assert.True(Active("LevelUpWindow"));
            Assert.Equal("330", Text("LevelUpMoney"));
            // The file path is reassigned before the saved values are read back.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.Equal(1830, PlayerPrefs.GetInt("Player_Money"));
            Assert.Equal("1<:>0!", PlayerPrefs.GetString("Player_AvialebleLevel"));

            // The next level's weapon (the Shotgun at level 4) opens the shop on it.
            TapIn("LevelUpContent", "3");
            Engine.Frame();
            Assert.True(Active("ShopWindow"));
            // The button reads Unlock and the gem label reads 20.
            Assert.Equal("Unlock", Text("ActiveWeaponButtonLabel"));
            Assert.Equal("20", Text("NumGem"));

            // A won insane level is no map of the day, so map 1 stays.
            Tap("InsaneButton");
            Tap("PlayButton");
            // Another win is marked before the return to the menu.
            Result.Victory = Result.CompleteWindowShow = true;
            Menu();
            Assert.Equal(new[] { 1 }, Player.AvialebleLevels.Select(l => l.Id));
        }

        [Fact]
        public void TheShopUnlocksBuysEquipsAndUpgradesAWeapon()
        {
            Menu();
            Tap("ShopButton");
            // The carbine, weapon 2, is unlocked with gems, leaving 55, but it isn't bought yet.
            TapIn("WeaponContent", "2");
            Tap("ActiveWeaponButton");
            Assert.Equal(55, Player.Gem);
            var carbine = Player.WeaponStates.Single(w => w.Information.Id == 2);
            Assert.False(carbine.Available);

            var white = Colour("MoneyCount");
            // With 1000 money the purchase fails: money stays the same, the money tab comes
            // forward and the money count flashes red for under 0.7 s.
            Tap("ActiveWeaponButton");
            Assert.Equal(1000, Player.Money);
            Assert.Equal(-2f, Tab("MoneyContent"));
            Assert.Equal(Color.red, Colour("MoneyCount"));
            Engine.Run(0.7f);
            Assert.Equal(white, Colour("MoneyCount"));

            // With 5000, the next press buys the carbine and the one after equips it.
            Player.Money = 5000;
            Tap("WeaponTabButton");
            Tap("ActiveWeaponButton");
            Assert.True(carbine.Available);
            Tap("ActiveWeaponButton");
            Assert.Equal(2, Player.CurrentWeapon.Id);
            Tap("CurrentUpgradeButton");
            // The purchase left 2000, and the first upgrade costs 800.
            Assert.Equal(2000 - 800, Player.Money);
            Assert.Equal(1, carbine.Level);
            // The panel shows the level-1 damage, which the equipped weapon also takes.
            Assert.Equal("13.2", Text("CurrentDamage"));
            Assert.Equal(carbine.GetLevelInformation(1).Damage, Player.CurrentWeapon.Damage);
            Player.Money = 5000;
            // The next upgrade gives the weapon its level-2 damage.
            Tap("NewUpgradeButton");
            Assert.Equal(carbine.GetLevelInformation(2).Damage, Player.CurrentWeapon.Damage);
        }

        [Fact]
        public void TalentsArePendingUntilAppliedAndResetRefundsThem()
        {
            PlayerPrefs.SetInt("Player_TalentsPoints", 2);
            Menu();
            Tap("ShopButton");
            Tap("PersonalTabButton");
            // Added points stay pending: the label shows "100 + 5" and one point remains, and
            // reset refunds it.
            Tap("HpAddButton");
            Assert.Equal("100 + 5", Text("HpCount"));
            Assert.Equal("1", Text("FreeTalentPoints"));
            Tap("ResetButton");
            Assert.Equal("100", Text("HpCount"));
            Assert.Equal(2, Player.TalentsPoints);

            // The two points cover bag size and critical chance; the speed add finds none left, so
            // speed stays at 5.
            Tap("BagSizeAddButton");
            Tap("CritAddButton");
            Tap("SpeedAddButton");
            Assert.Equal("5", Text("SpeedCount"));
            // Once applied, reset refunds nothing: bag 3000 + 100, critical 0.03 + 0.03, health
            // 100.
            Tap("ApplyButton");
            Tap("ResetButton");
            Assert.Equal(new[] { 0, 3100, 100 }, new[] { Player.TalentsPoints, Player.MaxBulletCount, Player.Health });
            Assert.Equal(0.06f, Player.CriticalHitChance, 4);
            Assert.Equal(5f, Player.MoveSpeed);
        }

        [Fact]
        public void ABuffIsBoughtOnceItsTimerRestartsAndItsTimeLeftShows()
        {
            Menu();
            Tap("ShopButton");
            Tap("BuffsTabButton");
            TapIn("BuffsContent", "buff_0");
            // The price field is -1, yet a gem is spent on each buy: 64 after this one and 63
            // after the next.
            Tap("BuyBuffButton");
            var state = Player.BuffStates.Single();
            Assert.Equal(new[] { 0, -1, 64 }, new[] { state.Information.Id, state.Information.Price, Player.Gem });
            // A fresh buff shows 59:59 left.
            Assert.Equal("59:59", Text("SmallBuffTime"));

            // Aging the buff 30 minutes and buying again restarts the same state with a full hour.
            state.BuffTime = DateTime.Now.AddMinutes(-30);
            Tap("BuyBuffButton");
            Assert.Same(state, Player.BuffStates.Single());
            Assert.True(state.TimesUp > TimeSpan.FromMinutes(59));
            Assert.Equal(63, Player.Gem);

            // With no gems the buy fails: the gem count turns red, the money tab comes forward and
            // no second state is added.
            Player.Gem = 0;
            Tap("BuyBuffButton");
            Assert.Equal(Color.red, Colour("GemCount"));
            Assert.Equal(-2f, Tab("MoneyContent"));
            Assert.Single(Player.BuffStates);
        }

        [Fact]
        public void AMoneyPackGoesToBillingWhichAnswersUnpaid()
        {
            Menu();
            Tap("ShopButton");
            Tap("MoneyTabButton");
            // The default pack shows 1500, and selecting money1 shows 100000.
            Assert.Equal("1500", Text("MoneyPackText"));
            TapIn("MoneyContent", "com.pririrex.toyspatrol.money1");
            Assert.Equal("100000", Text("MoneyPackText"));
            // Buying goes to billing, which answers unpaid in red, and money is unchanged.
            Tap("BuyMoneyButton");
            Assert.Equal(Color.red, Colour("StatusBarText"));
            Assert.Contains("money1", Text("StatusBarText"));
            Assert.Equal(1000, Player.Money);
        }

        [Fact]
        public void TheProfileIsReadBackAfterARestart()
        {
            Menu();
            Tap("ShopButton");
            TapIn("WeaponContent", "2");
            Tap("ActiveWeaponButton");
            Tap("ShopCloseButton");
            Tap("InsaneButton");
            Tap("PlayButton");
            // The day's maps as id:type pairs, for comparison after the restart.
            var maps = string.Join(",", Player.AvialebleLevels.Select(l => l.Id + ":" + l.Type));

            // After the path is reassigned, a new PlayerInformation loads the saved profile, which
            // must match the gems, the unlocked but unbought carbine and the maps.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            var restarted = new PlayerInformation();
            restarted.Load();
            Assert.Equal(55, restarted.Gem);
            Assert.Contains(restarted.WeaponStates, w => w.Information.Id == 2 && !w.Available);
            Assert.Equal(maps, string.Join(",", restarted.AvialebleLevels.Select(l => l.Id + ":" + l.Type)));
        }

        [Fact]
        public void TheFriendWalksToAPointAndTheMapDragStaysInBounds()
        {
            Menu();
            var friend = GameObject.Find("WalkingFriend").transform;
            var points = GameObject.Find("Points").transform;
            var targets = Enumerable.Range(0, points.childCount).Select(i => points.GetChild(i).localPosition).ToList();
            // The friend leaves the origin within 2 s and reaches one of the map points within 15
            // s.
            Assert.True(Engine.RunUntil(() => friend.localPosition != Vector3.zero, 2));
            Assert.True(Engine.RunUntil(() => targets.Any(t => (t - friend.localPosition).magnitude < 1e-3f), 15));

            var map = GameObject.Find("Map").transform;
            var drag = Button("MapDrag");
            // Dragging 50 by 20 pixels moves the map 0.5 by 0.2 units, which is 100 pixels per
            // unit.
            drag.SimulateDown(Vector2.zero);
            Engine.Frame();
            drag.SimulateMove(new Vector2(50, 20));
            Engine.Run(0.1f);
            Assert.Equal(0.5f, map.position.x, 4);
            Assert.Equal(0.2f, map.position.y, 4);
            // A huge drag is held at x 20 and y -10.
            drag.SimulateMove(new Vector2(3000, -3000));
            Engine.Run(0.1f);
            drag.SimulateUp();
            Assert.Equal(20f, map.position.x);
            Assert.Equal(-10f, map.position.y);
        }

        [Fact]
        public void ALevelPlaysTheGameSequenceAndEffectsOverIt()
        {
            Menu();
            Tap("InsaneButton");
            Tap("PlayButton");
            // The insane level, scene 5, loads within 1 s.
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "5", 1));
            Engine.Frame();
            var sound = SoundManager.SharedManager;
            var music = sound.GetComponent<AudioSource>();
            // Its music is a looping clip whose name starts with game.
            Assert.StartsWith("game", music.clip.name);
            Assert.True(music.isPlaying && music.loop);

            // An effect plays over the music, and StopBackground then stops the music.
            sound.PlayEffect2D("victory");
            Assert.True(sound.IsEffectPlaying("victory"));
            sound.StopBackground();
            Assert.False(music.isPlaying);
        }

        [Fact]
        public void TheDailyGiftShowsOnTheStatusBarForItsSeconds()
        {
            // A last gift time long past makes the gift due when the menu opens.
            PlayerPrefs.SetString("Player_LastBonusTime", "2000-01-01 00:00:00");
            Menu();
            // The gift adds 1000 money to the starting 1000.
            Assert.Equal(2000, Player.Money);
            Assert.Equal(LanguageManager.GetText("_youReceiveFreeGems"), Text("StatusBarText"));
            Assert.Equal(Color.green, Colour("StatusBarText"));
            // The green message lasts about 3 s: it is still shown at 2.9 and gone by 3.1.
            Engine.Run(2.9f);
            Assert.True(Active("StatusBarText"));
            Engine.Run(0.2f);
            Assert.False(Active("StatusBarText"));
        }

        [Fact]
        public void MenuPurchasesReachAnalytics()
        {
            Menu();
            Tap("InsaneButton");
            // A buff is bought from the begin window and a weapon upgraded from the shop.
            TapIn("BeginBuffsContent", "buff_2");
            Tap("BeginBuyBuffButton");
            Tap("AcceptCloseButton");
            Tap("ShopButton");
            Tap("CurrentUpgradeButton");
            // Exactly these two events carry Player:, in this order.
            Assert.Equal(new[] { "Design Player:BuyBuff:2", "Design Player:UpgradeWeapon:Rifle:2" }, GA.Events.Where(e => e.Contains("Player:")));
        }
    }
}
