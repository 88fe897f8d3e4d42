/*
 * Holds one Facebook friend built from a graph response entry, plus the photo texture downloaded
 * for that friend. LoadFriends replaces the shared static list from the response's data array, and
 * the friend views read that list. ImageDownloaded is called once the texture has been set, to
 * tell the view listening on OnImageLoaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.SocialNetworks
{
	public class FacebookFriend 
	{
		public static List<FacebookFriend> Friends = null;
		public long Id { get; set; }
		
		public string Name { get; set; }
		
		public string Photo { get; set; }
		
		public bool IsInstalled { get; set; }
		
		public Texture2D PhotoTexture { get; set; }

		public string Username
		{
			get; set;
		}

		private FacebookFriend ()
		{
		}

		public FacebookFriend (IDictionary obj)
		{
			Name = obj ["name"] as string;
			Id = long.Parse (obj ["id"] as string);
			// Only the presence of the key is checked, not its value.
			IsInstalled = obj.Contains ("installed");
			
			var picture = obj ["picture"] as IDictionary;
			var pictureData = picture ["data"] as IDictionary;
			Photo = pictureData ["url"] as string;

			Username = obj["username"] as string;
		}


		public event Action OnImageLoaded;

		public void ImageDownloaded()
		{
			// A photo that arrives after its view is gone has no handler to call.
			if (OnImageLoaded != null)
			{
				OnImageLoaded();
			}
		}

		public static void LoadFriends(object obj)
		{
			Debug.Log("Load friends");
			// A new list is made before parsing, so any earlier list is dropped even when this
			// response is empty.
			Friends = new List<FacebookFriend>();
			var dict = obj as IDictionary;
			var frs = dict["data"] as IList;
			foreach(IDictionary dct in frs)
			{
				Friends.Add(new FacebookFriend(dct));

			}
		}

		public override string ToString ()
		{
			return string.Format ("[FacebookFriend: Id={0}, Name={1}, Photo={2}, IsInstalled={3}]", Id, Name, Photo, IsInstalled);
		}



	}
}
