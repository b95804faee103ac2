// Stand-in for the PlayFab client SDK and its backend: an in-process title with accounts (by device id or Facebook
// token), account info, title data read from playfab-title.json beside this file, user data with permissions, one
// virtual currency with a new account's balance from the same file, server time and PlayFab ids for Facebook ids.
// Replies arrive on the next engine frame; with the device off the network every call fails.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.ClientModels
{
	[Serializable] public class UserFacebookInfo { public string FacebookId; public string FullName; }
	[Serializable] public class UserCustomIdInfo { public string CustomId; }
	[Serializable] public class UserAccountInfo { public string PlayFabId; public UserFacebookInfo FacebookInfo; public UserCustomIdInfo CustomIdInfo; }
	public enum UserDataPermission { Private, Public }
	public class UserDataRecord { public string Value; public UserDataPermission? Permission; }
	public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; }
	public class LoginWithFacebookRequest { public string AccessToken; public bool? CreateAccount; }
	/// <summary>
	/// Only PlayFabId comes back here; the SDK's login result also holds the session ticket,
	/// NewlyCreated and more.
	/// </summary>
	public class LoginResult { public string PlayFabId; }
	public class GetAccountInfoRequest { }
	public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }
	public class GetTitleDataRequest { }
	public class GetTitleDataResult { public Dictionary<string, string> Data; }
	public class GetUserDataRequest { public string PlayFabId; public List<string> Keys; }
	public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
	public class UpdateUserDataResult { }
	public class GetUserInventoryRequest { }
	/// <summary>
	/// Only the currency balance comes back; the SDK's inventory result also lists the Inventory
	/// items and VirtualCurrencyRechargeTimes.
	/// </summary>
	public class GetUserInventoryResult { public Dictionary<string, int> VirtualCurrency; }
	public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class SubtractUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
	public class ModifyUserVirtualCurrencyResult { public string VirtualCurrency; public int Balance; }
	public class GetTimeRequest { }
	public class GetTimeResult { public DateTime Time; }
	public class GetPlayFabIDsFromFacebookIDsRequest { public List<string> FacebookIDs; }
	public class FacebookPlayFabIdPair { public string FacebookId; public string PlayFabId; }
	public class GetPlayFabIDsFromFacebookIDsResult { public List<FacebookPlayFabIdPair> Data; }
}

namespace PlayFab
{
	/// <summary>
	/// Error is a plain string name here, such as "AccountNotFound" or "ConnectionError", where the
	/// SDK uses the PlayFabErrorCode enum, and ErrorMessage just repeats it.
	/// </summary>
	public class PlayFabError { public string Error; public string ErrorMessage; }

	/// <summary>The backend behind the client API; the host may add accounts and read or change their data.</summary>
	public static class PlayFabServer
	{
		public class Account
		{
			public string PlayFabId, CustomId, FacebookId, FullName;
			public int chips;
			public readonly Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
		}
		public static readonly List<Account> accounts = new List<Account>();
		public static Dictionary<string, string> titleData;
		public static string currency;
		public static int newAccountChips;
		/// <summary>The server's clock.</summary>
		public static Func<DateTime> now = () => DateTime.UtcNow;
		internal static Account current;

		static PlayFabServer() { Reset(); }

