/*
 * Wraps the Facebook SDK. It initializes the SDK once, chains a read login into a publish login,
 * and fetches the app's top scores and the player's own score. It posts a score only when it beats
 * the cached one, and also shares, invites and downloads friends' profile pictures. Results reach
 * other scripts through static events. playerScore caches the player's best, scoreRetrieving
 * blocks overlapping score requests, and friendIDs, filled by the high-score fetch, drives the
 * picture download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FBController : MonoBehaviour {
	public delegate void FBCallback();
	public delegate void FBCallback<T>(T result);

	public static FBController instance;

	[Tooltip("Permissions needed to save data: i.e publish_actions for scores")]
	public List<string> writePermissions = new List<string> {"publish_actions"};
	[Tooltip("Permissions needed to read data: i.e user_friends for friend scores")]
	public List<string> readPermissions = new List<string> { "email", "public_profile", "user_friends"};

	public static bool isLoggedIn { get { return FB.IsLoggedIn; } }

	public static event FBCallback onInit;
	public static event FBCallback onLogIn;
	public static event FBCallback onLogOut;
	public static event FBCallback onFetchScores;
	public static event FBCallback<FacebookScoreObject[]> onFetchScoresData;
	public static event FBCallback onInviteFriend;
	public static event FBCallback onSendScore;
	public static event FBCallback onShareScore;

	public static event FBCallback<Sprite[]> onFetchProfilePictures;

	// Cache
	static int playerScore = -629;
	/// <summary>
	/// Holds the callback waiting on the player's score. FetchPlayersScoreHandler calls it once
	/// with scoreToCallback and then clears it.
	/// </summary>
	FBCallback<int> scoreCallback;
	int scoreToCallback = -1;

	// Cache
	bool scoreRetrieving;
	
	static string[] friendIDs;

	void Awake ()
	{
		instance = this;
		// The events are static, so clearing them here drops handlers left by an earlier instance.
		ResetEvents();
		if (!FB.IsInitialized) 
		{
			FB.Init(OnFBInit, OnUnityHide);
		}
	}

	public void LoadScene()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}

	void ResetEvents ()
	{
		onInit = null;
		onLogIn = null;
		onLogOut = null;
		onFetchScores = null;
		onFetchScoresData = null;
		onInviteFriend = null;
		onSendScore = null;
		onShareScore = null;
		onFetchProfilePictures = null;
	}

	void OnFBInit ()
	{
		if (FB.IsInitialized) 
		{
			if (onInit != null)
			{
				onInit();
			}
			FB.ActivateApp();
		}
		else {
			Debug.LogError("Failed to Initialize the Facebook SDK");
		}
	}
	
	void OnUnityHide (bool gameVisible) 
	{
		// Freezes game time while the SDK hides the game and restores normal speed when it becomes
		// visible again.
		Time.timeScale = (gameVisible) ? 1 : 0;
	}

	/// <summary>
	/// This calls the necessary LogIn Methods properly in order to gain access
	/// while also avoiding allowing calls before the permissions are properly authorized.
	/// </summary>
	public void LogIn ()
	{
		if (FB.IsLoggedIn)
			return;
		// Publish permissions are requested only from the read-login callback, so the two
		// permission requests run one after the other.
		FB.LogInWithReadPermissions(readPermissions, LogInPublish);
	}

	void LogInPublish (Facebook.Unity.ILoginResult result)
	{
		// A cancelled read login ends the chain, and onLogIn is not raised.
		if (result.Cancelled)
			return;
		FB.LogInWithPublishPermissions(writePermissions, LogInDone);
	}
	
	void LogInDone (Facebook.Unity.ILoginResult result)
	{
		if (FB.IsLoggedIn) 
			if (onLogIn != null)
				onLogIn();
	}
	
	/// <summary>
	/// This logs the player out fullstop.
	/// Nothing special here really, but since the LogOut method isn't immediate
	/// in changing IsLoggedIn flag, I've added a delay on the event call
	/// </summary>
	public void LogOut ()
	{
		FB.LogOut();
		// After a quarter second, OnLogOut raises the event only if IsLoggedIn has cleared by
		// then.
		Invoke("OnLogOut", 0.25f);
	}

	void OnLogOut ()
	{
		if (FB.IsLoggedIn)
			return;
		if (onLogOut != null)
			onLogOut();
	}

	/// <summary>
	/// This requires the returning Scores data to have been parsed to a dictionary, 
	/// hence the use of FBUtil class. Feel free to formate that however you want
	/// The nice thing about having the data in a dictionary is you can parse it any 
	/// way you want, this is a great api to play around with
	/// </summary>
	public void FetchHighScores ()
	{
		if (scoreRetrieving)
			return;
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		// scoreRetrieving is cleared by the handler, so repeated calls are ignored until the
		// response arrives.
		FB.API("/app/scores?fields=score,user.limit(5)", HttpMethod.GET, FetchHighScoresHandler);
		scoreRetrieving = true;
	}

	void FetchHighScoresHandler(IGraphResult result)
	{
		scoreRetrieving = false;
		// Each entry is cast to a dictionary whose "user" dictionary holds "id" and "name", and
		// whose "score" is converted to an int.
		List<object> scoreList = FBUtil.DeserializeScores(result.RawResult);
		FacebookScoreObject[] scores = new FacebookScoreObject[scoreList.Count];
		friendIDs = new string[scoreList.Count];
		for (int i = 0; i < scoreList.Count; i++) 
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)scoreList[i];
			Dictionary<string, object> user = (Dictionary<string, object>)dict["user"];
			friendIDs[i] = user["id"].ToString();
			scores[i] = new FacebookScoreObject();
			scores[i].name = user["name"].ToString();
			scores[i].score = System.Convert.ToInt32(dict["score"]);

			// When the logged-in user is in the list, their score fills the cache directly.
			if (friendIDs[i] == AccessToken.CurrentAccessToken.UserId)
			{
				playerScore = scores[i].score;
			}
		}
		if (onFetchScores != null)
			onFetchScores();
		if (onFetchScoresData != null)
			onFetchScoresData(scores);
		// Requests the player's own score only while playerScore is still negative, meaning
		// neither this list nor an earlier fetch has set it.
		if (playerScore < 0)
			FetchPlayersScore();
	}

	void FetchPlayersScore (FBCallback<int> callback = null)
	{
		if (scoreRetrieving)
			return;
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		FB.API("/me/scores?fields=score", HttpMethod.GET, FetchPlayersScoreHandler);
		scoreRetrieving = true;
		// The callback is kept only when the request was actually sent; the early returns above
		// discard it.
		if (callback != null)
			scoreCallback = callback;
	}

	void FetchPlayersScoreHandler (IGraphResult result)
	{
		scoreRetrieving = false;
		List<object> scoreList = FBUtil.DeserializeScores(result.RawResult);
		if (scoreList.Count == 0)
		{
			Debug.Log("Player's score doesn't exist, returning 0");
			// An empty result caches 0, so the waiting SendScore below posts any positive score.
			playerScore = 0;
		}
		else
		{
			Dictionary<string, object> dict = (Dictionary<string, object>)scoreList[0];
			playerScore = int.Parse(dict["score"].ToString());
		}
		if (scoreCallback != null) {
			// Passes the score that SendScore was originally asked to post, so SendScore runs
			// again now that playerScore is known.
			scoreCallback(scoreToCallback); scoreCallback = null;
		}
	}

	public void SendScore (int score)
	{
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		// While playerScore still holds its initial value, SendScore defers itself. It fetches the
		// player's score and is called back with the same score.
		if (playerScore == -629)
		{
			FetchPlayersScore(SendScore); scoreToCallback = score;
			return;
		}
		// Only an improvement is posted. For example, with 120 cached, a score of 90 is dropped,
		// while 150 is posted and cached.
		if (score > playerScore) 
		{
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("score", score.ToString());
			// The POST has no callback, so the cache and the event update immediately without
			// waiting for the server's answer.
			FB.API("/me/scores", HttpMethod.POST, null, parameters);
			playerScore = score;
			if (onSendScore != null)
				onSendScore();
		}
	}

	/// <summary>
	/// Forces score to be submitted. This should only really be called
	/// Should not be called **unless** the players score was previous
	/// fetched so we don't risk overriding their score with a lower score.
	/// </summary>
	public void ForceSendScore (int score)
	{
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		// Posts without comparing against playerScore, unlike SendScore.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("score", score.ToString());
		FB.API("/me/scores", HttpMethod.POST, null, parameters);
		playerScore = score;
		if (onSendScore != null)
			onSendScore();
	}

	public void ShareScore (int score)
	{
		if (scoreRetrieving)
			return;
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		FB.FeedShare(null, null, "Fix Me!", "I just got  "+score+" score in Fix Me!", "Try my Game", null, string.Empty, null);
		if (onShareScore != null)
			onShareScore();
	}

	public void InviteFriends ()
	{
		if (scoreRetrieving)
			return;
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn) {
			LogIn(); return;
		}
		FB.AppRequest("solve puzzles with me", null, null, null, null, "See how fast you can solve them!!", "Try my Game");
		if (onInviteFriend != null)
			onInviteFriend();
	}
	
	/// <summary>
	/// Make sure to call FetchHighScores before calling FetchPlayerImages.
	/// In this case I set an event to handle when the images need to get fetched after fetching scores.
	/// </summary>
	public void FetchPlayerImages () 
	{
		if (!FB.IsInitialized)
			return;
		if (!FB.IsLoggedIn){ LogIn(); return; }
		// Without friend IDs, this method subscribes itself to onFetchScores so it runs again
		// after FetchHighScores completes. DownloadPlayerImages removes that subscription.
		if (friendIDs == null){ onFetchScores += FetchPlayerImages; return; }
		// Stopping by name before starting means a second call restarts the download instead of
		// running two at once.
		StopCoroutine("DownloadPlayerImages"); StartCoroutine("DownloadPlayerImages");
	}

	IEnumerator DownloadPlayerImages ()
	{
		onFetchScores -= FetchPlayerImages;
		// Images download one at a time in friendIDs order, so profileImages[i] matches scores[i]
		// from the last fetch.
		Sprite[] profileImages = new Sprite[friendIDs.Length];
		for (int i = 0; i < profileImages.Length; i++)
		{
			string url = "http://graph.facebook.com/" + friendIDs[i] + "/picture";
			WWW www = new WWW(url);
			yield return www;
			// Each picture becomes a sprite of the whole texture, with a centered pivot and 50
			// pixels per unit.
			profileImages[i] = Sprite.Create(www.texture, new Rect(0,0,www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f), 50f);
		}
		if (onFetchProfilePictures != null)
			onFetchProfilePictures(profileImages);
	}
}

public class FacebookScoreObject {
	public string name;
	public int score;
}
