/// <summary>
/// A coin pack offered in the marketplace: its identifiers, the store product it sells and its base coin
/// amount.
/// </summary>
public class DbCoinOffer : DbRecord<DbCoinOffer>
{
	protected DbChar64 OfferIdentifierColumn = new DbChar64(string.Empty, "OfferIdentifier", "offer_identifier", true, true, false, false);

	protected DbChar64 ProductIdentifierColumn = new DbChar64(string.Empty, "ProductIdentifier", "product_identifier", true, true, false, false);

	protected DbString SublineColumn = new DbString(string.Empty, "Subline", "subline", true, true, false);

	protected DbUint BaseCoinsAmountColumn = new DbUint(0u, "BaseCoinsAmount", "base_coins_amount", true, true, false, false, false);

	/// <summary>
	/// Both timestamps default to null. A record that never received them returns null.
	/// </summary>
	protected DbTimestamp LastBaseCoinUpdateColumn = new DbTimestamp(null, "LastBaseCoinUpdate", "last_base_coin_update", true, false, false, false, false);

	protected DbTimestamp LastProductUpdateColumn = new DbTimestamp(null, "LastProductUpdate", "last_product_update", true, false, false, false, false);

	public DbCoinOffer() : base("CoinOffer", "coin_offer")
	{
		AddValue(OfferIdentifierColumn);
		AddValue(ProductIdentifierColumn);
		AddValue(SublineColumn);
		AddValue(BaseCoinsAmountColumn);
		AddValue(LastBaseCoinUpdateColumn);
		AddValue(LastProductUpdateColumn);
	}

	public string OfferIdentifier
	{
		get
		{
			return OfferIdentifierColumn.value;
		}
		set
		{
			OfferIdentifierColumn.value = value;
		}
	}

	public string ProductIdentifier
	{
		get
		{
			return ProductIdentifierColumn.value;
		}
		set
		{
			ProductIdentifierColumn.value = value;
		}
	}

	public string Subline
	{
		get
		{
			return SublineColumn.value;
		}
		set
		{
			SublineColumn.value = value;
		}
	}

	/// <summary>
	/// This is the base amount only. Nothing in this record adds to it.
	/// </summary>
	public uint BaseCoinsAmount
	{
		get
		{
			return BaseCoinsAmountColumn.value;
		}
		set
		{
			BaseCoinsAmountColumn.value = value;
		}
	}

	public TimeStamp LastBaseCoinUpdate
	{
		get
		{
			return LastBaseCoinUpdateColumn.value;
		}
		set
		{
			LastBaseCoinUpdateColumn.value = value;
		}
	}

	public TimeStamp LastProductUpdate
	{
		get
		{
			return LastProductUpdateColumn.value;
		}
		set
		{
			LastProductUpdateColumn.value = value;
		}
	}

	/// <summary>
	/// All six values are copied from src, the timestamps included, even when they are null.
	/// </summary>
	public override void Update(DbCoinOffer src)
	{
		base.Update(src);
		OfferIdentifier = src.OfferIdentifier;
		ProductIdentifier = src.ProductIdentifier;
		Subline = src.Subline;
		BaseCoinsAmount = src.BaseCoinsAmount;
		LastBaseCoinUpdate = src.LastBaseCoinUpdate;
		LastProductUpdate = src.LastProductUpdate;
	}
}
