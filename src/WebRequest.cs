using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The base of every request the game sends to its server. It is created with new and bound with
/// Init to the behaviour that runs its coroutine. Start downloads the answer of an action URL, or reads
/// the cached answer it is handed, reads the result envelope and reports success or a failure code
/// with the key registered for it.
/// </summary>
public class WebRequest
{
	#region Types

	/// <summary>
	/// Raised when the request succeeded. The flag is true when the answer did not come live from
	/// the server (the cached answer was read, or no request was sent).
	/// </summary>
	public delegate void RequestSucceededEvent(bool fromCache);

	/// <summary>
	/// Raised when the request failed, with the failure code and the key registered for it. The flag
	/// is true when the request did not reach the server live (the cached answer was read, no
	/// connection was available, or no request was sent), so trying again online will not help.
	/// </summary>
	public delegate void RequestFailedEvent(int errorCode, string reasonKey, bool fromCache);

	/// <summary>
	/// Raised when the request starts; the flag is true when it waits for a download.
	/// </summary>
	public delegate void RequestStartedEvent(bool requestIsAsync);

	#endregion

	#region Fields

	/// <summary>
	/// The result code of a request that succeeded.
	/// </summary>
	public const int Succeeded = 0;

	public RequestSucceededEvent OnRequestSucceeded;

	public RequestFailedEvent OnRequestFailed;

	public RequestStartedEvent OnRequestStarted;

	/// <summary>
	/// True from Start until the request has succeeded or failed.
	/// </summary>
	public bool httpRequest = false;

	/// <summary>
	/// The behaviour that runs the request's coroutine.
	/// </summary>
	protected EnhancedMonoBehavior behavior;

	/// <summary>
	/// Set by Abort; the download stops at its next poll.
	/// </summary>
	protected bool wasAbortFlagSet = false;

	/// <summary>
	/// The code of the last failure.
	/// </summary>
	protected int errorCode = Succeeded;

	private Dictionary<int, string> errorKeys = new Dictionary<int, string>();

	#endregion

	#region Properties

	/// <summary>
	/// Progress of the download, from 0 to 1.
	/// </summary>
	public float Progress { get; protected set; }

	#endregion

	#region Setup

	public virtual void Init(EnhancedMonoBehavior behavior)
	{
		this.behavior = behavior;
		errorKeys.Clear();
		SetupErrors();
	}

	/// <summary>
	/// Registers the keys of the failure codes that every request shares; requests add their own.
	/// </summary>
	protected virtual void SetupErrors()
	{
		RegisterError((int)RequestFailedReason.Aborted, "REQUEST_ABORTED");
		RegisterError((int)RequestFailedReason.NoConnection, "NO_CONNECTION");
		RegisterError((int)RequestFailedReason.NoServer, "NO_SERVER");
		RegisterError((int)RequestFailedReason.ServerClosed, "SERVER_CLOSED");
		RegisterError((int)RequestFailedReason.ServerDatabase, "SERVER_DATABASE_ERROR");
		RegisterError((int)RequestFailedReason.ServerFormat, "SERVER_FORMAT_ERROR");
		RegisterError((int)RequestFailedReason.InvalidParameters, "INVALID_PARAMETERS");
		RegisterError((int)RequestFailedReason.SessionInvalid, "SESSION_INVALID");
		RegisterError((int)RequestFailedReason.ClientUpdateRequired, "CLIENT_UPDATE_REQUIRED");
		RegisterError((int)RequestFailedReason.VictimOfPiracy, "VICTIM_OF_PIRACY");
		RegisterError((int)RequestFailedReason.Unknown, "UNKNOWN_ERROR");
	}

	protected void RegisterError(int code, string key)
	{
		errorKeys[code] = key;
	}

	/// <summary>
	/// The key registered for a failure code; a code with none gets the key of Unknown.
	/// </summary>
	public string ErrorCodeToKey(int code)
	{
		string key;
		if (errorKeys.TryGetValue(code, out key))
		{
			return key;
		}

		errorKeys.TryGetValue((int)RequestFailedReason.Unknown, out key);
		return key;
	}

	/// <summary>
	/// The failure code registered for a key the server sent; a key with none is Unknown.
	/// </summary>
	protected int ErrorKeyToCode(string key)
	{
		foreach (KeyValuePair<int, string> entry in errorKeys)
		{
			if (entry.Value == key)
			{
				return entry.Key;
			}
		}

		return (int)RequestFailedReason.Unknown;
	}

	#endregion

	#region Request

	/// <summary>
	/// Starts the request: with a cached answer that answer is read, otherwise the URL is downloaded.
	/// </summary>
	protected void Start(string url, string cachedResponse)
	{
		httpRequest = true;
		wasAbortFlagSet = false;
		errorCode = Succeeded;
		Progress = 0.0f;

		if (OnRequestStarted != null)
		{
			OnRequestStarted(string.IsNullOrEmpty(cachedResponse));
		}

		behavior.StartCoroutine(DoUpdate(url, cachedResponse));
	}

