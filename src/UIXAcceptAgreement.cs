/*
 * Shows a two-page agreement panel for four account-settings states. On entering one of those
 * states it binds that state's labels, buttons and toggle, then shows the panel after a
 * quarter-second coroutine; on exit it hides the panel. While the panel is displayed, ActiveUpdate
 * shows the widgets for the current page each frame. The page buttons switch pages and spring the
 * scroll panel back to SnapToTop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIXAcceptAgreement : UIXPanel {
  public UIXLabel LblTitle;
  public UIXLabel LblSubtitle;
  public UIXLabel LblAgreementText;
  public UIXLabel LblAgreementText2;
  public GameObject Page1;
  public GameObject Page2;
  public UIXLabeledButton BtnNextPage;
  public UIXLabeledButton BtnPriorPage;
  public UIXLabeledButton BtnAccept;
  public UIXLabeledButton BtnDecline;
  public UIXLabel LblVerifyHeader;
  public UIXToggle TglVerify;
  public UIXLabel LblVerifyMessage;
  public SpringPanel PanelSpring;
  public Vector3 SnapToTop;
  public UIScrollBar ScollBar;

  protected ActivePage activePage;
  private bool m_DisplayPanel;
  private float m_Delay = 0.3f;

  protected override void DelayedInit() {
    base.DelayedInit();
    // One pair of handlers serves all four states: OnEnterState binds from the calling state, so
    // the same widgets are filled from whichever state was entered.
    StateBase[] states = new StateBase[] { State<AccountSettings_ShowTermsOfService>.Instance, State<AccountSettings_ShowEndUserLicenceAgreement>.Instance, State<AccountSettings_ShowGuestTermsOfService>.Instance, State<AccountSettings_ShowGuestEndUserLicenceAgreement>.Instance };
    foreach (StateBase x in states) {
      x.OnEnterState += OnEnterState;
      x.OnExitState += OnExitState;
    }
  }

  private void OnEnterState(StateBase callingState, StateBase priorState) {
    TryToBind(callingState, "LblTitle", LblTitle);
    TryToBind(callingState, "LblSubtitle", LblSubtitle);
    TryToBind(callingState, "LblAgreementText", LblAgreementText);
    TryToBind(callingState, "LblAgreementText2", LblAgreementText2);
    TryToBind(callingState, "BtnAccept", BtnAccept);
    TryToBind(callingState, "BtnBack", BtnDecline);
    TryToBind(callingState, "LblVerifyHeader", LblVerifyHeader);
    TryToBind(callingState, "TglVerify", TglVerify);
    TryToBind(callingState, "LblVerifyMessage", LblVerifyMessage);
    // m_DisplayPanel stays false until the delayed show runs, so ActiveUpdate leaves the page
    // widgets alone during the 0.25 second wait.
    m_DisplayPanel = false;
    StartCoroutine(DelayShow());
  }

  IEnumerator DelayShow() {
    yield return new WaitForSeconds(0.25f);
    Show();
    m_DisplayPanel = true;
  }

  private void OnExitState (StateBase callingState, StateBase nextState) {
    Hide();
    m_DisplayPanel = false;
  }

  protected enum ActivePage {
    Page1,
    Page2,
  }

  public void OnNextPage() {
    activePage = ActivePage.Page2;
    JumpToTop();
  }

  public void OnPriorPage() {
    activePage = ActivePage.Page1;
    JumpToTop();
  }

  protected override void ActiveUpdate () {
    base.ActiveUpdate();
    if (!m_DisplayPanel) return;
    switch (activePage) {
      case ActivePage.Page1:
        BtnNextPage.gameObject.SetActive(true);
        LblAgreementText.gameObject.SetActive(true);
        
        BtnPriorPage.gameObject.SetActive(false);
        LblAgreementText2.gameObject.SetActive(false);
        break;
      case ActivePage.Page2:
        BtnNextPage.gameObject.SetActive(false);
        LblAgreementText.gameObject.SetActive(false);
        
        BtnPriorPage.gameObject.SetActive(true);
        LblAgreementText2.gameObject.SetActive(true);
      break;
      // Any value outside the two pages falls back to page one and refreshes the first text label.
      default:
        BtnNextPage.gameObject.SetActive(true);
        LblAgreementText.gameObject.SetActive(true);
        
        BtnPriorPage.gameObject.SetActive(false);
        LblAgreementText2.gameObject.SetActive(false);
        LblAgreementText.Refresh();
        activePage = ActivePage.Page1;
        break;
    }

    // Each page's x and z are reset to zero every frame while its y is kept, which pins the pages
    // horizontally.
    var Page1Pos = new Vector3(0, Page1.gameObject.transform.localPosition.y, 0);
    var Page2Pos = new Vector3(0, Page2.gameObject.transform.localPosition.y, 0);

    Page1.gameObject.transform.localPosition = Page1Pos;
    Page2.gameObject.transform.localPosition = Page2Pos;
  }

  /// <summary>
  /// This only acts when PanelSpring is assigned; enabling the spring moves the panel toward
  /// SnapToTop.
  /// </summary>
  public void JumpToTop() {
    if (PanelSpring != null) {
      PanelSpring.target = SnapToTop;
      PanelSpring.enabled = true;
    }
  }
}
