/*
 * Wraps the Google Play Games sign-in, leaderboard and achievement calls so each one runs only
 * when the player is signed in or can be asked to sign in. CheckAction is the gate that every
 * public call goes through. It runs the action at once when the player is signed in; otherwise it
 * starts a sign-in and runs the action from the success handler. A refusal is kept in PlayerPrefs,
 * and later unforced calls then drop their action without prompting. Achievement progress is saved
 * locally before the gate, and each successful sign-in pushes the saved progress to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Assets.Scripts.Social
{
	public static class SocialHelper
	{
		public static bool IsInitialized
		{
			get
			{
				return GoogleGamesBinding.GetIsSignedIn();
			}
		}		

		/// <summary>
		/// Stored as 0 or 1 under a PlayerPrefs key. A failed sign-in sets it to true and a
		/// successful one sets it back to false.
		/// </summary>
		public static bool IsUserRejected
		{
			get
			{
				bool isRejected = Convert.ToBoolean (PlayerPrefs.GetInt ("SocialHelper_Rejected", 0));

				Debug.Log("Rejected: "+isRejected);
				return isRejected;
			}
			set
			{

				PlayerPrefs.SetInt("SocialHelper_Rejected",Convert.ToInt32(value));


			}
		}

		public static void ShowLeaderboardUI(bool forcedAuth)
		{
			CheckAction (forcedAuth, ()=>{GoogleGamesBinding.DoShowAllLeaderboards();}, ()=>{GoogleGamesBinding.DoShowAllLeaderboards();});
		}

		public static void ShowAchievementUI(bool forcedAuth)
		{
			CheckAction (forcedAuth, ()=>{GoogleGamesBinding.DoShowAllAchievements();}, ()=>{GoogleGamesBinding.DoShowAllAchievements();});
		}

		public static void CheckAction(bool forcedAuth,Action onOk)
		{
			CheckAction (forcedAuth, onOk, onOk);
		}

		/// <summary>
		/// When signed in, runs onOk. When not signed in, starts a sign-in if forcedAuth is true or
		/// the player has not refused before, and runs onAuth only if that sign-in succeeds. With
		/// no forcing and a stored refusal, neither action runs.
		/// </summary>
		public static void CheckAction(bool forcedAuth,Action onOk,Action onAuth)
		{
			if((forcedAuth && !IsInitialized) || (!IsInitialized && !IsUserRejected))
			{
				// This call's two handlers remove each other on the first sign-in result, so a later
				// sign-in does not run this call's action again.
				Action onSucceeded = null, onFailed = null;
				GoogleGamesManager.OnSignInSucceeded += onSucceeded = () => 
				{
					GoogleGamesManager.OnSignInSucceeded -= onSucceeded;
					GoogleGamesManager.OnSignInFailed -= onFailed;
					if(onAuth!=null)
						onAuth();

					IsUserRejected=false;
					UnlockAchievement();
				};

				GoogleGamesManager.OnSignInFailed += onFailed = ()=>
				{
					GoogleGamesManager.OnSignInSucceeded -= onSucceeded;
					GoogleGamesManager.OnSignInFailed -= onFailed;
					IsUserRejected = true;
				};



				GoogleGamesBinding.DoSignIn();


			}
			else if(IsInitialized)
			{
				if(onOk!=null)
					onOk();
			}
		}

		private static void UnlockAchievement()
		{
			// Removed when it runs: a handler left from an earlier sign-in would push the same surplus
			// again on each later load.
			Action<int, List<GoogleAchievement>> onLoaded = null;
			GoogleGamesManager.OnAchievementsLoaded += onLoaded = (int arg1, List<GoogleAchievement> arg2) => 
			{
				GoogleGamesManager.OnAchievementsLoaded -= onLoaded;
				foreach(SocialAchievement ach in SocialAchievement.Achievements)
				{

					var googleach = arg2.FirstOrDefault(a=>a.GetAchievementId()==ach.Id);

					if(googleach == null)
						continue;


					// Local progress at or past the target unlocks a standard achievement that the
					// service still shows as locked. Any surplus of local progress over the
					// service's steps is then sent as an increment: local 7 and remote 4 sends 3.
					if(ach.CurrentValue >= ach.TargetValue && googleach.IsStandardAchievement() && !googleach.IsUnlocked())
					{
						GoogleGamesBinding.DoUnlockAchievement(googleach.GetAchievementId());
					}

					if(ach.CurrentValue > googleach.GetCurrentSteps())
					{
						GoogleGamesBinding.DoIncrementAchievement(googleach.GetAchievementId(), ach.CurrentValue - googleach.GetCurrentSteps());
					}

				}
			};

			GoogleGamesBinding.DoLoadAchievements();
		}

		public static void ReportScore(string leaderboard, long score, bool forcedAuth)
		{
			CheckAction(forcedAuth, ()=>{GoogleGamesBinding.DoSubmitScore(leaderboard, score);});
		}

		public static void IncrementAchievementProgress(string achievement, int progress, bool forcedAuth = false)
		{
			var ach = SocialAchievement.Achievements.FirstOrDefault(a=>a.SharedId == achievement);

			// An achievement already complete locally gets nothing added or sent. Otherwise the
			// full progress is added, so target 10, current 9 and progress 5 leaves 14.
			if(ach.CurrentValue >= ach.TargetValue)
				return;

			ach.CurrentValue+=progress;
			ach.SaveProgress();

			CheckAction(forcedAuth, ()=>{GoogleGamesBinding.DoIncrementAchievement(ach.Id, progress);});
		}

		public static void UnlockAchievement(string achievement, bool forcedAuth)
		{
			var ach = SocialAchievement.Achievements.FirstOrDefault(a=>a.SharedId == achievement);

			if(ach.CurrentValue >= ach.TargetValue)
				return;

			ach.CurrentValue = ach.TargetValue;
			ach.SaveProgress();

			CheckAction(forcedAuth, ()=>{GoogleGamesBinding.DoUnlockAchievement(ach.Id);});
		}



	}
}
