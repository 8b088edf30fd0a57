using System;
using System.Collections.Generic;

/// <summary>
/// Model of a list: its items, built from a data source, and which one is selected. Items are built
/// when the list is first read, and again on Rebuild.
/// </summary>
public abstract class ItemList
{
	public delegate void RebuiltEvent();

	/// <summary>An item of a list.</summary>
	public abstract class ItmBase
	{
		internal ItemList m_List;

		public void Select()
		{
			if (m_List != null)
			{
				m_List.SelectItem(this);
			}
		}

		public bool IsSelected()
		{
			return m_List != null && m_List.m_Selected == this;
		}

		public virtual void Refresh()
		{
		}

		protected virtual void OnRelease()
		{
		}

		internal void Release()
		{
			OnRelease();
			m_List = null;
		}
	}

	public event RebuiltEvent OnRebuilt;

	private readonly List<ItmBase> m_Items = new List<ItmBase>();
	private bool m_Built;
	private ItmBase m_Selected;

	public static T CastItem<T>(ItmBase item) where T : ItmBase
	{
		return item as T;
	}

	public int Count
	{
		get { return Items.Count; }
	}

	public int SelectedIndex
	{
		get { return m_Selected != null ? Items.IndexOf(m_Selected) : -1; }
	}

	public ItmBase GetItem(int index)
	{
		return index >= 0 && index < Count ? Items[index] : null;
	}

	public int IndexOf(ItmBase item)
	{
		return Items.IndexOf(item);
	}

	public int FindIndex(Predicate<ItmBase> match)
	{
		return Items.FindIndex(match);
	}

	public void Select(int index)
	{
		SelectItem(GetItem(index));
	}

	/// <summary>Drops the items and builds them again from the data source; the selection is kept by
	/// position.</summary>
	public void Rebuild()
	{
		int selected = m_Selected != null ? m_Items.IndexOf(m_Selected) : -1;
		foreach (ItmBase item in m_Items)
		{
			item.Release();
		}
		m_Items.Clear();
		m_Selected = null;
		m_Built = true;
		foreach (ItmBase item in BuildItems())
		{
			item.m_List = this;
			m_Items.Add(item);
		}
		if (selected >= 0 && selected < m_Items.Count)
		{
			m_Selected = m_Items[selected];
		}
		if (OnRebuilt != null)
		{
			OnRebuilt();
		}
	}

	public void Refresh()
	{
		foreach (ItmBase item in Items)
		{
			item.Refresh();
		}
	}

	protected List<ItmBase> Items
	{
		get
		{
			if (!m_Built)
			{
				Rebuild();
			}
			return m_Items;
		}
	}

	protected abstract IEnumerable<ItmBase> BuildItems();

	protected virtual void SelectionChanged(ItmBase prior, ItmBase selected)
	{
	}

	private void SelectItem(ItmBase item)
	{
		if (item == m_Selected || (item != null && item.m_List != this))
		{
			return;
		}
		ItmBase prior = m_Selected;
		m_Selected = item;
		SelectionChanged(prior, item);
	}
}

/// <summary>
/// A list whose items, of type TItem, each hold one TData of the source. The item-built handler, when
/// given, is called for each new item once its data is set.
/// </summary>
public class ItemList<TData, TItem> : ItemList where TItem : ItemList<TData, TItem>.Item, new()
{
	public delegate List<TData> LstDataList();
	public delegate void LstItemBuilt(TItem item);
	public delegate void SelectionChangedEvent(Item prior, Item selected);

	/// <summary>An item holding one element of the source.</summary>
	public abstract class Item : ItmBase
	{
		public TData Data { get; internal set; }
	}

	public event SelectionChangedEvent OnSelectionChanged;

	private readonly LstDataList m_Source;
	private readonly LstItemBuilt m_OnItemBuilt;

	public ItemList(LstDataList source, LstItemBuilt onItemBuilt)
	{
		m_Source = source;
		m_OnItemBuilt = onItemBuilt;
	}

	protected override IEnumerable<ItmBase> BuildItems()
	{
		List<TData> data = m_Source != null ? m_Source() : null;
		if (data == null)
		{
			yield break;
		}
		foreach (TData element in data)
		{
			TItem item = new TItem();
			item.Data = element;
			if (m_OnItemBuilt != null)
			{
				m_OnItemBuilt(item);
			}
			yield return item;
		}
	}

	protected override void SelectionChanged(ItmBase prior, ItmBase selected)
	{
		if (OnSelectionChanged != null)
		{
			OnSelectionChanged(prior as Item, selected as Item);
		}
	}
}
