namespace Game
{
	public static class SubscriptionOfferHolder
	{
		/// <summary>
		/// It is readonly and initialized to null, so it always reads null.
		/// </summary>
		public static readonly SubcriptionOffer SubscriptionOffer = null;
	}
}
