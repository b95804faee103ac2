// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service: init, login, graph calls answered from
// its own user table (names, friends, blank profile pictures), app requests and app events recorded where the host
// can read them. Replies arrive on the next engine frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET, POST }

	public interface IResult { string Error { get; } bool Cancelled { get; } IDictionary<string, object> ResultDictionary { get; } }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IAppRequestResult : IResult { string RequestID { get; } }

	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
		public AccessToken AccessToken { get; set; }
		public string RequestID { get; set; }
	}

	public class AccessToken
	{
		public string TokenString, UserId;
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public static class Utilities
	{
		public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
		{
			object v;
			if (dictionary != null && dictionary.TryGetValue(key, out v) && v is T t) { value = t; return true; }
			value = default(T);
			return false;
		}
	}

	public static class FB
	{
		public class User { public string id, name; public List<string> friends = new List<string>(); }
		public class SentRequest { public string message, data, title; public List<string> to; }

		/// <summary>Host: Facebook's users.</summary>
		public static readonly Dictionary<string, User> users = new Dictionary<string, User>();
		/// <summary>Host: who answers the login dialog on this device; null cancels it.</summary>
		public static string deviceUser;
		public static readonly List<SentRequest> sentRequests = new List<SentRequest>();
		public static readonly List<string> appEvents = new List<string>();

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static User AddUser(string id, string name, params string[] friends)
		{
			var u = users[id] = new User { id = id, name = name, friends = friends.ToList() };
			foreach (var f in friends) if (users.ContainsKey(f) && !users[f].friends.Contains(id)) users[f].friends.Add(id);
			return u;
		}

		/// <summary>Host: a fresh device and a fresh user table.</summary>
		public static void Reset() { users.Clear(); sentRequests.Clear(); appEvents.Clear(); deviceUser = null; IsInitialized = false; AccessToken.CurrentAccessToken = null; }

		/// <summary>Host: the app starts again on this device: the SDK is not initialised and holds no session.</summary>
		public static void RestartApp() { IsInitialized = false; AccessToken.CurrentAccessToken = null; }

		public static User UserForToken(string token) { return users.Values.FirstOrDefault(u => "token-" + u.id == token); }

		public static void Init(InitDelegate onInitComplete = null) { Engine.Later(() => { IsInitialized = true; if (onInitComplete != null) onInitComplete(); }); }

		/// <summary>
		/// The permissions list is ignored in this stub, whereas the real SDK asks the user to
		/// grant those permissions.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Engine.Later(() =>
			{
				var r = new Result();
				if (!IsInitialized) r.Error = "FB.Init has not been called";
				else if (deviceUser == null || !users.ContainsKey(deviceUser)) r.Cancelled = true;
				else r.AccessToken = AccessToken.CurrentAccessToken = new AccessToken { TokenString = "token-" + deviceUser, UserId = deviceUser };
				callback(r);
			});
		}

		/// <summary>Answers "/me", "/ID" (id, name), "/me/friends" (data: friends' ids and names) and "/ID/picture" (a blank texture).</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// The method argument is ignored, and a picture query gives a blank 100x100 texture in
			// this stub, whereas the real SDK returns the user's actual picture.
			Engine.Later(() =>
			{
				var r = new Result();
				var path = query.Split('?')[0].Trim('/').Split('/');
				var id = path[0] == "me" && IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : path[0];
				User u;
				if (Application.internetReachability == NetworkReachability.NotReachable) r.Error = "Network error";
				else if (!users.TryGetValue(id, out u)) r.Error = "Unknown path components: /" + path[0];
				else if (path.Length > 1 && path[1] == "picture") r.Texture = new Texture2D(100, 100) { name = "picture of " + u.id };
				else if (path.Length > 1 && path[1] == "friends")
					r.ResultDictionary = new Dictionary<string, object> { { "data", u.friends.Select(f => (object)new Dictionary<string, object> { { "id", f }, { "name", users[f].name } }).ToList() } };
				else r.ResultDictionary = new Dictionary<string, object> { { "id", u.id }, { "name", u.name } };
				callback(r);
			});
		}

		/// <summary>
		/// The filters, excludeIds and maxRecipients arguments are ignored, and a null recipient
		/// list sends to all of the user's friends at once, whereas the real SDK opens a dialog
		/// where the user picks recipients.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Engine.Later(() =>
			{
				var r = new Result();
				if (!IsLoggedIn) r.Error = "Not logged in";
				else
				{
					var req = new SentRequest { message = message, data = data, title = title, to = (to ?? users[AccessToken.CurrentAccessToken.UserId].friends).ToList() };
					sentRequests.Add(req);
					r.RequestID = "request-" + sentRequests.Count;
				}
				if (callback != null) callback(r);
			});
		}

		/// <summary>
		/// In this stub valueToSum is dropped and only the event name and parameters are recorded,
		/// whereas the real SDK logs the value along with the event.
		/// </summary>
		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			appEvents.Add(logEvent + (parameters == null ? "" : " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value))));
		}
	}
}
