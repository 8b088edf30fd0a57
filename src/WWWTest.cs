using UnityEngine;
using System.Collections;

public class WWWTest : MonoBehaviour {
	
	string url = "http://data.gameserver.example/test/request.php?action=sync_info&platform=ios&major=2&minor=1&fix=0&user_id=-1";
	
	
	// Use this for initialization
	void Start () {
		StartCoroutine(PostMethod (url));
	}
	
	/// <summary>
	/// Polls every 0.01 s until the request finishes, reports an error, or 30 s pass, then logs
	/// which of these happened.
	/// </summary>
	protected virtual IEnumerator PostMethod(string url) {
		Debug.Log (url);

		WWW www = null;
		var isTimedOut = false;
		const float TIME_OUT = 30f;
		// realtimeSinceStartup ignores Time.timeScale, so pausing or slowing the game does not
		// stretch the 30 s limit.
		var timeStart = Time.realtimeSinceStartup;
		var waitForSecs = new WaitForSeconds(0.01f);
		www = new WWW(url);
		if (www != null) {

			while (www != null
				&& !www.isDone
				&& string.IsNullOrEmpty(www.error)
				) {
				if (Time.realtimeSinceStartup - timeStart >= TIME_OUT) {
					isTimedOut = true;
					break;
				}
				yield return waitForSecs;
			}
			
			Debug.LogError("WWW request object finished");
		} else {
			Debug.LogError("WWW request object is null");
		}

		if (!isTimedOut) {
			if (www != null && string.IsNullOrEmpty(www.error)) {
				Debug.Log("Connection Succeedued Process WWW Result");
			}
			else {
				Debug.LogError("(www != null is " + (www != null)
				    + " && www.error == null is" + (string.IsNullOrEmpty(www.error)) + ")");
				if (www != null && !string.IsNullOrEmpty(www.error)) {
					Debug.LogError("WWW error string: " + www.error);
				}
				Debug.LogError("No server");
			}
		}
		else {
			Debug.LogError("Timed out");
		}
	}
}
