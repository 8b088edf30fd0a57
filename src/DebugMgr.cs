using System;
using UnityEngine;

/// <summary> Manages debug logging. </summary>
public class DebugMgr : SubSystem<DebugMgr>
{
	private bool _logInfo = false;
	private bool _logWarning = false;
	private bool _logError = false;
	private bool _isEditor = false;

	public bool LogAllInEditor = true;

	/// <summary> Initializes this instance. </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();
		_logInfo = false;
		_logWarning = false;
		_logError = false;

		if (Application.isEditor)
			_isEditor = true;
	}

	#region Static
	/// <summary> Logs an if. </summary>
	/// <param name="condition"> The condition. </param>
	/// <param name="msg">     The message to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogIf(bool condition, object msg)
	{
			if (condition)
			{
					// A null message is dropped. Nothing is logged before an instance exists.
					if (msg != null)
					{
							if (Instance == null)
							{
									return;
							}

							if (Instance.IsInfoLogging)
							{
									Debug.Log(msg);
							}
					}
			}
	}

	/// <summary> Logs the given message. </summary>
	/// <param name="msg"> The message to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void Log(object msg)
	{
			if (msg != null)
			{
					if (Instance == null)
					{
							return;
					}

					if (Instance.IsInfoLogging)
					{
							Debug.Log(msg);
					}
			}
	}

	/// <summary> Logs a warning if. </summary>
	/// <param name="condition"> The condition. </param>
	/// <param name="msg">     The message to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogWarningIf(bool condition, object msg)
	{
			if (condition)
			{
					if (msg != null)
					{
							if (Instance == null)
							{
									return;
							}

							if (Instance.IsWarningLogging)
							{
									Debug.LogWarning(msg);
							}
					}
			}
	}

	/// <summary> Logs the warning. </summary>
	/// <param name="msg"> The message to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogWarning(object msg)
	{
			if (msg != null)
			{
					if (Instance == null)
					{
							return;
					}

					if (Instance.IsWarningLogging)
					{
							Debug.LogWarning(msg);
					}
			}
	}

	/// <summary> Logs an error if. </summary>
	/// <param name="condition"> The condition. </param>
	/// <param name="msg">     The message to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogErrorIf(bool condition, object msg)
	{
			// Unlike the info and warning methods, this one does not check for a null message.
			if (Instance == null)
			{
					return;
			}

			if (condition && Instance.IsErrorLogging)
			{
					Debug.LogError(msg);
			}
	}

	/// <summary> Accepts an error message; errors are not written by this method. </summary>
	/// <param name="msg"> The message. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogError(object msg)
	{
			if (Instance == null)
			{
					return;
			}
	}

	/// <summary> Logs an exception. </summary>
	/// <param name="e"> The exception to log. </param>
	[System.Diagnostics.Conditional("LOGGING_ENABLED")]
	public static void LogException(Exception e)
	{
			if (Instance == null)
			{
					return;
			}

			// Exceptions are logged whenever an instance exists, with no level flag checked.
			Debug.LogException(e);
	}
	#endregion

	#region States
	/// <summary> Gets a value indicating whether info messages are logged. </summary>
	/// <value> <c>true</c> if info messages are logged; otherwise, <c>false</c>. </value>
	public bool IsInfoLogging
	{
		get
		{
			// LogAllInEditor is true by default and never checked against the editor. It turns on
			// every level in all builds unless it is cleared.
			return LogAllInEditor || _logInfo;
		}
	}

	/// <summary> Gets a value indicating whether warnings are logged. </summary>
	/// <value> <c>true</c> if warnings are logged; otherwise, <c>false</c>. </value>
	public bool IsWarningLogging
	{
		get
		{
			return LogAllInEditor || _logWarning;
		}
	}

	/// <summary> Gets a value indicating whether errors are logged. </summary>
	/// <value> <c>true</c> if errors are logged; otherwise, <c>false</c>. </value>
	public bool IsErrorLogging
	{
		get
		{
			return LogAllInEditor || _logError;
		}
	}

	/// <summary> Gets a value indicating whether this instance runs in the editor. </summary>
	/// <value> <c>true</c> if running in the editor; otherwise, <c>false</c>. </value>
	public bool IsRunningInEditor
	{
		get
		{
			// _isEditor affects only this property and has no effect on which levels are logged.
			return _isEditor;
		}
	}
	#endregion

	/// <summary> Returns this instance. </summary>
	protected override DebugMgr GetInstance()
	{
		return this;
	}

	/// <summary> Updates this object. </summary>
	private void Update()
	{
		// This runs in every build, not only with LOGGING_ENABLED, and each press of C flips
		// cursor visibility.
		if (Input.GetKeyDown(KeyCode.C))
			Screen.showCursor = !Screen.showCursor;
	}
}
