// The FacebookLink machine (its own object): FacebookLink_Ready first (it polls for a Facebook account to
// link), then the prompt, the link request and its failure.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildFacebookLink(FacebookLink facebookLink)
		{
			AddStates(facebookLink.transform,
				typeof(FacebookLink_Ready),
				typeof(FacebookLink_Prompt),
				typeof(FacebookLink_Linking),
				typeof(FacebookLink_LinkingFailed));
		}
	}
}
