/*
 * Awards overview screen built on Common_Back. Init creates localized header labels, an info
 * button and a list of award collections fed from AwardsMgr. While the state is active it plays
 * the sub-menu music loop and watches login and logout. Either event plays the back sound and
 * sends the flow to AutoUpdate, and pressing back goes to MainMenu. EnterState and ExitState pair
 * the subscriptions, so the handler is attached only while this screen is the current state.
 */
using System.Collections.Generic;

public class AwardOverview : Common_Back<AwardOverview>
{
    #region Interface
    public Label2    LblWindowTitle;
    public Label2    LblCollection;
    public Label2    LblProgress;
    public Label2    LblDetails;
    public Label2    LblStatus;
    public Btn    BtnInfo;
    public ItemList    LstAwardCatagories;

    #endregion

    #region Overrides

    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblWindowTitle = new Label2(delegate
                                 {
                                     return Localize.GetText("AWARDS_TITLE");
                                 });

        LblCollection = new Label2(delegate
                                {
                                    return Localize.GetText("AWARDS_COLLECTION_LBL");
                                });

        LblProgress = new Label2(delegate
                              {
                                  return Localize.GetText("AWARDS_PROGRESS_LBL");
                              });

        LblDetails = new Label2(delegate
                             {
                                 return Localize.GetText("AWARDS_DETAILS_LBL");
                             });

        LblStatus = new Label2(delegate
                            {
                                return Localize.GetText("AWARDS_STATUS_LBL");
                            });

        BtnInfo = new Btn(new Label2(delegate
                                  {
                                      return Localize.GetText("INFO_BTN");
                                  }),
                          BtnInfo_Pressed);

       
        // The list gets its data through the OnGetAwardCollections delegate, which returns
        // AwardsMgr's AwardCollections, so the rows follow that manager's list. Each row is an
        // LstAwardCollectionItm.
        LstAwardCatagories = new ItemList<AwardCollection, LstAwardCollectionItm>(new ItemList<AwardCollection, LstAwardCollectionItm>.LstDataList(OnGetAwardCollections), null);
    }

    protected List<AwardCollection> OnGetAwardCollections()
    {
        return SubSystem<AwardsMgr>.Instance.AwardCollections;
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        SubSystem<AudioMgr>.Instance.MusicLoops.SubMenus.Play();

        // Both events share one handler, so any change of the signed-in account sends the user
        // back to AutoUpdate.
        SubSystem<UserAccountMgr>.Instance.OnLogin += LoginCookieChanged;
        SubSystem<UserAccountMgr>.Instance.OnLogout += LoginCookieChanged;
    }

    public override void ExitState(StateBase nextState)
    {
        // Detached on exit so that a later login or logout does not switch states from a screen
        // that is no longer current.
        SubSystem<UserAccountMgr>.Instance.OnLogin -= LoginCookieChanged;
        SubSystem<UserAccountMgr>.Instance.OnLogout -= LoginCookieChanged;

        base.ExitState(nextState);
    }

    private void LoginCookieChanged()
    {
        SubSystem<AudioMgr>.Instance.SFX.Back.Play();
        StateBase unusedState = StateMachine.GotoState(State<AutoUpdate>.Instance);
    }

    void BtnInfo_Pressed(Btn pressed)
    {
        
    }

	protected override void OnBackPressed()
    {
        SubSystem<AudioMgr>.Instance.SFX.Back.Play();
        StateBase unusedState = StateMachine.GotoState(State<MainMenu>.Instance);
    }
    #endregion
}
