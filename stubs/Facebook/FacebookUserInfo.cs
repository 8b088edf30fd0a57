// Stand-in for the Facebook plug-in's user record: a friend's first and last name. Nobody is signed
// in to Facebook on this device, so no such record comes from the service.
public class FacebookUserInfo
{
	public string First { get; set; }
	public string Last { get; set; }
}
