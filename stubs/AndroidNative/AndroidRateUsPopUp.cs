// Stand-in for the Android Native plug-in's "rate us" dialog. The dialog is put up and waits for the
// user, who never answers here, so OnComplete is not called.
using System;

public class AndroidRateUsPopUp
{
	public Action<AndroidDialogResult> OnComplete = delegate { };

	public string title { get; private set; }
	public string message { get; private set; }
	public string url { get; private set; }

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		return new AndroidRateUsPopUp { title = title, message = message, url = url };
	}
}
