/*
 * Checks shared services: object pooling in ObjectsCache, the SoundManager's effect limit and
 * volumes, saving and loading of the player profile, and the daily gift. Each test runs on World's
 * fresh engine and advances time through Engine. PlayerPrefs is written before a service is built
 * or a profile loaded, so the settings and saved data are in place when they are read.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
    public class ServicesRulesTests : World
    {
        [Fact]
        public void CacheReusesDisabledObjectsAndDisablesOnTimeout()
        {
            var prefab = new GameObject("Spark").AsPrefab();
            var cache = ObjectsCache.SharedObjectsCache;
            // A pooled object comes back active at the requested position.
            var first = cache.GetGameObject(prefab, new Vector3(1, 2, 3), "Spark");
            Assert.True(first.activeSelf);
            Assert.Equal(new Vector3(1, 2, 3), first.transform.position);

            var second = cache.GetGameObject(prefab, "Spark");
            // While the first object is active, the same prefab gives a new instance.
            Assert.NotSame(first, second);
            cache.DisableObject(first);
            // Once disabled, the first object is handed out again rather than a new one.
            Assert.Same(first, cache.GetGameObject(prefab, "Spark"));

            var called = false;
            // After a 0.5 s delay the object should be disabled and the callback run. Checks at
            // 0.4 s and 0.6 s bracket that moment.
            cache.DisableObject(second, 0.5f, () => called = true);
            Engine.Run(0.4f);
            Assert.True(second.activeSelf);
            Engine.Run(0.2f);
            Assert.False(second.activeSelf);
            Assert.True(called);

            // A pooled object destroyed (as by a scene change) is passed over by the name-only lookup.
            var source = cache.GetGameObject("Beep");
            cache.DisableObject(source);
            Object.Destroy(source);
            // Unity destroys an object at the end of the frame, so a frame runs before the lookup.
            Engine.Frame();
            // Unity's != reports a destroyed object as null, so this checks for a live object.
            Assert.True(cache.GetGameObject("Beep") != null);
        }

        static SoundManager Sound(params string[] clips)
        {
            var sound = new GameObject("Sound").AddComponent<SoundManager>();
            // Each clip lasts 10 s at 1000 samples per second, so no effect ends during a test.
            sound.Clips = Array.ConvertAll(clips, c => AudioClip.Create(c, 10000, 1, 1000, false));
            // One frame lets the new SoundManager start.
            Engine.Frame();
            return sound;
        }

        [Fact]
        public void EffectsBeyondTheLimitAreDroppedUnlessImportant()
        {
            var sound = Sound("a", "b", "c", "d", "e", "f");

            foreach (var clip in new[] { "a", "b", "c", "d", "e" })
            {
                sound.PlayEffect2D(clip);
            }
            // Four effects play and the fifth is dropped.
            Assert.True(sound.IsEffectPlaying("d"));
            Assert.False(sound.IsEffectPlaying("e"));

            // The third argument marks the effect as important, which lets it play past the limit.
            sound.PlayEffect2D("f", 1, true);
            Assert.True(sound.IsEffectPlaying("f"));

            sound.StopEffect("a");
            // Stopping one effect frees a slot, so e now plays.
            sound.PlayEffect2D("e");
            Assert.True(sound.IsEffectPlaying("e"));
        }

        [Fact]
        public void VolumesComeFromTheSavedSettings()
        {
            PlayerPrefs.SetFloat("Settings_MainVolume", 0.5f);
            PlayerPrefs.SetFloat("Settings_EffectVolume", 0.8f);
            var sound = Sound("a");

            sound.PlayEffect2D("a", 0.5f);

            // The expected volume is 0.5 main × 0.8 effect × 0.5 requested = 0.2. Single also
            // requires that exactly one source has a clip.
            Assert.Equal(0.2f, Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Single(a => a.clip != null).volume, 3);
            sound.isMute = true;
            Assert.Equal(0, sound.MainVolume);
        }

        [Fact]
        public void ProfileSurvivesSaveAndLoad()
        {
            var player = PlayerInformation.SharedInformation;
            // The starting profile has 1000 money, 65 gems, level 1 and 3 medicine.
            Assert.Equal(new[] { 1000, 65, 1, 3 }, new[] { player.Money, player.Gem, player.Level, player.MedecineCount });
            player.Money = 1234;
            player.CriticalHitChance = 0.25f;
            player.WeaponStates.Add(new WeaponState { Information = WeaponInformation.Weapons[2], Level = 2, Available = false });
            player.CurrentWeapon = WeaponInformation.Weapons[2];
            player.BuffStates.Add(new BuffState { Information = BuffInformation.Buffs[3], BuffTime = new DateTime(2026, 1, 2, 3, 4, 5) });
            player.AvialebleLevels.Add(new LevelInformation { Id = 4, Type = 2 });
            player.Save();

            var loaded = new PlayerInformation();
            // The same file path is assigned again before loading, as in the other read-back
            // checks.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            loaded.Load();

            Assert.Equal(1234, loaded.Money);
            Assert.Equal(0.25f, loaded.CriticalHitChance);
            // The added weapon comes back second, after the starting weapon with id 1.
            Assert.Equal(new[] { 1, 3 }, loaded.WeaponStates.ConvertAll(w => w.Information.Id));
            Assert.False(loaded.WeaponStates[1].Available);
            Assert.Equal(2, loaded.WeaponStates[1].Level);
            // The equipped weapon comes back at its state's level.
            Assert.Equal(WeaponInformation.Weapons[2].Damage * 1.2, loaded.CurrentWeapon.Damage, 3);
            Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), loaded.BuffStates[0].BuffTime);
            Assert.Equal(3, loaded.BuffStates[0].Information.Id);
            Assert.Equal(2, loaded.AvialebleLevels[0].Type);
        }

        [Fact]
        public void DailyGiftOnlyAfterADay()
        {
            // The last bonus was 23 hours ago, so loading should give no gift and money stays at
            // the starting 1000.
            PlayerPrefs.SetString("Player_LastBonusTime", DateTime.Now.AddHours(-23).ToString("yyyy-MM-dd HH:mm:ss"));
            var early = new PlayerInformation();
            early.Load();
            Assert.Equal(1000, early.Money);
        }
    }
}
