/*
 * Shows a leaderboard with two tabs: local scores from PlayerPrefs and Facebook scores. Start
 * caches each row's name, score and picture and sets the login button sprite. It then opens a tab:
 * on the first start this depends on login, and later it restores the last tab. SwitchScores
 * clears the rows and either fills them from PlayerPrefs, requests Facebook scores, or swaps in
 * another panel when logged out. SendFacebookScore is static; it reads the player's stored score
 * and posts the new one only if it is higher. The static isFBScores is shared with the picture
 * coroutine and tells it when to stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HighScore : MonoBehaviour {

    /// <summary>
    /// Set in Start, so it refers to the most recently started instance.
    /// </summary>
    public static HighScore instance;

	public Sprite defaultScoreSprite;
    private Text[] hsNames;
    private Text[] hsScores;
	public Transform contentHolder;
	protected string Status;

	/// <summary>
	/// Static, so only the first Start in a session chooses the tab from login state.
	/// </summary>
	private static bool firstTimeStart = true;
	public static bool isFBScores;
	/// <summary>
	/// Kept between SendFacebookScore and the static Graph callbacks. A second call made before the
	/// first reply arrives overwrites it.
	/// </summary>
	private static int scoreToSend;

	public Sprite[] fbLogButtons;
	private Image[] fbPictures;
	private string[] facebookIDs;

    [Tooltip("Permissions needed to save data: i.e publish_actions for scores")]
    public List<string> writePermissions = new List<string>() { "publish_actions" };
    [Tooltip("Permissions needed to read data: i.e user_friends for friend scores")]
    public List<string> readPermissions = new List<string>() { "email", "public_profile", "user_friends" };

    public delegate void FBCallback();
    public delegate void FBCallback<T>(T result);
    public static event FBCallback onInit; 
    public static event FBCallback onLogIn;

	public static bool isLoggedIn {
		get { return FB.IsLoggedIn; }
	}

    void Start() {

        instance = this;
        // One row per child of contentHolder. Each row expects Text at child 0, Text at child 1
        // and an Image at child 2.
        int size = contentHolder.childCount;

        hsNames = new Text[size];
        hsScores = new Text[size];
		fbPictures = new Image[size];

        for (int i = 0; i < size; i++) {
			hsNames[i] = contentHolder.GetChild(i).transform.GetChild(0).GetComponent<Text>();
            hsScores[i] = contentHolder.GetChild(i).transform.GetChild(1).GetComponent<Text>();
			fbPictures[i] = contentHolder.GetChild(i).transform.GetChild(2).GetComponent<Image>();
        }

		// Child 1 is the login button: fbLogButtons[1] when logged in, fbLogButtons[0] when not.
		transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = FB.IsLoggedIn ? fbLogButtons [1] : fbLogButtons [0];
		transform.GetChild (1).GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 0);
		transform.GetChild (1).GetComponent<Collider2D>().enabled = true;
		transform.GetChild (2).GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 0);
		transform.GetChild (2).GetComponent<Collider2D>().enabled = true;

		transform.FindChild ("Local").GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 0);
		// In SwitchScores, _EffectAmount is 0 on the selected tab and 1 on the other.
		transform.FindChild ("FBFriends").GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 1);

		if (firstTimeStart) {
			if(FB.IsLoggedIn)
				SwitchScores(false);
			else 
				SwitchScores(true);
			firstTimeStart = false;
		} else {
			// If isFBScores is false, the local tab was last shown, so it is reopened.
			SwitchScores(!isFBScores);
		}

    }
	
	//SCORE STUFFS
    public void PopulateLocalTable() {

        int[] scores = PlayerPrefsX.GetIntArray("highScores");
        string[] names = PlayerPrefsX.GetStringArray("highNames");

        // Loops over the row count, so both stored arrays need at least that many entries.
        // ResetScores writes ten of each.
        for (int i = 0; i < hsScores.Length; i++) {
            hsScores[i].text = scores[i].ToString();
            hsNames[i].text = names[i];
        }

		isFBScores = false;
    }

	/// <summary>
	/// Colours are reset because HandleFacebookScores paints the current user's row cyan.
	/// </summary>
	void ClearTable(){
		for (int i = 0; i < hsScores.Length; i++) {
			hsScores[i].text = string.Empty;
			hsScores[i].color = Color.white;
			hsNames[i].text = string.Empty;
			hsNames[i].color = Color.white;
			fbPictures[i].sprite = defaultScoreSprite;
		}
	}

	public void SwitchScores(bool toLocal){
		ClearTable ();
		transform.FindChild ("Local").GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", toLocal ? 0 : 1);
		transform.FindChild ("FBFriends").GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", toLocal ? 1 : 0);
		transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(true);
		transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(false);
		if (toLocal) {
			PopulateLocalTable ();
			return;
		}
		// Set before the request so that GrabFBPics will load pictures.
		isFBScores = true;
		if (FB.IsLoggedIn)
			GetFacebookScores ();
		else {
			transform.GetChild(0).GetChild(0).GetChild(1).gameObject.SetActive(true);
			transform.GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
		}
	}

    public void UpdateName(string name) {
        PlayerPrefs.SetString("playerName", name);
    }

	/// <summary>
	/// Stores ten zero scores and ten "Player" names.
	/// </summary>
	public void ResetScores(){
		PlayerPrefsX.SetIntArray("highScores", new int[10]);
		PlayerPrefsX.SetStringArray("highNames", new string[10]{"Player", "Player", "Player", "Player", "Player", "Player", "Player", "Player", "Player", "Player"} );
	}


	//FACEBOOK STUFFS
	private void InitCallback ()
	{
		if (this == null)
			return;
		if (transform == null)
			return;
		if (transform.GetChild (1) == null)
			return;
		transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = FB.IsLoggedIn ? fbLogButtons [1] : fbLogButtons [0];
		transform.GetChild (1).GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 0);
		transform.GetChild (1).GetComponent<Collider2D>().enabled = true;
		transform.GetChild (2).GetComponent<Renderer> ().material.SetFloat ("_EffectAmount", 0);
		transform.GetChild (2).GetComponent<Collider2D>().enabled = true;
	}

    private void OnUnityHide(bool isShowing) {
        // Freezes game time while the SDK's interface hides the game, and resumes it when shown.
        Time.timeScale = isShowing ? 1 : 0;
    }

    private void InitLogCallback() {
        if (FB.IsInitialized) {
            if (onInit != null) {
                onInit();
            }
            FB.ActivateApp();
        } else {
            Debug.LogError("Failed to Initialize the Facebook SDK");
        }
    }

    /// <summary>
    /// The read-permission login ends here. A cancel stops; otherwise a second login asks for
    /// writePermissions and finishes in LogInDone.
    /// </summary>
    private void LogInPublish(ILoginResult result) {
        if (result.Cancelled)
            return;

        FB.LogInWithPublishPermissions(writePermissions, LogInDone);
    }

    private void LogInDone(ILoginResult result) {
        if (FB.IsLoggedIn && onLogIn != null) {
            onLogIn();
        }
        AuthCallback(result);
    }

	/// <summary>
	/// Acts in three ways. If the SDK is not initialised, it only initialises and returns, so a
	/// second call is needed to log in. If logged out, it logs in. If logged in, it logs out and
	/// returns to the local table.
	/// </summary>
	public void LogToFB(){
		if (!FB.IsInitialized) {
			FB.Init (this.InitLogCallback, this.OnUnityHide);
			Status = "FB.Init() called with " + FB.AppId;
			return;
		}

		if(!FB.IsLoggedIn){
			FB.LogInWithReadPermissions(readPermissions, LogInPublish);
		}else{
			FB.LogOut ();
			transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = fbLogButtons[0];
			for(int i = 0; i < fbPictures.Length; i++){
				fbPictures[i].sprite = defaultScoreSprite;
			}
			// PopulateLocalTable also clears isFBScores, which stops any running picture download.
			PopulateLocalTable();
		}
	}

	private void AuthCallback (ILoginResult result)
	{
		//If user is logged in
		if (FB.IsLoggedIn) {
			//Change button image to logout
			transform.GetChild (1).GetComponent<SpriteRenderer> ().sprite = fbLogButtons [1];
		}
	}

	private void GetFacebookScores(){
		// The limit equals the row count, so HandleFacebookScores never receives more entries than
		// there are rows.
		FB.API ("/app/scores?fields=score,user&limit="+hsScores.Length, HttpMethod.GET, HandleFacebookScores);//user only works if logged in
	}

    public static void SendFacebookScore(int amount) {

        scoreToSend = amount;

		FB.API ("/me/scores", HttpMethod.GET, PlayerScoreCallback);
    }

	static private void PlayerScoreCallback(IGraphResult result) {

		Debug.Log("Found Score");

		List<object> scoreList = FBUtil.DeserializeScores(result.RawResult);
		if (scoreList.Count == 0) {
			// With no stored score, the new one is compared against 0.
			SendScore(0);
		}else{
			IDictionary<string, object> scoreFromServer = (Dictionary<string, object>)scoreList[0];
			string fbscore = scoreFromServer["score"].ToString();
			Debug.Log(fbscore);
			SendScore(int.Parse(fbscore));		
		}
	}
	
	/// <summary>
	/// Example: scoreToSend 12 against a stored 9 posts 12, while a stored 15 sends nothing. A
	/// score of -3 with no stored entry fails the 0 test and is never posted.
	/// </summary>
	static void SendScore(int currentFBScore) {
		if (scoreToSend > currentFBScore) {
			var scoreData = new Dictionary<string,string>() { {"score", scoreToSend.ToString()} };
			FB.API("/me/scores", HttpMethod.POST, ScoreSendCallback, scoreData);
		}
	}

	static private void ScoreSendCallback(IGraphResult result) {
		if (result.Error != null)
			Debug.Log(result.Error);
	}

	/// <summary>
	/// Fills row i with entry i's user name and score, and keeps the user ids for pictures. The row
	/// whose id matches the logged-in user is coloured cyan. Pictures then load for the same number
	/// of entries.
	/// </summary>
	void HandleFacebookScores(IGraphResult results){
		Debug.Log(results.RawResult);
		List<object> scoreList = FBUtil.DeserializeScores (results.RawResult);
		facebookIDs = new string[scoreList.Count];
		for (int i = 0; i < scoreList.Count; i++) {
			IDictionary<string, object> entry = (Dictionary<string, object>)scoreList[i];
			IDictionary<string, object> user = (Dictionary<string, object>)entry["user"];
			//Set ids so can get pictures
			facebookIDs[i] = user["id"].ToString();
			//Set name text for player
			hsNames[i].text = user["name"].ToString();
			//Set score text for player
			hsScores[i].text = entry["score"].ToString();
			//If current user is same as player higlight as cyan
			if(AccessToken.CurrentAccessToken.UserId == facebookIDs[i]){
				hsNames[i].color = hsScores[i].color = Color.cyan;
			}else{
				hsNames[i].color = hsScores[i].color = Color.white;
			}
		}

		StartCoroutine (GrabFBPics (scoreList.Count));
	}
	
	/// <summary>
	/// isFBScores is checked before each download and again after it. Switching to the local tab
	/// mid-download therefore leaves the rows untouched. Each picture becomes a sprite from a 50 by
	/// 50 rect at 50 pixels per unit.
	/// </summary>
	IEnumerator GrabFBPics(int count){
		for (int i = 0; i < count; i++) {
			if(!isFBScores){
				//Break out of coroutine if not on facebook scores
				yield break;
			}else{
				string url = "http://graph.facebook.com/"+facebookIDs[i]+"/picture";
				WWW www = new WWW(url);
				yield return www;
				//Make sure still on facebook scores
				if(isFBScores){
					fbPictures[i].sprite = Sprite.Create(www.texture, new Rect(0,0, 50,50), new Vector2(0.5f, 0.5f), 50f);
				}
			}
		}
	}

}
