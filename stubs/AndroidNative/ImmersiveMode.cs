// Stand-in for the Android Native plug-in's immersive mode: there is no system bar to hide here.
public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode()
	{
	}
}
