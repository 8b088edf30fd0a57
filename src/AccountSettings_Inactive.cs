/*
 * Idle state without behaviour of its own; several dialogs here return to it.
 */
using UnityEngine;

public class AccountSettings_Inactive : State<AccountSettings_Inactive>
{
    public AccountSettings_Inactive()
    {
    }
}
