/*
 * Checks the rules under the menu screens: buff prices and timers, weapon stats per level, the
 * maps rolled for a new day, paid purchases, the status bar and the background music sequence.
 * Each test either drives the menu through the Tap, Text, Colour and Active helpers imported from
 * MenuJobTests, or builds components by hand and advances time with Engine.Frame, Engine.Run and
 * Engine.RunUntil. Values the menu should start from, such as the player level, are written to
 * PlayerPrefs before Menu() is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.IAP;
using UnityEngine;
using Xunit;
using static Game.Tests.MenuJobTests;

namespace Game.Tests
{
    /// <summary>The rules the menu jobs rest on: prices, timers, weapon levels, the daily maps, paid purchases.</summary>
    public class MenuRulesTests : World
    {
        [Fact]
        public void BuffPricesFollowThePlayerLevelAndTimersRunOut()
        {
            // The level is saved before the menu opens; the prices asserted below are the ones
            // shown at level 3.
            PlayerPrefs.SetInt("Player_Level", 3);
            Menu();
            Tap("ShopButton");
            Tap("BuffsTabButton");
            TapIn("BuffsContent", "buff_2");
            Assert.Equal("21", Text("BuffPrice"));
            TapIn("BuffsContent", "buff_3");
            Assert.Equal("9000", Text("BuffPrice"));
            // The starting profile holds 1000 money (see ProfileSurvivesSaveAndLoad), so a 9000
            // buff can't be bought: the money counter turns red and no buff state is added.
            Tap("BuyBuffButton");
            Assert.Equal(Color.red, Colour("MoneyCount"));
            Assert.Empty(Player.BuffStates);

            var over = new BuffState { Information = BuffInformation.Buffs[0], BuffTime = DateTime.Now.AddHours(-2) };
            var half = new BuffState { Information = BuffInformation.Buffs[0], BuffTime = DateTime.Now.AddMinutes(-30) };
            // Two hours after the start, the time left is zero rather than negative.
            Assert.Equal(TimeSpan.Zero, over.TimesUp);
            Assert.True(over.IsTimesUp);
            // Thirty minutes after the start, about thirty minutes are left. The small range
            // allows for the time that passes between building the state and reading it.
            Assert.InRange(half.TimesUp.TotalMinutes, 29.9, 30);
            Assert.False(half.IsTimesUp);
        }

        [Fact]
        public void WeaponLevelsGrowStatsAndUpgradePrice()
        {
            // The expected values are checked against a state's level 3 data. 39 is 1.3 times 30,
            // the same step per level that the profile test expects at level 2 (×1.2). The upgrade
            // price is 1200 × (3 + 1) = 4800, and the purchase price does not change with level.
            var shotgun = new WeaponState { Information = WeaponInformation.Weapons[2] }.GetLevelInformation(3);
            Assert.Equal(39f, shotgun.Damage, 4);
            Assert.Equal(0.73f, shotgun.Accuracy, 4);
            Assert.Equal(1.95f, shotgun.CriticalHitDamage, 4);
            Assert.Equal(0.5f / 1.15f, shotgun.Speed, 4);
            Assert.Equal(1200 * 4, shotgun.UpgradePrice);
            Assert.Equal(6000, shotgun.Price);

            var sniper = new WeaponState { Information = WeaponInformation.Weapons[4] };
            // At level 5 the sniper's accuracy is expected to stop at 1.
            Assert.Equal(1f, sniper.GetLevelInformation(5).Accuracy);
            // Level data is a separate object even at level 0, so changes to it leave the shared
            // catalog entry alone.
            Assert.NotSame(sniper.Information, sniper.GetLevelInformation(0));
        }

        /// <summary>The maps LevelManager rolls for a new day at a player level with the given seed.</summary>
        static List<int> NewDay(int level, int seed)
        {
            // The profile is reset and the random seed is fixed, so each seed gives one repeatable
            // roll.
            Player.Level = level;
            Player.AvialebleLevels.Clear();
            UnityEngine.Random.seed = seed;
            Build(() =>
            {
                var levels = new GameObject("LevelManager").AddComponent<LevelManager>();
                // Seven map buttons named "0" to "6" are built. The check below expects the active
                // buttons to be exactly the rolled map ids.
                levels.points = Enumerable.Range(0, 7).Select(i => new GameObject(i.ToString()).AddComponent<tk2dUIItem>().gameObject).ToArray();
                levels.insaneLevel = new GameObject("InsaneButton").AddComponent<tk2dUIItem>().gameObject;
                levels.MapsCount = 7;
                levels.TypesCount = 4;
            });
            // One frame lets the new LevelManager roll the day.
            Engine.Frame();
            // With TypesCount 4, every rolled type is expected to fall in 0..3.
            Assert.All(Player.AvialebleLevels, l => Assert.InRange(l.Type, 0, 3));
            Assert.Equal(Player.AvialebleLevels.Select(l => l.Id).OrderBy(i => i), Enumerable.Range(0, 7).Where(i => Active(i.ToString())));
            // The ids are returned in roll order.
            return Player.AvialebleLevels.Select(l => l.Id).ToList();
        }

        [Fact]
        public void ANewDayHasAtLeastOneMapAndMapFourWaitsForLevelFour()
        {
            // Three hundred seeds at level 3 are checked. Every day has a map, none has map 4, no
            // day repeats a map, and at least one day offers a single map.
            var low = Enumerable.Range(0, 300).Select(seed => NewDay(3, seed)).ToList();
            Assert.All(low, day => Assert.NotEmpty(day));
            Assert.DoesNotContain(low, day => day.Contains(4));
            Assert.Contains(low, day => day.Count == 1);
            Assert.All(low, day => Assert.Equal(day.Count, day.Distinct().Count()));

            // At level 4, map 4 is expected to appear within the first twenty seeds.
            Assert.Contains(Enumerable.Range(0, 20), seed => NewDay(4, seed).Contains(4));
        }

        [Fact]
        public void PaidPurchasesPayTheirPackSaveAndReportSuccess()
        {
            Menu();
            // The cast throws if a different purchase manager is installed.
            var billing = (AndroidAppPurchase)IAPManager.PurchaseManager;
            // Each entry is a product suffix with the gems and money it should add. For example,
            // pack0 adds 2000 gems and 1,000,000 money.
            var packs = new[] { ("gem0", 100, 0), ("gem1", 500, 0), ("gem2", 1500, 0), ("money0", 0, 20000), ("money1", 0, 100000), ("money2", 0, 500000), ("pack0", 2000, 1000000) };
            foreach (var (id, gems, money) in packs)
            {
                // The balances are taken before each purchase so that only its own delta is
                // compared.
                int gem = Player.Gem, coins = Player.Money;
                billing.CompletePaidPurchaseForTest("com.pririrex.toyspatrol." + id);
                Assert.Equal(gems, Player.Gem - gem);
                Assert.Equal(money, Player.Money - coins);
                // The same file path is assigned again before the saved values are read. The check
                // compares the live balances with what PlayerPrefs then returns.
                PlayerPrefs.FilePath = PlayerPrefs.FilePath;
                Assert.Equal(new[] { Player.Gem, Player.Money }, new[] { PlayerPrefs.GetInt("Player_Gem"), PlayerPrefs.GetInt("Player_Money") });
            }
            // These checks see the state left by the last purchase, pack0.
            Assert.Equal(Color.green, Colour("StatusBarText"));
            Assert.Equal(LanguageManager.GetText("_purchaseComplete"), Text("StatusBarText"));
            Assert.Equal(Color.green, Colour("MoneyCount"));
            Assert.Contains("Business BuyCurrency:Pack0 2499 USD", GA.Events);
        }

        [Fact]
        public void ANewerStatusMessageKeepsTheBarUp()
        {
            Menu();
            // The first message is shown at t = 0 for one second, and the second at t = 0.5 for
            // one second.
            StatusBar.SharedBar.ShowBar(BarStatus.Success, "first", 1);
            Engine.Run(0.5f);
            StatusBar.SharedBar.ShowBar(BarStatus.Error, "second", 1);
            Engine.Run(0.7f);
            // At t = 1.2 the first message's second has passed, but the bar still shows the newer
            // one in red.
            Assert.Equal("second", Text("StatusBarText"));
            Assert.Equal(Color.red, Colour("StatusBarText"));
            Engine.Run(0.4f);
            // At t = 1.6 the second message's time, which ended at 1.5, is over and the bar is
            // hidden.
            Assert.False(Active("StatusBarText"));
        }

        [Fact]
        public void TheBackgroundSequenceMovesOnAfterEachClipAndWraps()
        {
            var sound = new GameObject("Sound").AddComponent<SoundManager>();
            // At 1000 samples per second these clips last 0.2 s, 0.3 s and 0.1 s.
            sound.Clips = new[] { AudioClip.Create("a", 200, 1, 1000, false), AudioClip.Create("b", 300, 1, 1000, false), AudioClip.Create("c", 100, 1, 1000, false) };
            // Clips a and b form the "game" sequence; c alone forms "menu".
            sound.Backgrounds = new[] { "a", "b", "c" }.Select((c, i) => new SoundManager.BackgroundSequence { ClipName = c, SequenceName = c == "c" ? "menu" : "game", SequenceIndex = i }).ToArray();
            Engine.Frame();
            sound.PlayBackgroundSequence("game");
            var music = sound.GetComponent<AudioSource>();
            var first = music.clip.name;
            var order = new List<string> { first };
            for (var i = 0; i < 3; i++)
            {
                // Each wait of up to 0.5 s is longer than the longest clip, so a clip that doesn't
                // advance fails the check.
                Assert.True(Engine.RunUntil(() => music.clip.name != order.Last(), 0.5f));
                order.Add(music.clip.name);
            }
            // The sequence may start on either clip. After that it has to alternate and wrap to
            // the start.
            Assert.Equal(first == "a" ? new[] { "a", "b", "a", "b" } : new[] { "b", "a", "b", "a" }, order);
            sound.PlayBackgroundSequence("menu");
            // Switching sequences changes the clip at once, without waiting for the current one to
            // finish.
            Assert.Equal("c", music.clip.name);
            // Stopped music stays stopped past the clip's length and its sequence can start again.
            sound.StopBackground();
            Assert.False(Engine.RunUntil(() => music.isPlaying, 0.5f));
            sound.PlayBackgroundSequence("menu");
            Assert.True(music.isPlaying);
        }
    }
}
