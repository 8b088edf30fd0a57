/// <summary>
/// Stands for AutoUpdate.cs while that file is out of the build (Game.csproj leaves this one out once
/// it is in), so that Launch can name the state.
/// </summary>
public class AutoUpdate : State<AutoUpdate>
{
}
