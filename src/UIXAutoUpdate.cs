/*
 * Progress panel shared by three states: two auto-update song states and a PlaySong cache state.
 * On entering any of them it binds the title, message and sub-action labels to that state, and the
 * abort button for two of them, then shows itself. Moving between these states keeps the panel
 * shown; it hides only when leaving to some other state. ActiveUpdate fills both progress bars
 * from whichever state is active and shows or hides the abort button each frame.
 */
using System.Linq;
using UnityEngine;

public class UIXAutoUpdate : PanelWidget {
  public UIXLabeledButton BtnAbort;

  public UIXLabel LblTitle;
  public UIXLabel LblMessage;
  public UIXLabel LblSubAction;
  public UISlider MainProgressBar;
  public UISlider SubProgressBar;

  private StateBase[] m_States;
  private bool m_HasAbortButton = false;
  private UIPanel m_Panel;

  protected override void DelayedInit() {
    base.DelayedInit();
    m_States = new StateBase[] {
      State<AutoUpdate_CacheSongs>.Instance,
      State<AutoUpdate_SyncSongs>.Instance,
      State<PlaySong_Cache>.Instance,
    };
    foreach (StateBase state in m_States) {
      state.OnEnterState += OnEnterState;
      state.OnExitState += OnExitState;
    }
    // m_Panel stays null when BtnAbort is missing or has no UIPanel, and ActiveUpdate checks for
    // that.
    if (BtnAbort.NotNull()) m_Panel = BtnAbort.gameObject.GetComponent<UIPanel>();
  }

  private void OnEnterState (StateBase callingState, StateBase priorState) {
    if (callingState == State<AutoUpdate_SyncSongs>.Instance) {
      LblTitle.Bind(State<AutoUpdate_SyncSongs>.Instance.LblTitle);
      LblMessage.Bind(State<AutoUpdate_SyncSongs>.Instance.LblMessage);
      LblSubAction.Bind(State<AutoUpdate_SyncSongs>.Instance.LblSubAction);
      m_HasAbortButton = false;
    } else if (callingState == State<AutoUpdate_CacheSongs>.Instance) {
      LblTitle.Bind(State<AutoUpdate_CacheSongs>.Instance.LblTitle);
      LblMessage.Bind(State<AutoUpdate_CacheSongs>.Instance.LblMessage);
      LblSubAction.Bind(State<AutoUpdate_CacheSongs>.Instance.LblSubAction);
      m_HasAbortButton = false;
      BtnAbort.Bind(State<AutoUpdate_CacheSongs>.Instance.BtnAbort);
    } else if (callingState == State<PlaySong_Cache>.Instance) {
      LblTitle.Bind(State<PlaySong_Cache>.Instance.LblTitle);
      LblMessage.Bind(State<PlaySong_Cache>.Instance.LblMessage);
      LblSubAction.Bind(State<PlaySong_Cache>.Instance.LblSubAction);
      m_HasAbortButton = true;
      BtnAbort.Bind(State<PlaySong_Cache>.Instance.BtnAbort);
    }

    // If the previous state was also one of these, a panel that is already showing is left as it
    // is instead of being shown again.
    if (m_States.Any(a => a == priorState)) {
      if (Showing) {
        return;
      }
    }
    Show();
  }

  private void OnExitState (StateBase callingState, StateBase nextState) {
    if (m_States.Any(a => a == nextState)) return;
    Hide();
  }

  protected override void ActiveUpdate() {
    base.ActiveUpdate();
    if (State<AutoUpdate_SyncSongs>.Instance.IsActive) {
      MainProgressBar.value = 0;
      SubProgressBar.value = 0;
    } else if (State<AutoUpdate_CacheSongs>.Instance.IsActive) {
      // During song caching, the abort button appears only once the library reports that previews
      // are cached.
      m_HasAbortButton = SubSystem<LibraryMgr>.Instance.PreviewsCached;
      MainProgressBar.value = State<AutoUpdate_CacheSongs>.Instance.CurrentProgress;
      SubProgressBar.value = State<AutoUpdate_CacheSongs>.Instance.OverallProgress;
    } else if (State<PlaySong_Cache>.Instance.IsActive) {
      MainProgressBar.value = State<PlaySong_Cache>.Instance.CacheProgressValue;
      SubProgressBar.value = State<PlaySong_Cache>.Instance.CacheProgressMax;
    }

    if (m_Panel.NotNull()) {
      // The button's own UIPanel is enabled, and its object activated, only when m_HasAbortButton
      // is true; both are compared first so they change only when needed.
      if (m_Panel.enabled != m_HasAbortButton) {
        m_Panel.enabled = m_HasAbortButton;
      }
    }

    if (BtnAbort.gameObject.activeSelf != m_HasAbortButton) {
      BtnAbort.gameObject.SetActive(m_HasAbortButton);
    }

    LblTitle.Refresh();
    LblMessage.Refresh();
    LblSubAction.Refresh();
    BtnAbort.Refresh();
  }
}
