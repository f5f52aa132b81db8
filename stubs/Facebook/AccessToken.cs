// Stand-in for Facebook.Unity.AccessToken: the token of the signed-in local user.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public class AccessToken
	{
		/// <summary>
		/// The token of the current login, null when logged out.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		internal List<string> Permissions { get; private set; }

		internal AccessToken(string tokenString, string userId, List<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			Permissions = permissions;
		}
	}
}
