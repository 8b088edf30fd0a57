/*
 * A wrapped list for rank charts that treats the first footer entry as the end of the list. It can
 * spring the scroll panel to the top or to a given row, and every resort first jumps to the top.
 */
using UnityEngine;

public class UIXWrappedRankList : UIXWrappedList
{
    public Vector3              SnapToTop;

    private UIWrapContentEx     mContainerEx    = null;

    public override int GetListSize()
    {
        if(itemList != null)
        {
            int listSize = base.GetListSize();
            // Counts the entries before the first footer: for a, b, footer, c the size is 2, and
            // with no footer it is the full count.
            for(int iCnt = 0; iCnt < listSize; ++iCnt)
            {
                ItemList.ItmBase listItem = itemList.GetItem(iCnt);
                if(listItem != null)
                {
                    LstChartRanksItm rankItm = listItem.CastTo<LstChartRanksItm>();
                    if(rankItm != null)
                    {
                        if(rankItm.mIsFooter)
                        {
                            return iCnt;
                        }
                    }
                }
            }

            return listSize;
        }

        return 0;
    }

    public void JumpToTop()
    {
        SpringPanel set = GetComponent<SpringPanel>();
        if(set.NotNull())
        {
            set.target = SnapToTop;
            set.enabled = true;
        }
    }

    public void JumpToElement(int i)
    {
        if(mWrapContent.Null())
        {
            if(Container.NotNull())
            {
                mWrapContent = Container.GetComponent<UIWrapContentEx>();
            }
        }

        if(mWrapContent.NotNull())
        {
            SpringPanel set = GetComponent<SpringPanel>();
            if(set.NotNull())
            {
                // The target offset is the item size times the row: itemSize 100 and row 3 give y
                // 300.
                set.target = new Vector3(0.0f, (mWrapContent.itemSize * i), 0.0f);
                set.enabled = true;
            }
        }
    }

    protected override void ResortUIXList()
    {
        JumpToTop();

        base.ResortUIXList();
    }
}
