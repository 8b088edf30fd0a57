/*
 * A song cover list that follows the selection. A selection change re-centers on the widget
 * showing that song, shifting indexOffset when no widget shows it. Rebuilds start from the song
 * the gameplay manager currently holds.
 */
using UnityEngine;

public class UIXWrappedSongSelectList : UIXWrappedList
{
    public UIXWrappedSongSelectList()
    {
    }

    public override void Bind(ItemList lst)
    {
        base.Bind(lst);

        ItemList<Song,SongSelect.LstSongCoverItm> sbList = itemList.CastTo<ItemList<Song,SongSelect.LstSongCoverItm>>();
        if(sbList.NotNull())
        {
            sbList.OnSelectionChanged += OnSelectionChanged;
        }
    }

    void OnSelectionChanged(ItemList<Song,SongSelect.LstSongCoverItm>.Item prior, ItemList<Song,SongSelect.LstSongCoverItm>.Item selected)
    {
        // If no widget shows the song, the offset is set so the centered widget's virtual position
        // maps onto it: selected index 12 with centered VirtualIndex 3 gives offset 9. Then the
        // search is tried again.
        bool centered = TryToCenterOnSelected(selected);
        if(!centered)
        {
            int newIndex = itemList.IndexOf(selected);

            indexOffset = (newIndex - (centeredItem.NotNull() ? centeredItem.VirtualIndex : 0));

            centered = TryToCenterOnSelected(selected);
        }
    }

    bool TryToCenterOnSelected(ItemList<Song,SongSelect.LstSongCoverItm>.Item selected)
    {
        GameObject go = Container.gameObject;
        // Only active song widgets are searched, and each is remapped first so RealIndex reflects
        // the current offset before the data is compared.
        UIXSongSelectListItem[] listItems = go.GetComponentsInChildren<UIXSongSelectListItem>();
        foreach(UIXSongSelectListItem item in listItems)
        {
            UpdateUIXItem(item);
        }

        bool changeComplete = false;
        foreach(UIXSongSelectListItem item in listItems)
        {
            ItemList.ItmBase dataItem = itemList.GetItem(item.RealIndex);
            if(dataItem == selected)
            {
                changeComplete = true;
                CenterOn(item, dataItem);
                break;
            }
        }

        return changeComplete;
    }

    protected override void RebuildUIXList()
    {
        //for select by selection
        int idx = 0;
        // Without a manager or a current song, idx stays 0 and the first entry is used. A negative
        // result from the search falls back to the last centered index, and then to the last
        // entry.
        if(SubSystem<GameplayMgr>.Instance.NotNull())
        {
            if(SubSystem<GameplayMgr>.Instance.CurrentSong.NotNull())
            {
                idx = itemList.FindIndex(a=> { 
                                                SongSelect.LstSongCoverItm itm = a.CastTo<SongSelect.LstSongCoverItm>(); 
                                                if(itm.NotNull())
                                                {
                                                    return itm.Data == SubSystem<GameplayMgr>.Instance.CurrentSong;
                                                }
                                                return false;
                                            });
            }
        }

        ItemList.ItmBase item = itemList.GetItem(idx < 0 ? centeredIndex : idx);

        if(item.Null())
            item = itemList.GetItem(itemList.Count - 1);

        if(item.NotNull())
        {
            // want to offset the list by whatever song we pick //
            indexOffset = (idx - (centeredItem.NotNull() ? centeredItem.VirtualIndex : 0));
            item.Select();
        }

        // The contents are rewrapped only when a non-negative index was found.
        if(mWrapContent.NotNull() && idx >= 0)
        {
            mWrapContent.WrapContent();
        }
    }

    // When data set is changed, we resort and reset positionion //
    protected override void ResortUIXList()
    {
        // Resets the widget positions, selects the first entry and refreshes every widget against
        // its data.
        RepositionList();

        ItemList<Song,SongSelect.LstSongCoverItm> sbList = itemList.CastTo<ItemList<Song,SongSelect.LstSongCoverItm>>();
        if(sbList.NotNull())
        {
            sbList.Select(0);
        }

        Refresh();
    }
}
