/*
 * Reads the "AchievementsAndroid" text asset from Resources and deserializes it with XmlSerializer
 * into a list of SocialAchievement objects. Before returning the list, it loads each item's saved
 * progress from PlayerPrefs. SaveAchievements only cuts a fixed title at its first '(' and logs
 * the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Social
{
    public class SocialAchievementLoader
    {
        public static List<SocialAchievement> LoadAchievements(TextAsset xmlFile)
        {
            var reader = new StringReader(xmlFile.text);
            // Setting XmlResolver to null stops the reader from fetching any external DTD or
            // entity that the file refers to.
            var xml = XmlReader.Create(reader, new XmlReaderSettings { XmlResolver = null });
            var xmlSerializer = new XmlSerializer(typeof(List<SocialAchievement>));
            var achievements = (List<SocialAchievement>)xmlSerializer.Deserialize(xml);

            foreach (var item in achievements)
            {
                item.LoadProgress();
            }

            return achievements;
        }

        public static List<SocialAchievement> LoadAchievements()
        {
            TextAsset xmlFile = (TextAsset)Resources.Load("AchievementsAndroid", typeof(TextAsset));
            return LoadAchievements(xmlFile);
        }

        public static void SaveAchievements()
        {
            string itemTitle = "Gems 0 (Angry Warrior Fantssy Slasher)";
            // For this title, Remove drops everything from the bracket onward, which leaves "Gems
            // 0 " with its trailing space.
            var bracketIndex = itemTitle.IndexOf('(');
            if (bracketIndex >= 0)
                itemTitle = itemTitle.Remove(bracketIndex);
            Debug.Log(itemTitle);
        }
    }
}
