// Settings of the Facebook sign-in stand-in: the one local user it logs in (from the environment, or set by the host or a test).
using System;

namespace Facebook.Unity
{
	public static class FBLocalUser
	{
		public static string Id = Setting("FB_LOCAL_USER_ID", "100000000000001");
		public static string Token = Setting("FB_LOCAL_TOKEN", "local-user-token");
		public static string Name = Setting("FB_LOCAL_NAME", "Local Player");
		public static string FirstName = Setting("FB_LOCAL_FIRST_NAME", "Local");
		public static string Email = Setting("FB_LOCAL_EMAIL", "local.player@localhost");
		public static string Locale = Setting("FB_LOCAL_LOCALE", "en_US");
		// Downloaded by the game with WWW after the profile request.
		public static string PictureUrl = Setting("FB_LOCAL_PICTURE_URL", Picture(Id));
		// The user's friends: Facebook ids, comma-separated, each with the picture the web stand-in serves.
		public static string Friends = Setting("FB_LOCAL_FRIENDS", "");

		public static string Picture(string id)
		{
			return "http://127.0.0.1/fb/" + id + "/picture.png";
		}

		static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}
