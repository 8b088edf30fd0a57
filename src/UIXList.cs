using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows an ItemList as one row per item, each a copy of the row prefab under the grid (or under the
/// list itself). Rebuild builds the list again and makes new rows; RefreshList syncs the rows, and
/// makes new ones when the number of items changed.
/// </summary>
public class UIXList : UIXBehavior
{
	public UIXListItem ItemPrefab;
	public UIGrid Grid;

	private ItemList m_List;
	private readonly List<UIXListItem> m_Rows = new List<UIXListItem>();

	public void Bind(ItemList list)
	{
		m_List = list;
	}

	public void Rebuild()
	{
		if (m_List != null)
		{
			m_List.Rebuild();
			CreateRows();
		}
	}

	public void RefreshList()
	{
		if (m_List == null)
		{
			return;
		}
		if (m_List.Count != m_Rows.Count)
		{
			CreateRows();
			return;
		}
		for (int i = 0; i < m_Rows.Count; i++)
		{
			m_Rows[i].Sync(m_List.GetItem(i));
		}
	}

	private void CreateRows()
	{
		foreach (UIXListItem row in m_Rows)
		{
			row.gameObject.SetActive(false);
			Destroy(row.gameObject);
		}
		m_Rows.Clear();
		Transform parent = Grid != null ? Grid.transform : transform;
		for (int i = 0; i < m_List.Count; i++)
		{
			UIXListItem row = (UIXListItem)Instantiate(ItemPrefab);
			row.transform.parent = parent;
			row.gameObject.SetActive(true);
			row.Bind(m_List.GetItem(i));
			m_Rows.Add(row);
		}
		if (Grid != null)
		{
			Grid.Reposition();
		}
	}
}
