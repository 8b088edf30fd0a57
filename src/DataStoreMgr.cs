using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary> Repository for data stores. </summary>
public class DataStoreMgr : SubSystem<DataStoreMgr>
{
	/// <summary> The save queued. </summary>
	public bool _saveQueued = false;

	private bool _isSaving = false;
	private bool _isLocked = false;

	private Dictionary<uint, int> _intCache = new Dictionary<uint, int>();
	private Dictionary<uint, float> _floatCache = new Dictionary<uint, float>();
	private Dictionary<uint, String> _stringCache = new Dictionary<uint, String>();

	private Dictionary<uint, ObscuredInt> _obscuredIntCache = new Dictionary<uint, ObscuredInt>();
	private Dictionary<uint, ObscuredFloat> _obscuredFloatCache = new Dictionary<uint, ObscuredFloat>();
	private Dictionary<uint, ObscuredString> _obscuredStringCache = new Dictionary<uint, ObscuredString>();

	private UTF8Encoding _encoding = new UTF8Encoding();

	/// <summary> Initializes this instance. </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();
	}

	/// <summary> Executes the 'run worker completed' action. </summary>
	/// <param name="sender"> Source of the event. </param>
	/// <param name="e">      Run worker completed event information. </param>
	private void OnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
	}

	/// <summary> Executes the 'do work' action. </summary>
	/// <param name="sender"> Source of the event. </param>
	/// <param name="e">      Do work event information. </param>
	private void OnDoWork(object sender, DoWorkEventArgs e)
	{
			DictionaryEntry[] table = (DictionaryEntry[])e.Argument;

			if (table != null)
			{
			}
	}

	#region States
	/// <summary> Gets a value indicating whether a save is in progress and the store is not locked. </summary>
	/// <value> <c>true</c> if saving and not locked; otherwise, <c>false</c>. </value>
	public bool CanSave
	{
		get
		{
			return IsSaving && !IsLocked;
		}
	}

	/// <summary> Gets a value indicating whether this instance is saving. </summary>
	/// <value> <c>true</c> if this instance is saving; otherwise, <c>false</c>. </value>
	public bool IsSaving
	{
		get
		{
			return _isSaving;
		}
	}

	/// <summary> Gets a value indicating whether this instance is locked. </summary>
	/// <value> <c>true</c> if this instance is locked; otherwise, <c>false</c>. </value>
	public bool IsLocked
	{
		get
		{
			return _isLocked;
		}
	}
	#endregion

	#region Methods
	/// <summary> Sets an int. </summary>
	/// <param name="storeType">  The store type. </param>
	/// <param name="strKey"> The name. </param>
	/// <param name="value">  The value. </param>
	public void SetInt(DataStoreType storeType, string strKey, int value, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					// The user id prefix gives each user a separate slot for the same key name.
					// The id is read at call time, so a later user change leads to a different
					// slot.
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			// A key maps to the CRC32 of its UTF-8 bytes, stored as a decimal string. For example,
			// user 7 and key "Volume" give the hash of "User[7]_Volume". Two keys with the same
			// CRC share one slot.
			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));

			string hashKey = crc.ToString();

			// Writes to MachineLocalScore do nothing. The matching Get returns its default, 0 or
			// null, and HasKey returns false.
			if (storeType == DataStoreType.MachineLocalScore)
			{
			}
			else if (encrypted)
			{
					// The obscured and plain caches are separate, so a value written with
					// encrypted true is not seen by a read with encrypted false, and the reverse.
					_obscuredIntCache[crc] = value;

					EncryptedPlayerPrefs.SetInt(hashKey, value);
			}
			else
			{
					_intCache[crc] = value;

					PlayerPrefs.SetInt(hashKey, value);
			}
	}

	/// <summary> Gets an int. </summary>
	/// <param name="storeType">         The store type. </param>
	/// <param name="strKey">        The name. </param>
	/// <param name="defaultValue"> The default value. </param>
	/// <returns> The int. </returns>
	public int GetInt(DataStoreType storeType, string strKey, int defaultValue, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return defaultValue;
			}

			int ret = defaultValue;

			if (encrypted)
			{
					ObscuredInt obsVal;
					// The cache is checked before prefs, so once a key is cached, later prefs
					// changes made outside this class are not seen.
					if (_obscuredIntCache.TryGetValue(crc, out obsVal))
					{
							return obsVal;
					}

					// Create.
					ret = EncryptedPlayerPrefs.GetInt(hashKey, defaultValue);
					try
					{
							// Dictionary.Add throws on a duplicate key. Any failure here is
							// swallowed and the value is still returned.
							_obscuredIntCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}
			else
			{
					if (_intCache.TryGetValue(crc, out ret))
					{
							return ret;
					}

					// Create.
					ret = PlayerPrefs.GetInt(hashKey, defaultValue);
					try
					{
							_intCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}

			return ret;
	}

	/// <summary> Gets an int. </summary>
	/// <param name="storeType">       The store type. </param>
	/// <param name="strKey">      The name. </param>
	/// <returns> The int. </returns>
	public int GetInt(DataStoreType storeType, string strKey, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return 0;
			}

			int ret = 0;

			if (encrypted)
			{
					ObscuredInt obsVal;
					if (_obscuredIntCache.TryGetValue(crc, out obsVal))
					{
							return obsVal;
					}

					// Create.
					ret = EncryptedPlayerPrefs.GetInt(hashKey);
					try
					{
							_obscuredIntCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}
			else
			{
					if (_intCache.TryGetValue(crc, out ret))
					{
							return ret;
					}

					// Create.
					ret = PlayerPrefs.GetInt(hashKey);
					try
					{
							_intCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}

			return ret;
	}

	/// <summary> Sets a float. </summary>
	/// <param name="storeType">  The store type. </param>
	/// <param name="strKey"> The name. </param>
	/// <param name="value">  The value. </param>
	public void SetFloat(DataStoreType storeType, string strKey, float value, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
			}
			else if (encrypted)
			{
					_obscuredFloatCache[crc] = value;

					EncryptedPlayerPrefs.SetFloat(hashKey, value);
			}
			else
			{
					_floatCache[crc] = value;

					PlayerPrefs.SetFloat(hashKey, value);
			}
	}

	/// <summary> Gets a float. </summary>
	/// <param name="storeType">         The store type. </param>
	/// <param name="strKey">        The name. </param>
	/// <param name="defaultValue"> The default value. </param>
	/// <returns> The float. </returns>
	public float GetFloat(DataStoreType storeType, string strKey, float defaultValue, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return defaultValue;
			}

			float ret = defaultValue;

			if (encrypted) {
							ObscuredFloat obsVal;
							if (_obscuredFloatCache.TryGetValue (crc, out obsVal)) {
									return obsVal;
							}

							// Create.
							ret = EncryptedPlayerPrefs.GetFloat (hashKey, defaultValue);
							try {
									_obscuredFloatCache.Add (crc, ret);
							} catch (Exception x) {
							}
					} else {
							if (_floatCache.TryGetValue (crc, out ret)) {
									return ret;
							}

							// Create.
							ret = PlayerPrefs.GetFloat (hashKey, defaultValue);
							try {
									_floatCache.Add (crc, ret);
							} catch (Exception x) {
							}
					}

			return ret;
	}

	/// <summary> Gets a float. </summary>
	/// <param name="storeType">       The store type. </param>
	/// <param name="strKey">      The name. </param>
	/// <returns> The float. </returns>
	public float GetFloat(DataStoreType storeType, string strKey, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return 0;
			}

			float ret = 0;

			if (encrypted)
			{
					ObscuredFloat obsVal;
					if (_obscuredFloatCache.TryGetValue(crc, out obsVal))
					{
							return obsVal;
					}

					// Create.
					ret = EncryptedPlayerPrefs.GetFloat(hashKey);
					try
					{
							_obscuredFloatCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}
			else
			{
					if (_floatCache.TryGetValue(crc, out ret))
					{
							return ret;
					}

					// Create.
					ret = PlayerPrefs.GetFloat(hashKey);
					try
					{
							_floatCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}

			return ret;
	}

	/// <summary> Sets the string. </summary>
	/// <param name="storeType">  The store type. </param>
	/// <param name="strKey"> The name. </param>
	/// <param name="value">  The value. </param>
	public void SetString(DataStoreType storeType, string strKey, string value, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{

			}
			else if (encrypted)
			{
					_obscuredStringCache[crc] = value;

					EncryptedPlayerPrefs.SetString(hashKey, value);
			}
			else
			{
					_stringCache[crc] = value;

					PlayerPrefs.SetString(hashKey, value);
			}
	}

	/// <summary> Gets the string. </summary>
	/// <param name="storeType">         The store type. </param>
	/// <param name="strKey">        The name. </param>
	/// <param name="defaultValue"> The default value. </param>
	/// <returns> The string. </returns>
	public string GetString(DataStoreType storeType, string strKey, string defaultValue, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return defaultValue;
			}

			string ret = defaultValue;

			if (encrypted)
			{
					ObscuredString obsVal;
					if (_obscuredStringCache.TryGetValue(crc, out obsVal))
					{
							return obsVal;
					}

					// Create.
					ret = EncryptedPlayerPrefs.GetString(hashKey, defaultValue);
					try
					{
							_obscuredStringCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}
			else
			{
					if (_stringCache.TryGetValue(crc, out ret))
					{
							return ret;
					}

					// Create.
					ret = PlayerPrefs.GetString(hashKey, defaultValue);
					try
					{
							_stringCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}

			return ret;
	}

	/// <summary> Gets the string. </summary>
	/// <param name="storeType">       The store type. </param>
	/// <param name="strKey">      The name. </param>
	/// <returns> The string. </returns>
	public string GetString(DataStoreType storeType, string strKey, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					// MachineLocalScore returns null here, while the overload with a default
					// returns that default.
					return null;
			}

			string ret = String.Empty;

			if (encrypted)
			{
					ObscuredString obsVal;
					if (_obscuredStringCache.TryGetValue(crc, out obsVal))
					{
							return obsVal;
					}

					// Create.
					ret = EncryptedPlayerPrefs.GetString(hashKey);
					try
					{
							_obscuredStringCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}
			else
			{
					if (_stringCache.TryGetValue(crc, out ret))
					{
							return ret;
					}

					// Create.
					ret = PlayerPrefs.GetString(hashKey);
					try
					{
							_stringCache.Add(crc, ret);
					}
					catch (Exception x)
					{
					}
			}

			return ret;
	}

	/// <summary> Query if this instance has key. </summary>
	/// <param name="storeType">  The store type. </param>
	/// <param name="strKey"> . </param>
	/// <returns> <c>true</c> if this instance has key; otherwise <c>false</c> . </returns>
	public bool HasKey(DataStoreType storeType, string strKey, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			if (storeType == DataStoreType.MachineLocalScore)
			{
					return false;
			}

			// The encrypted flag is ignored. Only the plain PlayerPrefs key under the hash is
			// checked.
			return PlayerPrefs.HasKey(hashKey);
	}

	/// <summary> Deletes the key. </summary>
	/// <param name="storeType">  The store type. </param>
	/// <param name="strKey"> The name. </param>
	public void DeleteKey(DataStoreType storeType, string strKey, bool encrypted = true)
	{
			if (storeType == DataStoreType.User)
			{
					strKey = "User[" + UserAccountMgr.Instance.UserId + "]_" + strKey;
			}

			uint crc = Crc32.Compute(_encoding.GetBytes(strKey));
			string hashKey = crc.ToString();

			// No MachineLocalScore check is made here, so that type deletes the hashed key like
			// any other.
			if (encrypted)
			{
					_obscuredIntCache.Remove(crc);
					_obscuredFloatCache.Remove(crc);
					_obscuredStringCache.Remove(crc);
					EncryptedPlayerPrefs.DeleteKey(hashKey);
			}
			else
			{
					_intCache.Remove(crc);
					_floatCache.Remove(crc);
					_stringCache.Remove(crc);
					PlayerPrefs.DeleteKey(hashKey);
			}
	}

	/// <summary> Deletes all. </summary>
	public void DeleteAll(DataStoreType storeType)
	{
			// storeType is ignored. Every PlayerPrefs key is removed, whatever its type.
			PlayerPrefs.DeleteAll();
			_intCache.Clear();
			_floatCache.Clear();
			_stringCache.Clear();
			_obscuredIntCache.Clear();
			_obscuredFloatCache.Clear();
			_obscuredStringCache.Clear();
	}

	/// <summary> Saves this instance. </summary>
	public void Save()
	{
			// Only one waiting save runs at a time. Calls made while one is queued are dropped,
			// since the queued save writes everything already set.
			if (!_saveQueued)
			{
					StartCoroutine(DoWaitToSave());
			}
	}

	/// <summary> Waits until no save is running, then saves. </summary>
	public IEnumerator DoWaitToSave()
	{
			_saveQueued = true;

			while (_isSaving)
			{
					// This polls every 0.5 s until the running save finishes.
					yield return new WaitForSeconds(0.5f);
			}

			// DoSave runs synchronously up to its first yield, so prefs are already written when
			// the queue flag clears.
			StartCoroutine(DoSave());

			_saveQueued = false;
	}

	/// <summary> Do the saving. </summary>
	public IEnumerator DoSave()
	{
			// _isSaving is true only during PlayerPrefs.Save, which runs within a single frame.
			_isSaving = true;
			PlayerPrefs.Save();
			_isSaving = false;

			yield return null;
	}
	#endregion

	/// <summary> Require this instance. </summary>
	public void Require() { }

	/// <summary> Saves when the subsystem shuts down. </summary>
	protected override void OnShutdown()
	{
			base.OnShutdown();
			Save();
	}

	/// <summary> Returns this instance. </summary>
	protected override DataStoreMgr GetInstance()
	{
			return this;
	}
}
