/*
 * Boot state that disables screen sleep, starts injection detection and runs two coroutines side
 * by side. RunProtectionChecks loads classes.dex from the application archive into VersionInfo,
 * runs three hash checks and picks the backup analytics tracker if any check fails, setting
 * ProtectionsChecked last. FlowControl loads the saved language, handles first-launch bookkeeping
 * and then routes to SelectLanguage, SetupAccount or AutoUpdate based on stored flags.
 */
using UnityEngine;
using System;
using System.Collections;

public class Launch : State<Launch> {

    public bool DebugAlwaysFirstLaunchLogic;
    public string GoogleAnaliticsBackUpTrackignCode;

    protected bool ProtectionsChecked;

    #region Unity Lifecycle

    void Start()
    {
        // Unity treats -1 as never sleep.
        Screen.sleepTimeout = -1;

        CodeStage.AntiCheat.Detectors.InjectionDetector.StartDetection(delegate () {
            // Only records the detection; nothing here acts on it.
            VersionInfo.CaughtInj = true;
        });

        StartCoroutine(RunProtectionChecks());
        StartCoroutine(FlowControl());
    }
    #endregion

    #region Code
    IEnumerator FlowControl() {
		
		// The stored index defaults to 0 when no language preference exists.
		Languages lang_num = (Languages)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.Prefs, "language", 0);
		Localize.LoadLanguageFile(lang_num);
		yield return new WaitForSeconds(0.5f);

        // This waits only while the checks are unfinished and the tracker reports ready; if the
        // tracker is not ready, flow continues at once.
        while(!ProtectionsChecked && SubSystem<AnalyticsMgr>.Instance.IsTrackerReady) {
            yield return new WaitForSeconds(0.1f);
        }

		SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();

		// The key defaults to 1, so a missing key counts as a first launch; writing 0 below stops
		// the branch from running again unless DebugAlwaysFirstLaunchLogic is set.
		bool firstLaunchFlag = (int)SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, "first_launch", 1) == 1;
        // tracking if player has launched before.
        
        if(	firstLaunchFlag
            || DebugAlwaysFirstLaunchLogic
        ) {
            // If they have not launched the game prior, send an event to GA
            SubSystem<AnalyticsMgr>.Instance.LogEvent(
                new EventHitBuilder()
                    .SetEventCategory("Launch")
                    .SetEventAction(Game.StringProxy.Get(VersionInfo.PackageName))
                    .SetEventLabel("FirstLaunch")
                    .SetEventValue((long)Game.ValueReader.Read(VersionInfo.ErrorCountValue))
                );
            SubSystem<UserAccountMgr>.Instance.IsRegistrationRequired = true;
			SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.System, "first_launch", 0);
			SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "first_launch_date", DateTime.UtcNow.ToString());
        }
        //========================================================================
        // determine next state:
		if(SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, "select_language_presented", 0) == 0) {
			StateMachine.GotoState(State<SelectLanguage>.Instance);
		} else if(SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, "setup_account_presented", 0) == 0) {
			// No player found, wait for a person to make an account
			StateMachine.GotoState(State<SetupAccount>.Instance);
		} else {
			// User has an account, go to autoupdating
			StateMachine.GotoState(State<AutoUpdate>.Instance);
		}
	}

	protected IEnumerator RunProtectionChecks() {

		WWW openWww = new WWW("jar:file://" + Application.dataPath + "!/classes.dex");
        yield return openWww;
        if(openWww.error != null)
            Debug.LogError(openWww.error);

        VersionInfo.AndroidInit(openWww.bytes);

		bool backup = false;
		string verCode = Game.PathJoiner.Join(VersionInfo.ProductName, Game.StringProxy.Get(StringTable.ID));
		// Each check gets a fresh key from 1 to 99 and passes only if its result equals
		// GetHash("true") for that same key.
		string key = UnityEngine.Random.Range(1, 100).ToString();
		string checkHash = AndroidProtector.CheckBundle("6c9580fe7b477e9d062540f6d9d225eefa7aea410e4604cd8163a343e2067393", verCode, key);

        if (!checkHash.Equals(AndroidProtector.GetHash ("true", key)))
			backup = true;

		key = UnityEngine.Random.Range(1, 100).ToString();
		checkHash = AndroidProtector.CheckStore(key);
		if (checkHash.Equals (AndroidProtector.GetHash ("true", key))) {
			VersionInfo.ErrorCountValue = Game.ValueFactory.Create(2);
		} else
			backup = true;

		key = UnityEngine.Random.Range(1, 100).ToString();
		checkHash = AndroidProtector.CheckInstaller (key);
		if (checkHash.Equals (AndroidProtector.GetHash ("true", key)))
			VersionInfo.ErrorCodeValue = Game.ValueFactory.Create(2);
		else
			backup = true;
		
		// This is true if any of the three checks failed.
		SubSystem<AnalyticsMgr>.Instance.SetUseBackupTracker(backup);

        // Set only after all checks have run, which ends the wait in FlowControl.
        ProtectionsChecked = true;
	}

	#endregion
}
