/*
 * Loads the background effect at the chosen detail level, then each frame maps keys to Manager
 * calls: space changes color once loaded, enter and backspace step through scenes, and held plus
 * or minus adjusts a BPM pushed to the selected scene.
 */
using UnityEngine;
using BackgroundEffect;

[AddComponentMenu("BackgroundEffect/Test/BackgroundEffectTest")]
public class BackgroundEffectTest : MonoBehaviour {

  public BackgroundEffectMgr BGMgr;

  public Manager.LevelOfDetail LOD = Manager.LevelOfDetail.MobileNormal;

  public Manager.Scene testScene = Manager.Scene.None;

  /// <summary>
  /// Kept here so BPM changes accumulate even while no scene is selected.
  /// </summary>
  float bpmCache = 1;

  void Start() {
    BGMgr.Load(LOD); 
  }

  void Update () {
    if (Input.GetKeyDown(KeyCode.Space)) {
      if (BGMgr.IsLoaded) {
        bool ok = BGMgr.ChangeColor();
      }
    }

    // Cycle through the current scenes.
    if (Input.GetKeyDown(KeyCode.Return)) {
      if (Manager.Selection != Manager.Scene.None) {
        Manager.CycleScene();
      }
    }

    if (Input.GetKeyDown(KeyCode.Backspace)) {
      if (Manager.Selection != Manager.Scene.None) {
        Manager.BackCycleScene();
      }
    }

    // Test setting BPM.
    if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Plus)) {
      // Rises one unit per second held, e.g. from 1 to 1.5 after half a second, clamped to 0
      // through 5.
      bpmCache = Mathf.Clamp(bpmCache + Time.deltaTime, 0, 5);
      if (Manager.Selection != Manager.Scene.None) {
        Manager.SelectionScene.BPM = bpmCache;
      }
    }

    if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.Minus)) {
      bpmCache = Mathf.Clamp(bpmCache - Time.deltaTime, 0, 5);
      if (Manager.Selection != Manager.Scene.None) {
        Manager.SelectionScene.BPM = bpmCache;
      }
    }
    // Test setting BPM.
  }

  void OnGUI() {
    if (Manager.Selection != Manager.Scene.None) {
      GUI.color = Color.black;
      // This black copy is one pixel offset and drawn before the white one, so it forms a shadow.
      GUI.Label(new Rect(6, 1, 256, 96), "Press space to change color\nPress enter\\backspace to cycle scene\nHold +/- to change BPM (" + bpmCache.ToString("F2") + ")");
      
      GUI.color = Color.white;
      GUI.Label(new Rect(5, 0, 256, 96), "Press space to change color\nPress enter\\backspace to cycle scene\nHold +/- to change BPM (" + bpmCache.ToString("F2") + ")");
    }
  }

  void Test() { // Test function to cycle all scenes.
    Manager.SetScenes();
    Manager.NextScene();

    // A set testScene replaces the scene chosen by NextScene.
    if (testScene != Manager.Scene.None) {
      Manager.SetScene(testScene);
    }
  }
}
