/*
 * Describes one achievement read from XML. Its progress is stored in PlayerPrefs under
 * "SocialAchievement_" followed by its Id. The static Achievements list is loaded from resources
 * the first time the class is used.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using UnityEngine;

namespace Assets.Scripts.Social
{
    public class SocialAchievement
    {
        [NonSerialized]
        public static List<SocialAchievement> Achievements = SocialAchievementLoader.LoadAchievements();

        public string Id { get; set; }
        public string SharedId { get; set; }
        public int TargetValue { get; set; }

        public int CurrentValue { get; set; }
        /// <summary>
        /// The result is not clamped. For example, 3 of 4 gives 75, and 6 of 4 gives 150. With a
        /// TargetValue of 0, the float division gives infinity or NaN.
        /// </summary>
        public float Percent { get { return ((float)CurrentValue / (float)TargetValue) * 100; } }

        public void LoadProgress()
        {
            CurrentValue = PlayerPrefs.GetInt("SocialAchievement_" + Id, 0);
        }

        public void SaveProgress()
        {
            PlayerPrefs.SetInt("SocialAchievement_" + Id, CurrentValue);
        }

    }
}
