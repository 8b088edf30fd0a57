using UnityEngine;

public class Credits : Common_Back<Credits>
{
	public ProductionCredit[] credits;
  public Label2 LblTitle;
  public Label2 LblVersion;
  public Label2 LblCopyright;
  
  public override void Init(StateMachine sm)
  {
    base.Init(sm);
    
    LblTitle     = new Label2 ( () => VersionInfo.ProductName     );
    LblVersion   = new Label2 ( () => VersionInfo.VersionString   );
    LblCopyright = new Label2 ( () => VersionInfo.CopyrightString );
  }
  
  #region event handler methods
  protected override void OnBackPressed()
  {
    // Back always goes to the main menu, whatever state came before.
    StateMachine.GotoState(State<MainMenu>.Instance);
  }
  #endregion
  
}
