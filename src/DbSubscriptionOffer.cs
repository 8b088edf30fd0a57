/*
 * Describes a subscription offer: a name, a product id, a platform, a cost, a length in days, and
 * offer and expiration timestamps that both start null. Platform is an int with default 4, cast to
 * and from PlatformInfo.Type by its property. The constructor registers all seven columns with the
 * base record, and Update copies the offer from another instance after the base copy.
 */
using System;


public class DbSubscriptionOffer : DbRecord<DbSubscriptionOffer>
{
	protected DbChar32 OfferNameColumn = new DbChar32(string.Empty, "OfferName", "offer_name", true, true, false, false);

	protected DbChar64 ProductIdColumn = new DbChar64(string.Empty, "ProductId", "product_id", true, true, false, false);

	/// <summary>
	/// The default 4 is kept as a raw int. DbUserAward's platform column uses the same default.
	/// </summary>
	protected DbInt PlatformColumn = new DbInt(4, "Platform", "platform", true, true, false, false, false);

	protected DbUint CostColumn = new DbUint(0u, "Cost", "cost", true, true, false, false, false);

	protected DbUint SubscriptionDaysColumn = new DbUint(0u, "SubscriptionDays", "subscription_days", true, true, false, false, false);

	protected DbTimestamp OfferDateColumn = new DbTimestamp(null, "OfferDate", "offer_date", false, true, false, true, false);

	/// <summary>
	/// The ExpirationDate property reads and writes this column, whose stored names are
	/// ExperationDate and experation_date.
	/// </summary>
	protected DbTimestamp ExpirationDateColumn = new DbTimestamp(null, "ExperationDate", "experation_date", false, false, false, true, false);

	public DbSubscriptionOffer() : base("SubscriptionOffer", "subscription_offer")
	{
		AddValue(OfferNameColumn);
		AddValue(ProductIdColumn);
		AddValue(PlatformColumn);
		AddValue(CostColumn);
		AddValue(SubscriptionDaysColumn);
		AddValue(OfferDateColumn);
		AddValue(ExpirationDateColumn);
	}

	public string OfferName
	{
		get
		{
			return OfferNameColumn.value;
		}
		set
		{
			OfferNameColumn.value = value;
		}
	}

	public string ProductId
	{
		get
		{
			return ProductIdColumn.value;
		}
		set
		{
			ProductIdColumn.value = value;
		}
	}

	/// <summary>
	/// Casts the stored int without checking that it matches a defined PlatformInfo.Type member.
	/// </summary>
	public PlatformInfo.Type Platform
	{
		get
		{
			return (PlatformInfo.Type)PlatformColumn.value;
		}
		set
		{
			PlatformColumn.value = (int)value;
		}
	}

	public uint SubscriptionDays
	{
		get
		{
			return SubscriptionDaysColumn.value;
		}
		set
		{
			SubscriptionDaysColumn.value = value;
		}
	}

	public TimeStamp OfferDate
	{
		get
		{
			return OfferDateColumn.value;
		}
		set
		{
			OfferDateColumn.value = value;
		}
	}

	public TimeStamp ExpirationDate
	{
		get
		{
			return ExpirationDateColumn.value;
		}
		set
		{
			ExpirationDateColumn.value = value;
		}
	}

	/// <summary>
	/// Runs base.Update, then copies each value through its property, finishing with the two dates.
	/// </summary>
	public override void Update(DbSubscriptionOffer src)
	{
		base.Update(src);
		OfferName = src.OfferName;
		ProductId = src.ProductId;
		Platform = src.Platform;
		SubscriptionDays = src.SubscriptionDays;
		OfferDate = src.OfferDate;
		ExpirationDate = src.ExpirationDate;
	}
}
