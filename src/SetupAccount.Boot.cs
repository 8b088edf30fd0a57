/// <summary>
/// Stands for SetupAccount.cs while that file is out of the build (Game.csproj leaves this one out once
/// it is in), so that Launch and SelectLanguage can name the state.
/// </summary>
public class SetupAccount : State<SetupAccount>
{
}
