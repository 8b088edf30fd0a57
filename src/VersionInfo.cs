/*
 * Holds the build's version numbers and product text. On Android it also holds hashes of the app's
 * dex bytes and of the Unity and Mono native libraries, plus the signing signatures and package
 * name read through Java calls. AndroidInit must be called with the dex bytes to replace the hash
 * fields; until then they hold StringTable.ID. PackageName and the signature lists call
 * LoadSignatures lazily. The caught-injection flag and the error counters are public, settable
 * obscured values that this class only stores.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public static class VersionInfo
{
	//Auto_Ver_Start
	public static uint MajorVersion { get { return (uint)2; } } // Major
	public static uint MinorVersion { get { return (uint)0; } } // Minor
	public static uint PatchVersion { get { return (uint)2; } } // Fix
	public static uint RevisionNumber { get { return (uint)0; } } // Build
	//Auto_Ver_End

    //Copy_Right_Start
    public static uint CopyrightStartYear { get { return 2011; } } //year created
    public static uint CopyrightEndYear { get { return 2015; } } //copy_right_year
    public static string ProductName { get { return "ReRave Plus"; } } //game_name
    //Copy_Right_End

    public static string VersionString { get { return "Ver " + MajorVersion + "." + MinorVersion + "." + PatchVersion; } }
    public static string CopyrightString { get { return "Copyright (c) " + CopyrightStartYear + " - " + CopyrightEndYear + " by BelmeVel, LLC"; } }


    /// <summary>
    /// Returns true only when the given version is strictly later than the current
    /// major.minor.patch, comparing the fields left to right and ignoring the revision number. With
    /// the current 2.0.2, (2,0,3) passes the three early returns and meets the patch test in the
    /// final condition, giving true. Both (2,0,2) and (1,9,9) give false.
    /// </summary>
    public static bool IsVersionNewerThanCurrent( uint major, uint minor, uint fix )
    {
        if ( MajorVersion > major )
            return false;
        if ( MajorVersion == major && MinorVersion > minor )
            return false;
        if ( MajorVersion == major && MinorVersion == minor && PatchVersion > fix )
            return false;

        if ( MajorVersion < major || ( MajorVersion == major && MinorVersion < minor ) || ( MajorVersion == major && MinorVersion == minor && PatchVersion < fix ) )
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Starts as StringTable.ID. AndroidInit replaces it with a 32-character lowercase hex MD5 of
    /// the dex bytes.
    /// </summary>
    private static ObscuredString dexHash = StringTable.ID;
    
	public static ObscuredString DexHash { get { return dexHash; } }
    public static ObscuredString UnityLibHash { get { return unityLibHash; } }
    public static ObscuredString MonoLibHash { get { return monoLibHash; } }

    private static ObscuredString appPackageName = StringTable.ID;
    /// <summary>
    /// While the field still holds StringTable.ID, the getter calls LoadSignatures, which also
    /// refreshes both signature lists. After that it returns the stored name.
    /// </summary>
    public static ObscuredString PackageName
    {
        get { if (appPackageName == StringTable.ID) { LoadSignatures(); } return appPackageName; }
    }

    private static ObscuredString unityLibHash = StringTable.ID;
    private static ObscuredString monoLibHash = StringTable.ID;
    private static ObscuredBool caughtInjection;
	/// <summary>
	/// An obscured flag with a plain public getter and setter.
	/// </summary>
	public static ObscuredBool CaughtInj
	{
		get { return caughtInjection; }
		set { caughtInjection = value; }
	}

    public static bool UpdateAvailable = false;
    private static string infoText = "";
    private static ObscuredInt errorCount = 0;
    private static ObscuredInt errorCode = 0;
	public static ObscuredInt ErrorCountValue { get { return errorCount;} set { errorCount = value; } }
    public static ObscuredInt ErrorCodeValue { get { return errorCode;} set { errorCode = value; } }
    
    private static List<ObscuredInt> signatureHashCodes = new List<ObscuredInt>();
    /// <summary>
    /// Calls LoadSignatures only when either list is null. LoadSignatures replaces both lists
    /// together, so they stay index-aligned: entry i in each list comes from the same signature.
    /// </summary>
    public static List<ObscuredInt> SignatureHashCodes
    {
        get { if (signatureHashCodes == null || signatureStrings == null) { LoadSignatures(); } return signatureHashCodes; }
    }
    private static List<ObscuredString> signatureStrings = new List<ObscuredString>();
    public static List<ObscuredString> SignatureStrings
    {
        get { if (signatureHashCodes == null || signatureStrings == null) { LoadSignatures(); } return signatureStrings; }
    }

    /// <summary>
    /// Expects the app's dex contents. If libunity.so or libmono.so cannot be opened in the native
    /// library directory, the FileStream constructor throws, and any hash not yet assigned keeps
    /// its earlier value.
    /// </summary>
    public static void AndroidInit( byte [] dex)
    {
		Debug.LogError("ANDROID INIT");
		if (dex == null)
			Debug.LogError("Dex is null");
		else
			Debug.LogError("Dex len: " + dex.Length);
		
		//DEX
		var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		byte[] hash = md5.ComputeHash(dex);
		for (int i = 0; i < hash.Length; i++)
		{
			// x2 writes each byte as two lowercase hex digits, for example 0x0a becomes 0a. This
			// keeps each hash a fixed length: 32 characters for MD5 and 40 for SHA1.
			sb.Append(hash[i].ToString("x2"));
		}
		dexHash = sb.ToString();

		//Get the native library directory from the package manager
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// nativeLibraryDir comes from the current activity's ApplicationInfo, the Android
		// directory holding the app's extracted .so files.
		AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject applicationInfo = currentActivity.Call<AndroidJavaObject>("getApplicationInfo");
		string nativeLibraryDir = applicationInfo.Get<string>("nativeLibraryDir");
		
		//Combine with the Unity lib name and SHA1
		string unityPath = System.IO.Path.Combine(nativeLibraryDir, "libunity.so");
		
		System.IO.FileStream file = new System.IO.FileStream(unityPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		var sha1Unity = new System.Security.Cryptography.SHA1CryptoServiceProvider();
		byte[] hashUnity = sha1Unity.ComputeHash(file);
		file.Close();
		
		sb = new System.Text.StringBuilder();
		for (int i = 0; i < hashUnity.Length; i++)
		{
			sb.Append(hashUnity[i].ToString("x2"));
		}
		unityLibHash = sb.ToString();
		
		
		//Combine with the Mono lib name and SHA1
		string monoPath = System.IO.Path.Combine(nativeLibraryDir, "libmono.so");

		System.IO.FileStream monoFile = new System.IO.FileStream(monoPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		var sha1mono = new System.Security.Cryptography.SHA1CryptoServiceProvider();
		byte[] hashmono = sha1mono.ComputeHash(monoFile);
		monoFile.Close();
		
		sb = new System.Text.StringBuilder();
		for (int i = 0; i < hashmono.Length; i++)
		{
			sb.Append(hashmono[i].ToString("x2"));
		}
		monoLibHash = sb.ToString();
    }

    /// <summary>
    /// Each call replaces both lists and the package name, so calling it again never appends
    /// duplicate entries.
    /// </summary>
    private static void LoadSignatures()
	{
        signatureStrings = new List<ObscuredString>();
        signatureHashCodes = new List<ObscuredInt>();
        //Get the signatures via a Java call
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject packageManager = jo.Call<AndroidJavaObject>("getPackageManager");
        string packageName = jo.Call<string>("getPackageName");
        appPackageName = packageName;

        // The value of Android's PackageManager.GET_SIGNATURES flag, which asks getPackageInfo to
        // fill the signatures array.
        int GET_SIGNATURES = 0x00000040;
        AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);

        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");

        // When the array is null, both lists stay empty, while appPackageName has already been
        // set.
        if (signatures != null)
        {
            foreach (AndroidJavaObject signature in signatures)
            {
                signatureStrings.Add(signature.Call<string>("toCharsString"));
                signatureHashCodes.Add(signature.Call<int>("hashCode"));
            }
        }
	}
}
