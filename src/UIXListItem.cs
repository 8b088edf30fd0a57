using UnityEngine;

/// <summary>
/// A row of a UIXList, bound to one item of its list. Refresh runs each frame while shown, also
/// before the row is bound.
/// </summary>
public class UIXListItem : UIXBehavior
{
	public virtual void Bind(ItemList.ItmBase item)
	{
	}

	public virtual void Sync(ItemList.ItmBase item)
	{
	}

	public virtual void Refresh()
	{
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();
		Refresh();
	}
}
