
/// <summary>
/// Exposes the fields of a linked DbCoinOffer record as offer properties. Each property falls back
/// to a fixed default (-1, "INVALID_OFFER", empty string, 0 or null) whenever HasRecord is false.
/// Init points the link at a record id.
/// </summary>
public class CoinOffer
{
	private DbRecordLink<DbCoinOffer> mCoinOfferDbRecordLink = new DbRecordLink<DbCoinOffer>();

	public int OfferId
	{
		get
		{
			if (HasRecord)
			{
				return mCoinOfferDbRecordLink.record.Id;
			}
			return -1;
		}
	}

	public string OfferCode
	{
		get
		{
			if (HasRecord)
			{
				return mCoinOfferDbRecordLink.record.OfferIdentifier;
			}
			return "INVALID_OFFER";
		}
	}

	public string OfferTitle
	{
		get
		{
			if (HasRecord)
			{
				return mCoinOfferDbRecordLink.record.ProductIdentifier;
			}
			return string.Empty;
		}
	}

	public string OfferDescription
	{
		get
		{
			if (HasRecord)
			{
				return mCoinOfferDbRecordLink.record.Subline;
			}
			return string.Empty;
		}
	}

	public uint OfferAmount
	{
		get
		{
			if (HasRecord)
			{
				return mCoinOfferDbRecordLink.record.BaseCoinsAmount;
			}
			return 0u;
		}
	}

	/// <summary>
	/// Taken from the record's LastBaseCoinUpdate. It is null without a record, so callers must
	/// check before comparing times.
	/// </summary>
	public TimeStamp StartTime
	{
		get
		{
			TimeStamp timeStamp = null;
			if (HasRecord)
			{
				timeStamp = mCoinOfferDbRecordLink.record.LastBaseCoinUpdate;
			}
			return timeStamp;
		}
	}

	/// <summary>
	/// Taken from the record's LastProductUpdate, and likewise null without a record.
	/// </summary>
	public TimeStamp EndTime
	{
		get
		{
			TimeStamp timeStamp = null;
			if (HasRecord)
			{
				timeStamp = mCoinOfferDbRecordLink.record.LastProductUpdate;
			}
			return timeStamp;
		}
	}

	public bool HasTitle
	{
		get
		{
			// False both without a record and when ProductIdentifier is empty.
			return !string.IsNullOrEmpty(OfferTitle);
		}
	}

	public void Init(DbRecordLink<DbCoinOffer> dbLinkCoinOffer)
	{
		// Only the Id is copied; the passed link object itself is not stored.
		mCoinOfferDbRecordLink.Id = dbLinkCoinOffer.Id;
	}

	public bool HasRecord
	{
		get
		{
			return mCoinOfferDbRecordLink != null && mCoinOfferDbRecordLink.record != null;
		}
	}
}
