// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): signs in one local user and answers the Graph requests the game makes from that user's fields.
using System.Collections.Generic;
using System.Text;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(IResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// The SDK is ready from the next frame on, when onInitComplete is called.
		/// </summary>
		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
		{
			FBCallbackQueue.Post(delegate
			{
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
			// App-launch events have no analytics service to go to here.
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// Logs the local user in (see FBLocalUser), adding the asked permissions to those already granted.
		/// </summary>
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate callback)
		{
			// Every asked permission is granted, with no dialog shown; the real SDK shows its
			// login dialog and grants only the permissions the user accepts.
			List<string> granted = new List<string>(permissions);
			FBCallbackQueue.Post(delegate
			{
				if (IsInitialized == false)
				{
					Deliver(callback, new FBResult(null, "FB.Init has not completed", false));
					return;
				}

				AccessToken current = AccessToken.CurrentAccessToken;
				if (current != null && current.UserId == FBLocalUser.Id)
				{
					foreach (string permission in current.Permissions)
					{
						if (granted.Contains(permission) == false)
							granted.Add(permission);
					}
				}
				AccessToken.CurrentAccessToken = new AccessToken(FBLocalUser.Token, FBLocalUser.Id, granted);

				StringBuilder raw = new StringBuilder("{");
				AppendField(raw, "user_id", FBLocalUser.Id);
				raw.Append(',');
				AppendField(raw, "access_token", FBLocalUser.Token);
				raw.Append(',');
				AppendField(raw, "granted_permissions", string.Join(",", granted.ToArray()));
				raw.Append('}');
				Deliver(callback, new FBResult(raw.ToString(), null, false));
			});
		}

		/// <summary>
		/// Answers "/me" (its ?fields=, friends{picture} among them), "/me/permissions" and the friend lists of the logged-in local user.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			// The answer is built from FBLocalUser's fields without any network request, whereas
			// the real FB.API sends the query to the Graph API.
			FBCallbackQueue.Post(delegate
			{
				Deliver(callback, Answer(query, method));
			});
		}

		static FBResult Answer(string query, HttpMethod method)
		{
			AccessToken token = AccessToken.CurrentAccessToken;
			if (token == null)
				return new FBResult(null, "An active access token must be used to query information about the current user.", false);
			// Only GET is answered here, while the real FB.API also sends POST and DELETE
			// requests.
			if (method != HttpMethod.GET)
				return new FBResult(null, "Unsupported method " + method + " for " + query, false);

			string path = query;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			int queryStart = query.IndexOf('?');
			if (queryStart >= 0)
			{
				path = query.Substring(0, queryStart);
				foreach (string pair in query.Substring(queryStart + 1).Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						parameters[pair.Substring(0, eq)] = System.Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
			}
			path = path.TrimEnd('/');

			StringBuilder raw = new StringBuilder();
			if (path == "/me" || path == "/" + token.UserId)
			{
				string fields;
				if (parameters.TryGetValue("fields", out fields) == false)
					fields = "id,name";

				raw.Append('{');
				bool first = true;
				foreach (string field in fields.Split(','))
				{
					string value = null;
					switch (field)
					{
						case "id": value = token.UserId; break;
						case "name": value = FBLocalUser.Name; break;
						case "first_name": value = FBLocalUser.FirstName; break;
						case "email": value = FBLocalUser.Email; break;
						case "locale": value = FBLocalUser.Locale; break;
						case "picture": case "friends{picture}": break;
						// Any other field is left out of the answer, whereas the Graph API returns
						// an error for a field that does not exist.
						default: continue;
					}
					if (first == false)
						raw.Append(',');
					first = false;
					if (field == "picture")
						AppendPicture(raw, FBLocalUser.PictureUrl);
					else if (field == "friends{picture}")
						AppendFriends(raw.Append("\"friends\":"));
					else
					{
						AppendField(raw, field, value);
					}
				}
				raw.Append('}');
			}
			else if (path == "/me/permissions")
			{
				raw.Append("{\"data\":[");
				for (int i = 0; i < token.Permissions.Count; i++)
				{
					if (i > 0)
						raw.Append(',');
					raw.Append('{');
					AppendField(raw, "permission", token.Permissions[i]);
					raw.Append(",\"status\":\"granted\"}");
				}
				raw.Append("]}");
			}
			else if (path == "/me/friends")
			{
				AppendFriends(raw);
			}
			else if (path == "/me/taggable_friends")
			{
				// The local user has no friends outside the game to tag.
				raw.Append("{\"data\":[]}");
			}
			else
			{
				return new FBResult(null, "Unknown path components: " + path, false);
			}
			return new FBResult(raw.ToString(), null, false);
		}

		static void Deliver(FacebookDelegate callback, FBResult result)
		{
			if (callback != null)
				callback(result);
		}

		static void AppendPicture(StringBuilder raw, string url)
		{
			raw.Append("\"picture\":{\"data\":{");
			AppendField(raw, "url", url);
			raw.Append(",\"is_silhouette\":false}}");
		}

		// {"data":[...]}: the local user's friends (FBLocalUser.Friends), each its id and picture
		static void AppendFriends(StringBuilder raw)
		{
			raw.Append("{\"data\":[");
			string[] ids = FBLocalUser.Friends.Split(',', System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < ids.Length; i++)
			{
				raw.Append(i > 0 ? ",{" : "{");
				AppendField(raw, "id", ids[i]);
				AppendPicture(raw.Append(','), FBLocalUser.Picture(ids[i]));
				raw.Append('}');
			}
			raw.Append("]}");
		}

		static void AppendField(StringBuilder raw, string name, string value)
		{
			raw.Append(System.Text.Json.JsonSerializer.Serialize(name));
			raw.Append(':');
			raw.Append(System.Text.Json.JsonSerializer.Serialize(value));
		}
	}
}
