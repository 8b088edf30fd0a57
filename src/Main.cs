/*
 * Bootstraps the game by loading scenes additively from names set in the inspector. Subsystems,
 * database, UI and HUD load on the first played frame, and the game-state scene loads on the next;
 * empty names are skipped. At start it logs build markers and registers a threaded log callback.
 * That callback appends each logged exception's message and stack trace to a timestamped file
 * under ./Reports.
 */
using UnityEngine;
using System;
using System.IO;

[ExecuteInEditMode]
public class Main : MonoBehaviour
{
    public ConfigPlatform Platform;
    public string SubSystems;
    public string Database;
    public string GameState;
    public string UI;
    public string HUD;

    private bool loadScenes = true;
    private bool loadGameState = true;

    void Start()
    {
        Debug.Log("BEGIN LOG BUILD DEFINES");
        Debug.Log("RERAVE_MOBILE");
        Debug.Log("RERAVE_FINAL");
        Debug.Log("END LOG BUILD DEFINES");
        Application.RegisterLogCallbackThreaded(HandleLog);
    }

    void Update()
    {
        // ExecuteInEditMode makes Update run in the editor too; this check keeps scenes from
        // loading outside play mode.
        if (Application.isPlaying)
        {
            if (loadScenes)
            {
                if (!string.IsNullOrEmpty(SubSystems))
                {
                    Application.LoadLevelAdditive(SubSystems);
                }
                if (!string.IsNullOrEmpty(Database))
                {
                    Application.LoadLevelAdditive(Database);
                }
                if (!string.IsNullOrEmpty(UI))
                {
                    Application.LoadLevelAdditive(UI);
                }
                if (!string.IsNullOrEmpty(HUD))
                {
                    Application.LoadLevelAdditive(HUD);
                }
                loadScenes = false;
            } else if (loadGameState) {
                loadGameState = false;
                if (!string.IsNullOrEmpty(GameState))
                {
                    Application.LoadLevelAdditive(GameState);
                }
            }
        }
    }

    private void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            // The folder name uses the current time to the second, on a 12-hour clock with AM/PM,
            // so exceptions logged within the same second share one file.
            string directory = string.Format("./Reports/Log-{0:yyyy-MM-dd_hh-mm-ss-tt}/", DateTime.Now);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            using (StreamWriter writer = File.AppendText(Path.Combine(directory, "exceptions.txt")))
            {
                writer.WriteLine(condition);
                writer.WriteLine(stackTrace);
            }
        }
    }
}
