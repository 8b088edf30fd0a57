/// <summary>
/// An empty settings state; all of its behaviour comes from the State&lt;Settings_Inactive&gt;
/// base.
/// </summary>
public class Settings_Inactive : State<Settings_Inactive> {
    //----------------------------------------------------------------------
    // Constructor
    //----------------------------------------------------------------------
    public Settings_Inactive() {
    }
}
