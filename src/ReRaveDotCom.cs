/*
 * Back-enabled state whose back press returns to the main menu.
 */
using UnityEngine;

public class ReRaveDotCom : Common_Back<ReRaveDotCom>
{
    protected override void OnBackPressed()
    {
        // Picks the target state by name string rather than by instance.
        StateMachine.GotoState("MainMenu");
    }
}
