/*
 * Empty state with no behaviour beyond its base class.
 */
using UnityEngine;

public class AccountSettings_Finished : State<AccountSettings_Finished>
{
    public AccountSettings_Finished()
    {
    }
}
