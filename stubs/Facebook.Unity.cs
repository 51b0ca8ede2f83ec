// Stand-in for the Facebook sign-in and scores service, Facebook.Unity. One stand-in user logs in;
// the scores posted to /me/scores are kept in memory for the run and answered by GET /me/scores and
// /app/scores in the Graph API's JSON shape, on the next frame as over a network. Share and invite
// print what their dialogs would show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result);

	public enum HttpMethod { GET, POST }

	public interface IResult {
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }

	class Result : ILoginResult, IGraphResult {
		public string Error { get; set; }
		public string RawResult { get; set; }
		public bool Cancelled { get; set; }
	}

	public class AccessToken {
		public string UserId;
		public static AccessToken CurrentAccessToken { get; internal set; }
	}

	public static class FB {
		const string UserId = "1001", UserName = "Stand-in Player";
		static readonly Dictionary<string, int> scores = new Dictionary<string, int>();
		static Answers answers;

		class Answers : MonoBehaviour {
			internal readonly List<Action> waiting = new List<Action>();

			void Update() {
				List<Action> now = waiting.ToList();
				waiting.Clear();
				now.ForEach(answer => answer());
			}
		}

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }
		public static string AppId { get { return "stand-in"; } }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) {
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			// In this stub, login succeeds at once and calls back within the same call, with no
			// dialog and no error, whereas the SDK asks the user first.
			AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId };
			Console.WriteLine("Facebook: " + UserName + " logged in with " + string.Join(", ", permissions));
			if (callback != null)
				callback(new Result());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			LogInWithReadPermissions(permissions, callback);
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
			Console.WriteLine("Facebook: logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) {
			string path = query.Split('?')[0], me = IsLoggedIn ? UserId : null;
			string raw = "{\"success\":true}";
			if (method == HttpMethod.POST && path == "/me/scores" && me != null)
				scores[me] = int.Parse(formData["score"]);
			else if (method == HttpMethod.GET)
				raw = JsonSerializer.Serialize(new {
					data = scores.Where(s => path == "/app/scores" || s.Key == me).OrderByDescending(s => s.Value)
						.Select(s => new { score = s.Value, user = new { id = s.Key, name = UserName } })
				});
			Console.WriteLine("Facebook: " + method + " " + query + (formData == null ? "" : " " + string.Join("&", formData.Select(f => f.Key + "=" + f.Value))) + " -> " + raw);
			if (callback == null)
				return;
			if (answers == null || !answers.gameObject.activeInHierarchy)
				answers = new GameObject("Facebook").AddComponent<Answers>();
			answers.waiting.Add(() => callback(new Result { RawResult = raw }));
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IResult> callback) {
			// In this stub the callback is never called, whereas the SDK reports the dialog's
			// result to it; AppRequest below does the same.
			Console.WriteLine("Facebook share: " + linkName + " | " + linkCaption + " | " + linkDescription);
		}

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, FacebookDelegate<IResult> callback = null) {
			Console.WriteLine("Facebook invite: " + title + " | " + message + " | " + data);
		}
	}
}
