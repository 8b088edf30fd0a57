/*
 * Drives a scroll view of recycled item widgets. Init hooks the centering component and the
 * wrap-content callbacks, and Bind subscribes to the list's rebuild event, which repositions and
 * syncs the widgets and then restarts the wrap content. Every frame, ActiveUpdate syncs each
 * widget with its data, sets the allowed virtual range, maps each widget's shifted VirtualIndex to
 * a data index, and disables widgets outside the range. Centering on a widget selects its data
 * item and records it as the centered item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Binds a ItemList to item widgets under Container and maps each widget's wrap position (VirtualIndex)
/// onto a data index, wrapping around the list unless WrapList is off.
/// </summary>
public class UIXWrappedList : UIXBehavior
{
    public UIXWrappedListItem        ListItemPrefab;
    public UIScrollView              ScrollView;
    public Transform                 Container;
    public UICenterOnChild           CenterOnChild;

    public int CellHeight = 0;
    public int CellWidth  = 0;

    public bool WrapList      = true;
    public bool InvertList    = false;

    /// <summary>
    /// indexOffset is added to every virtual position before mapping, so subclasses can slide the
    /// data under the widgets without moving them.
    /// </summary>
    protected ItemList                           itemList            = null;
    protected List<UIXWrappedListItem>      spawnedItems        = new List<UIXWrappedListItem>();
    protected UIXWrappedListItem            centeredItem        = null;
    protected ItemList.ItmBase                   centeredData        = null;
    protected int                           centeredIndex		= 0;
    protected UIWrapContentEx               mWrapContent        = null;
    protected int                           indexOffset			= 0;

    public virtual int GetListSize()
    {
        return itemList != null ? (itemList as ItemList).Count : 0;
    }

    protected override void Init()
    {
        base.Init();

        if(CenterOnChild != null)
        {
            CenterOnChild.onCenter += OnCenter; 
        }

        // The wrap content must sit on Container. Without it, items are never named or initialized
        // through its callbacks, and ActiveUpdate stops right after Sync.
        mWrapContent = Container.GetComponent<UIWrapContentEx>();
        if (mWrapContent.NotNull())
        {
            mWrapContent.onNameItem += OnNameItem;
            mWrapContent.onInitializeItem += OnInitializeItem;
        }
    }

    protected override void DoShow()
    {
        if(Container.NotNull())
        {
            if(Container.gameObject.activeSelf == false)
            {
                Container.gameObject.SetActive(true);
            }
        }

        base.DoShow();
    }

    protected override void DoHide(bool instant)
    {
        if(Container.NotNull())
        {
            if(Container.gameObject.activeSelf == true)
            {
                Container.gameObject.SetActive(false);
            }
        }

        base.DoHide(instant);
    }

    /// <summary>
    /// Builds a name from the wrap and virtual positions plus the item's own index text for its
    /// offset virtual index.
    /// </summary>
    private string OnNameItem(GameObject go, int wrapIndex, int virtualIndex)
    {
        string debugInfo = "W["+wrapIndex+"] V["+virtualIndex+"]";
        UIXWrappedListItem item = go.GetComponent<UIXWrappedListItem>();
        if(item.NotNull())
        {
            return debugInfo + item.IndexName(virtualIndex + indexOffset);
        }

        return debugInfo + "Invalid Item";
    }

    /// <summary>
    /// Maps a virtual position onto 0..size-1, wrapping both ways: with size 5, 7 gives 2 and -2
    /// gives (5 + -2) % 5 = 3. An empty list maps every position to 0.
    /// </summary>
    private int VirtualToRealIndex(int virtualIndex)
    {
        int size = GetListSize();
        int realIndex = 0;
        if(size <= 0)
            return realIndex;

        if(virtualIndex > -1)
        {
            realIndex = virtualIndex % size;
        }
        else
        {
            realIndex = (size + (virtualIndex % size)) % size;
        }

        return realIndex;
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIXWrappedListItem item = go.GetComponent<UIXWrappedListItem>();
        if(item.NotNull())
        {
            item.Init(this);
            // The raw index is set to -1 so that UpdateUIXItem, which rebinds only when the
            // computed index differs, binds the item here. The third callback argument is stored
            // as the virtual position.
            item.RealIndex = -1;
            item.VirtualIndex = realIndex;
            UpdateUIXItem(item);
        }
    }

    public virtual void Bind(ItemList lst)
    {
        // The previous list is unsubscribed first, so its rebuilds no longer touch these widgets;
        // binding null only detaches.
        if(itemList.NotNull())
        {
            itemList.OnRebuilt -= RebuildUIXList;
        }

        itemList = lst;
        if(itemList != null)
        {
            itemList.OnRebuilt += RebuildUIXList;
        }
    }

    public void Rebuild()
    {
        if(itemList != null)
        {
            itemList.Rebuild();
            RebuildUIXList();
        }
    }

    protected virtual void RebuildUIXList()
    {
        ResortUIXList();

        if(mWrapContent.NotNull())
        {
            mWrapContent.Start();
        }
    }

    protected virtual void ResortUIXList()
    {
        RepositionList();
        Refresh();
    }

    public void Refresh()
    {
        Sync();
    }

    private void Sync()
    {
        if(itemList != null)
        {
            // RepositionList disables CenterOnChild, and it is switched back on here so centering
            // works again after a rebuild.
            if (CenterOnChild.NotNull())
            {
                bool tmp = CenterOnChild.enabled;
                if (CenterOnChild.enabled == false)
                {
                    CenterOnChild.enabled = true;
                }
            }
    
            GameObject go = Container.gameObject;
            // Inactive widgets are included so hidden ones stay in step with their data. A widget
            // whose index gives no data item is left as it is.
            UIXWrappedListItem[] listItems = go.GetComponentsInChildren<UIXWrappedListItem>(true);
            foreach(UIXWrappedListItem item in listItems)
            {
                if(item != null)
                {
                    ItemList.ItmBase dataItem = itemList.GetItem(item.RealIndex);
                    if(dataItem != null)
                    {
                        item.Sync(dataItem);
                    }
                }
            }
        }        
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        Sync();

        if(mWrapContent.Null())
            return;

        // Sets the virtual range, with both bounds excluded. Unwrapped with size 4, -1..4 keeps
        // 0..3 active; inverted, -4..1 keeps -3..0 active. When wrapped, both bounds are 0, and
        // the equality check below keeps every widget active.
        if(WrapList == false)
        {
            if(InvertList)
            {
                mWrapContent.minIndex = -GetListSize();
                mWrapContent.maxIndex = 1;
            }
            else
            {
                mWrapContent.minIndex = -1;
                mWrapContent.maxIndex = GetListSize();
            }
        }
        else
        {
            mWrapContent.minIndex = mWrapContent.maxIndex = 0;
        }

        GameObject go = Container.gameObject;
        UIXWrappedListItem[] listItems = go.GetComponentsInChildren<UIXWrappedListItem>(true);
        foreach(UIXWrappedListItem item in listItems)
        {
            if(item.NotNull())
            {
                if(mWrapContent.NotNull())
                {
                    UpdateUIXItem(item);
                    if(mWrapContent.minIndex != mWrapContent.maxIndex)
                    {
                        if(item.VirtualIndex <= mWrapContent.minIndex || item.VirtualIndex >= mWrapContent.maxIndex)
                        {
                            item.gameObject.SetActive(false);
                            continue;
                        }
                    }

                    item.gameObject.SetActive(true);
                }
            }
        }
    }

    protected void UpdateUIXItem(UIXWrappedListItem uixItem)
    {
        if(uixItem.Null() || itemList.Null())
            return;

        // This is the data index for the widget's shifted virtual position. The widget is rebound
        // only when it differs from the stored raw index, which avoids rebinding every frame.
        int mySize = VirtualToRealIndex(uixItem.VirtualIndex + indexOffset);
        if(uixItem.BaseIndex != mySize)
        {
            uixItem.RealIndex = mySize;
            if(itemList.NotNull())
            {
                ItemList.ItmBase item = itemList.GetItem(uixItem.RealIndex);
                uixItem.Bind(item);
            }
        }
    }

    public void OnCenter( GameObject go ) 
    {
        UIXWrappedListItem listItem = go.GetComponent<UIXWrappedListItem>();
        if(listItem.NotNull())
        {
            // Re-centering on the widget that is already centered does nothing. Otherwise its data
            // item is selected before the view centers on it.
            if(centeredItem != listItem)
            {
                if(itemList.NotNull())
                {
                    ItemList.ItmBase dataItem = itemList.GetItem(listItem.RealIndex);
                    if(dataItem.NotNull())
                    {
                        dataItem.Select();
                        CenterOn(listItem, dataItem);
                    }
                }
            }
        }
    }

    public void CenterOn( UIXWrappedListItem target, ItemList.ItmBase itm ) 
    {
        // Nothing is recorded without a centering component. centeredIndex is the data item's
        // position in the list.
        if(CenterOnChild.NotNull())
        {
            centeredItem = target;
            centeredData = itm;
            centeredIndex = itemList.IndexOf(itm);
            CenterOnChild.CenterOn(target.transform);
        }
    }

    /// <summary>
    /// Resets each spawned widget's local transform to the prefab's, then lets the grid reposition
    /// them. CenterOnChild is disabled here and re-enabled by the next Sync.
    /// </summary>
    protected void RepositionList()
    {
        // copy our prefab's basic scale / rot / etc //
        for(int iCnv = 0; iCnv < spawnedItems.Count; ++iCnv )
        {
            Transform trans = spawnedItems[iCnv].transform;
            trans.localScale = ListItemPrefab.transform.localScale;
            trans.localPosition = ListItemPrefab.transform.localPosition;
            trans.localRotation = ListItemPrefab.transform.localRotation;
        }

		UIGrid grid = Container.GetComponent<UIGrid>();
		if (grid.NotNull())
		{
			grid.Reposition();
			grid.keepWithinPanel = true;

			if(CenterOnChild.NotNull())
			{
				CenterOnChild.enabled = false;
			}
		}
    }

    private void CreateItems()
    {
        // Destroys all previously spawned widgets and creates one per data entry, each given its
        // raw index and bound to that entry. centeredItem is cleared because the old widget is
        // gone.
        if(itemList == null)
            return;

        centeredItem = null;

        // Remove All Items //
        int size = itemList.Count;
        foreach(UIXWrappedListItem item in spawnedItems)
        {
            Destroy(item.gameObject);
        }
        spawnedItems.Clear();

        // go through data, and create UIX items for each //
        for(int iCnt = 0; iCnt < size; ++iCnt)
        {
            UIXWrappedListItem item = Instantiate(ListItemPrefab).CastTo<UIXWrappedListItem>();
            if(item.IsValid())
            {
                item.gameObject.SetActive(true);
                item.Init(this, iCnt, Container);
                item.Bind(itemList.GetItem(iCnt));
                spawnedItems.Add(item);
            }
        }
    }
}
