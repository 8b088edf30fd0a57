/// <summary>
/// Declares a state with no members, so it keeps the behavior inherited from its generic State
/// base.
/// </summary>
public class Results_Replay : State<Results_Replay>
{
}
