/*
 * Pairs an offer kind with a store product id and purchase receipt, storing both strings as
 * ObscuredString values converted from the plain strings passed in.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class OfferRedemptionTicket
{
	public enum OfferType
	{
		CoinOffer,
	}

	public OfferType Type;

	public ObscuredString ProductId;
	public ObscuredString Receipt;	

	public OfferRedemptionTicket(OfferType type, string productId, string receipt)
	{
		this.Type = type;
		
		this.Receipt = receipt;
		this.ProductId = productId;
	}
}