		/// <summary>A new title: no accounts, configuration read again from playfab-title.json.</summary>
		public static void Reset()
		{
			accounts.Clear(); current = null;
			var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "playfab-title.json"))).RootElement;
			titleData = doc.GetProperty("titleData").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ToString());
			currency = doc.GetProperty("currency").GetString();
			newAccountChips = doc.GetProperty("newAccountChips").GetInt32();
		}

		public static Account CreateAccount(string customId, string facebookId, string fullName)
		{
			var a = new Account { PlayFabId = (accounts.Count + 0x1000).ToString("X8"), CustomId = customId, FacebookId = facebookId, FullName = fullName, chips = newAccountChips };
			accounts.Add(a);
			return a;
		}
	}

	public static class PlayFabClientAPI
	{
		static void Reply<T>(Func<T> work, Action<T> ok, Action<PlayFabError> fail)
		{
			Engine.Later(() =>
			{
				string error = Application.internetReachability == NetworkReachability.NotReachable ? "ConnectionError" : null;
				T result = default(T);
				if (error == null) { try { result = work(); } catch (InvalidOperationException e) { error = e.Message; } }
				if (error == null) { if (ok != null) ok(result); }
				else if (fail != null) fail(new PlayFabError { Error = error, ErrorMessage = error });
			});
		}
		static PlayFabServer.Account Me() { if (PlayFabServer.current == null) throw new InvalidOperationException("NotAuthenticated"); return PlayFabServer.current; }
		static LoginResult Login(PlayFabServer.Account a, Func<PlayFabServer.Account> create)
		{
			PlayFabServer.current = a ?? create();
			return new LoginResult { PlayFabId = PlayFabServer.current.PlayFabId };
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				var a = PlayFabServer.accounts.FirstOrDefault(x => x.CustomId == request.CustomId);
				if (a == null && request.CreateAccount != true) throw new InvalidOperationException("AccountNotFound");
				return Login(a, () => PlayFabServer.CreateAccount(request.CustomId, null, null));
			}, ok, fail);
		}

		/// <summary>The token is checked with the Facebook stand-in, as PlayFab checks it with Facebook.</summary>
		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				var user = Facebook.Unity.FB.UserForToken(request.AccessToken);
				if (user == null) throw new InvalidOperationException("InvalidFacebookToken");
				var a = PlayFabServer.accounts.FirstOrDefault(x => x.FacebookId == user.id);
				if (a == null && request.CreateAccount != true) throw new InvalidOperationException("AccountNotFound");
				return Login(a, () => PlayFabServer.CreateAccount(null, user.id, user.name));
			}, ok, fail);
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				var a = Me();
				return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { PlayFabId = a.PlayFabId, FacebookInfo = a.FacebookId == null ? null : new UserFacebookInfo { FacebookId = a.FacebookId, FullName = a.FullName }, CustomIdInfo = a.CustomId == null ? null : new UserCustomIdInfo { CustomId = a.CustomId } } };
			}, ok, fail);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> ok, Action<PlayFabError> fail)
		{
			Reply(() => new GetTitleDataResult { Data = new Dictionary<string, string>(PlayFabServer.titleData) }, ok, fail);
		}

		/// <summary>Another player's data shows only its public records.</summary>
		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				var me = Me();
				var a = request.PlayFabId == null ? me : PlayFabServer.accounts.FirstOrDefault(x => x.PlayFabId == request.PlayFabId);
				if (a == null) throw new InvalidOperationException("AccountNotFound");
				return new GetUserDataResult { Data = a.data.Where(p => (request.Keys == null || request.Keys.Contains(p.Key)) && (a == me || p.Value.Permission == UserDataPermission.Public)).ToDictionary(p => p.Key, p => p.Value) };
			}, ok, fail);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				var a = Me();
				foreach (var p in request.Data) a.data[p.Key] = new UserDataRecord { Value = p.Value, Permission = request.Permission ?? UserDataPermission.Private };
				return new UpdateUserDataResult();
			}, ok, fail);
		}

		public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> ok, Action<PlayFabError> fail)
		{
			Reply(() => new GetUserInventoryResult { VirtualCurrency = new Dictionary<string, int> { { PlayFabServer.currency, Me().chips } } }, ok, fail);
		}

		public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail)
		{
			Reply(() => Modify(request.VirtualCurrency, request.Amount), ok, fail);
		}

		public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> fail)
		{
			Reply(() => Modify(request.VirtualCurrency, -request.Amount), ok, fail);
		}

		static ModifyUserVirtualCurrencyResult Modify(string code, int amount)
		{
			var a = Me();
			if (code != PlayFabServer.currency) throw new InvalidOperationException("InvalidVirtualCurrency");
			if (amount < 0 && a.chips + amount < 0) throw new InvalidOperationException("InsufficientFunds");
			a.chips += amount;
			return new ModifyUserVirtualCurrencyResult { VirtualCurrency = code, Balance = a.chips };
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> ok, Action<PlayFabError> fail)
		{
			Reply(() => new GetTimeResult { Time = PlayFabServer.now() }, ok, fail);
		}

		public static void GetPlayFabIDsFromFacebookIDs(GetPlayFabIDsFromFacebookIDsRequest request, Action<GetPlayFabIDsFromFacebookIDsResult> ok, Action<PlayFabError> fail)
		{
			Reply(() =>
			{
				Me();
				return new GetPlayFabIDsFromFacebookIDsResult { Data = request.FacebookIDs.Select(id => new FacebookPlayFabIdPair { FacebookId = id, PlayFabId = PlayFabServer.accounts.Where(a => a.FacebookId == id).Select(a => a.PlayFabId).FirstOrDefault() }).ToList() };
			}, ok, fail);
		}
	}
}
