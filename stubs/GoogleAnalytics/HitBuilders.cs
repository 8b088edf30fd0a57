// Stand-in for the Google Analytics v3 plug-in's hit builders: each Set* keeps its value and returns the
// builder, and ToString gives the hit as the stand-in tracker writes it to the log.
using System.Collections.Generic;
using System.Linq;

public abstract class HitBuilder<T> where T : HitBuilder<T>
{
	readonly SortedDictionary<int, string> m_CustomDimensions = new SortedDictionary<int, string>();

	public T SetCustomDimension(int index, string value)
	{
		m_CustomDimensions[index] = value;
		return (T)this;
	}

	protected abstract IEnumerable<string> Fields();

	public override string ToString()
	{
		return string.Join(" ", Fields().Concat(m_CustomDimensions.Select(d => "cd" + d.Key + "=" + d.Value)));
	}
}

public sealed class EventHitBuilder : HitBuilder<EventHitBuilder>
{
	public string EventCategory { get; private set; }
	public string EventAction { get; private set; }
	public string EventLabel { get; private set; }
	public long EventValue { get; private set; }

	public EventHitBuilder SetEventCategory(string value) { EventCategory = value; return this; }
	public EventHitBuilder SetEventAction(string value) { EventAction = value; return this; }
	public EventHitBuilder SetEventLabel(string value) { EventLabel = value; return this; }
	public EventHitBuilder SetEventValue(long value) { EventValue = value; return this; }

	protected override IEnumerable<string> Fields()
	{
		return new[] { "category=" + EventCategory, "action=" + EventAction, "label=" + EventLabel, "value=" + EventValue };
	}
}

public sealed class AppViewHitBuilder : HitBuilder<AppViewHitBuilder>
{
	public string ScreenName { get; private set; }

	public AppViewHitBuilder SetScreenName(string value) { ScreenName = value; return this; }

	protected override IEnumerable<string> Fields()
	{
		return new[] { "screen=" + ScreenName };
	}
}

public sealed class ItemHitBuilder : HitBuilder<ItemHitBuilder>
{
	public string TransactionID { get; private set; }
	public string Name { get; private set; }
	public string SKU { get; private set; }
	public string Category { get; private set; }
	public double Price { get; private set; }
	public long Quantity { get; private set; }
	public string CurrencyCode { get; private set; }

	public ItemHitBuilder SetTransactionID(string value) { TransactionID = value; return this; }
	public ItemHitBuilder SetName(string value) { Name = value; return this; }
	public ItemHitBuilder SetSKU(string value) { SKU = value; return this; }
	public ItemHitBuilder SetCategory(string value) { Category = value; return this; }
	public ItemHitBuilder SetPrice(double value) { Price = value; return this; }
	public ItemHitBuilder SetQuantity(long value) { Quantity = value; return this; }
	public ItemHitBuilder SetCurrencyCode(string value) { CurrencyCode = value; return this; }

	protected override IEnumerable<string> Fields()
	{
		return new[] { "transaction=" + TransactionID, "name=" + Name, "sku=" + SKU, "category=" + Category, "price=" + Price, "quantity=" + Quantity, "currency=" + CurrencyCode };
	}
}

public sealed class TransactionHitBuilder : HitBuilder<TransactionHitBuilder>
{
	public string TransactionID { get; private set; }
	public string Affiliation { get; private set; }
	public double Revenue { get; private set; }
	public double Tax { get; private set; }
	public double Shipping { get; private set; }
	public string CurrencyCode { get; private set; }

	public TransactionHitBuilder SetTransactionID(string value) { TransactionID = value; return this; }
	public TransactionHitBuilder SetAffiliation(string value) { Affiliation = value; return this; }
	public TransactionHitBuilder SetRevenue(double value) { Revenue = value; return this; }
	public TransactionHitBuilder SetTax(double value) { Tax = value; return this; }
	public TransactionHitBuilder SetShipping(double value) { Shipping = value; return this; }
	public TransactionHitBuilder SetCurrencyCode(string value) { CurrencyCode = value; return this; }

	protected override IEnumerable<string> Fields()
	{
		return new[] { "transaction=" + TransactionID, "affiliation=" + Affiliation, "revenue=" + Revenue, "tax=" + Tax, "shipping=" + Shipping, "currency=" + CurrencyCode };
	}
}

public sealed class SocialHitBuilder : HitBuilder<SocialHitBuilder>
{
	protected override IEnumerable<string> Fields()
	{
		return new string[0];
	}
}