	/// <summary>
	/// Stops the download; the request then fails as Aborted.
	/// </summary>
	public void Abort()
	{
		wasAbortFlagSet = true;
	}

	protected virtual IEnumerator DoUpdate(string url, string cachedResponse = null)
	{
		bool fromCache = !string.IsNullOrEmpty(cachedResponse);
		string response = cachedResponse;
		WWW www = null;

		if (!fromCache)
		{
			if (!SubSystem<ConnectionMgr>.Instance.IsNetworkAvailable)
			{
				ErrorTask((int)RequestFailedReason.NoConnection, true);
				yield break;
			}

			www = new WWW(url);
			while (!www.isDone)
			{
				if (wasAbortFlagSet)
				{
					www.Dispose();
					ErrorTask((int)RequestFailedReason.Aborted, false);
					yield break;
				}

				Progress = www.progress;
				yield return null;
			}

			Progress = www.progress;
			if (www.error != null)
			{
				ErrorTask((int)RequestFailedReason.NoServer, false);
				yield break;
			}

			response = www.text;
		}

		int result;
		try
		{
			result = PrepareHighScore();
			if (result == Succeeded)
			{
				result = fromCache ? PostResultProcessing(new DbXmlReader(response)) : PostResultProcessing(www, url);
			}

			result = ProcessResultCode(result);
		}
		catch (Exception e)
		{
			Debug.LogWarning("Unreadable answer to " + url + ": " + e.Message);
			result = (int)RequestFailedReason.ServerFormat;
		}

		if (result == Succeeded)
		{
			SaveResponse(response);
			SucceedTask(fromCache);
		}
		else
		{
			ErrorTask(result, fromCache);
		}
	}

	#endregion

	#region Answer

	/// <summary>
	/// Runs before the answer is read; a result other than Succeeded fails the request.
	/// </summary>
	protected virtual int PrepareHighScore()
	{
		return Succeeded;
	}

	/// <summary>
	/// Reads the downloaded answer.
	/// </summary>
	protected virtual int PostResultProcessing(WWW www, string url)
	{
		DbXmlReader xmlReader = new DbXmlReader(www.text);
		return PostResultProcessing(xmlReader);
	}

	/// <summary>
	/// Reads the result envelope: each tag inside Succeeded goes to ParseResponse until one does not
	/// succeed; Failed gives the code registered for the key of its last Error.
	/// </summary>
	protected virtual int PostResultProcessing(DbXmlReader curElem)
	{
		int result = (int)RequestFailedReason.ServerFormat;

		while (curElem.Read())
		{
			if (curElem.tagName == "Succeeded" && curElem.isOpeningTag)
			{
				result = Succeeded;
				while (curElem.Read())
				{
					if (curElem.tagName == "Succeeded" && !curElem.isOpeningTag)
					{
						break;
					}

					result = ParseResponse(curElem);
					if (result != Succeeded)
					{
						return result;
					}
				}
			}
			else if (curElem.tagName == "Failed" && curElem.isOpeningTag)
			{
				result = (int)RequestFailedReason.Unknown;
				while (curElem.Read())
				{
					if (curElem.tagName == "Failed" && !curElem.isOpeningTag)
					{
						break;
					}

					if (curElem.tagName == "Error" && curElem.isOpeningTag)
					{
						result = ErrorKeyToCode(curElem.content);
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Reads one tag inside Succeeded (with what it holds, if the request reads it).
	/// </summary>
	protected virtual int ParseResponse(DbXmlReader curElem)
	{
		return Succeeded;
	}

	/// <summary>
	/// Runs after the answer is read; it may turn the result into a failure.
	/// </summary>
	protected virtual int ProcessResultCode(int result)
	{
		return result;
	}

	/// <summary>
	/// Gets the raw text of an answer that succeeded.
	/// </summary>
	protected virtual void SaveResponse(string content)
	{
	}

	#endregion

	#region Finish

	protected virtual void SucceedTask(bool fromCache)
	{
		httpRequest = false;

		if (OnRequestSucceeded != null)
		{
			OnRequestSucceeded(fromCache);
		}
	}

	/// <summary>
	/// Fails the request with the given code.
	/// </summary>
	protected virtual void ErrorTask(int code, bool fromCache)
	{
		errorCode = code;
		httpRequest = false;

		if (OnRequestFailed != null)
		{
			OnRequestFailed(errorCode, ErrorCodeToKey(errorCode), fromCache);
		}
	}

	/// <summary>
	/// Fails the request with the code of the last failure.
	/// </summary>
	protected virtual void FailTask(bool fromCache)
	{
		ErrorTask(errorCode, fromCache);
	}

	protected virtual void OnDestroy()
	{
	}

	#endregion
}
