using UnityEngine;

/// <summary>
/// Drives the store flow. A new session can only start while in Marketplace_Inactive, and returning
/// there ends the session.
/// </summary>
public class Marketplace : StateMachine
{
	public delegate void MarketplaceClosedEvent();

	public MarketplaceClosedEvent OnMarketplaceClosed;

	public bool AttemptedToGetOffers = false;

	private string overrideModalWording = null;
	public string Wording
	{
		get { return this.overrideModalWording; }
	}


	private static Marketplace s_marketplace = null;
	public static Marketplace Instance
	{
		get 
		{ 			
			// The scene search repeats on every access until a Marketplace component is found.
			// Until then this returns null.
			if (s_marketplace == null)
			{
				//
				// If the marketplace hasn't been hooked up yet, look for it
				// in the scene.
				//

				GameObject[] marketplaceGameObjects = (GameObject[])GameObject.FindSceneObjectsOfType(typeof(GameObject));
				if (marketplaceGameObjects != null) 
				{
					foreach (GameObject marketplaceGameObject in marketplaceGameObjects)
					{
						s_marketplace = marketplaceGameObject.GetComponent(typeof(Marketplace)) as Marketplace;
						if (s_marketplace != null) 
						{
							break;
						}
					}
				}
			}

			return s_marketplace; 
		}
	}

	public bool RequestOpenMarketplace(string overrideWording = null)
	{
		// The request is ignored and false returned unless the store is idle, so a second open
		// never restarts a running flow.
		if(State<Marketplace_Inactive>.Instance.IsActive)
		{
			this.AttemptedToGetOffers = false;

			//
			// Sequence the first states before showing root page
			//
			this.overrideModalWording = overrideWording;
			// Added before the flow starts and removed by the handler itself, so
			// OnMarketplaceClosed fires once per opened session.
			State<Marketplace_Inactive>.Instance.OnEnterState += OnMarketplaceInitialized;
			this.GotoState(State<Marketplace_GetOffers>.Instance);
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool RequestRedeemVideoAward()
	{
		if(State<Marketplace_Inactive>.Instance.IsActive)
		{
			this.AttemptedToGetOffers = false;

			//
			// Sequence the first states before showing root page
			//
			this.overrideModalWording = Game.StringHolder.Text;
			State<Marketplace_Inactive>.Instance.OnEnterState += OnMarketplaceInitialized;
			
			// Request to verify whether the player has watched it or not
			this.GotoState(State<Marketplace_VerifyAdWatched>.Instance);
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Called when the marketplace returns to its inactive state
	/// </summary>
	private void OnMarketplaceInitialized(StateBase leavingState, StateBase enteringState)
	{
		this.AttemptedToGetOffers = false;

		State<Marketplace_Inactive>.Instance.OnEnterState -= OnMarketplaceInitialized;
		if (this.OnMarketplaceClosed != null)
		{
			this.OnMarketplaceClosed();
		}
	}
}
