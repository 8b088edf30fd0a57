/*
 * One widget in a UIXWrappedList, holding a raw data index and a virtual wrap position. Subclasses
 * override Bind, called when the mapped data index changes, and Sync, called on every list sync,
 * to show their data.
 */
using UnityEngine;

public class UIXWrappedListItem : UIXBehavior
{
    public UIWidget VisibilityCondition;

    private UIXWrappedList  mParentList;
    /// <summary>
    /// mItemIndex is the virtual position, which stays -1 until the list assigns one.
    /// </summary>
    private int             mIndex          = 0;
    private int             mItemIndex      = -1;

    public void Init(UIXWrappedList parentList)
    {
        mParentList = parentList;
    }
    public void Init(UIXWrappedList parentList, int id, Transform parentTransform)
    {
        mParentList = parentList;
        mIndex = id;

        transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        transform.parent = parentTransform;
    }

    public int BaseIndex
    {
        get { return mIndex; }
    }
    public int RealIndex
    {
        get 
        {
            // With an inverted list the index is mirrored against the list size: with size 5, raw
            // 2 gives 3, and raw 0 stays 0. The setter stores the raw value.
            if(mParentList.IsValid() && mParentList.InvertList)
            {
                if(mIndex != 0)
                {
                    return (mParentList.GetListSize() - mIndex);
                }
            }

            return mIndex;
        }

        set { mIndex = value; }
    }
    public int VirtualIndex
    {
        get { return mItemIndex;  }
        set { mItemIndex = value; }
    }

    public virtual void Bind(ItemList.ItmBase item)
    {
        
    }

    public virtual void Sync(ItemList.ItmBase item)
    {
        
    }

    public void SetVisibility( bool b )
    {
        int nChildren = transform.childCount;
        for(int iChild = 0; iChild < nChildren; ++iChild)
        {
            Transform childTransform = (Transform)transform.GetChild(iChild);
            // Toggles every direct child except the VisibilityCondition widget's object, which
            // must be assigned.
            if(childTransform.gameObject != VisibilityCondition.gameObject)
            {
                childTransform.gameObject.SetActive(b);
            }
        }
    }

    public virtual string IndexName(int i)
    {
        return " O["+i+"] R["+RealIndex+"]";
    }

}
