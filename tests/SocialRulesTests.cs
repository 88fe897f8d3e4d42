/*
 * Checks the rules behind Google Play sign-in and achievements through SocialHelper. Progress made
 * while signed out is saved on quit, signing in pushes it to the service once, queued actions run
 * only after sign-in, and finished achievements stop counting. ServiceSteps reads the service's
 * step count back, and is also used by SocialJobTests.
 */
using System.Linq;
using Assets.Scripts.Social;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocialRulesTests : World
    {
        /// <summary>
        /// It returns -1 if the load does not call back before returning, and First throws if the
        /// id is not in the list.
        /// </summary>
        internal static int ServiceSteps(string id)
        {
            var steps = -1;
            GoogleGamesManager.OnAchievementsLoaded += (status, list) => steps = list.First(a => a.GetAchievementId() == id).GetCurrentSteps();
            GoogleGamesBinding.DoLoadAchievements();
            return steps;
        }

        [Fact]
        public void SignInBranchesAndTheLocalProgressPushedAfterIt()
        {
            const string kills = "com.pririrex.toyspatrol.achievement.10kills";
            var id = SocialAchievement.Achievements.First(a => a.SharedId == kills).Id;
            var ran = 0;

            // Progress of 3 is made before any sign-in.
            SocialHelper.IncrementAchievementProgress(kills, 3);
            // Quitting writes the decline and the progress for the next start.
            Engine.Quit();
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.False(SocialHelper.IsInitialized);
            Assert.True(SocialHelper.IsUserRejected);
            Assert.Equal(3, PlayerPrefs.GetInt("SocialAchievement_" + id));

            GoogleGamesBinding.SignInAnswer = "success";
            // With the user marked as having declined, CheckAction(false, …) neither signs in nor
            // runs the action.
            SocialHelper.CheckAction(false, () => ran++);
            Assert.False(SocialHelper.IsInitialized);
            Assert.Equal(0, ran);

            // The true argument forces a sign-in. That clears the decline and runs the action, so
            // ran is 1.
            SocialHelper.CheckAction(true, () => ran++);
            Assert.True(SocialHelper.IsInitialized);
            Assert.False(SocialHelper.IsUserRejected);
            Assert.True(ServiceSteps(id) >= 3);

            // Once signed in, the action runs at once: 1 + 10 = 11.
            SocialHelper.CheckAction(false, () => ran += 10);
            Assert.Equal(11, ran);

            // A repeated sign-in runs no earlier action again; a new sign-in pushes the saved progress once.
            GoogleGamesBinding.DoSignIn();
            Assert.Equal(11, ran);
            // A repeated sign-in leaves the service at 3, not 6.
            Assert.Equal(3, ServiceSteps(id));
            GoogleGamesBinding.ResetService();
            SocialHelper.CheckAction(true, null);
            // After the service is reset, a new sign-in pushes the saved 3 again, and only once.
            Assert.Equal(3, ServiceSteps(id));
        }

        [Fact]
        public void FinishedAchievementsStopCountingAndUnlockFillsThem()
        {
            const string blood = "com.pririrex.toyspatrol.achievement.firstblood";
            var achievement = SocialAchievement.Achievements.First(a => a.SharedId == blood);

            SocialHelper.IncrementAchievementProgress(blood, achievement.TargetValue);
            SocialHelper.IncrementAchievementProgress(blood, 5);
            // Progress past the target is not counted.
            Assert.Equal(achievement.TargetValue, achievement.CurrentValue);

            var hp = SocialAchievement.Achievements.First(a => a.SharedId.EndsWith("fullhp"));
            SocialHelper.UnlockAchievement(hp.SharedId, false);
            // Unlocking saves the full target, which is shown by reading it back through the
            // loader.
            Assert.Equal(hp.TargetValue, SocialAchievementLoader.LoadAchievements().First(a => a.Id == hp.Id).CurrentValue);
        }
    }
}
