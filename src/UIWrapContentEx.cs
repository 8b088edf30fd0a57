/*
 * Recycles a fixed set of child items so that a scrolling NGUI list can show more entries than it
 * has children. Start caches the parent panel and scroll view, sorts the children by name, lays
 * them out in a row or column and runs one wrap pass. It then hooks the panel's clip-move
 * callback, so WrapContent runs again each time the clipping moves. Each pass moves items that
 * drift past half the strip's length from the view center over to the far end, and reports them
 * through UpdateItem. When cullContent is set, it also deactivates items outside the visible area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TouchScript.Gestures;

[AddComponentMenu("NGUI/Interaction/Wrap Content Extended")]
public class UIWrapContentEx : MonoBehaviour
{
    public int itemSize = 100;
    public bool cullContent = true;
    /// <summary>
    /// When minIndex equals maxIndex the list wraps without limit; otherwise an item may only be
    /// wrapped to a real index inside this inclusive range.
    /// </summary>
    public int minIndex;
    public int maxIndex;

    /// <summary>
    /// wrapIndex is the item's slot in the sorted child list, and realIndex is its position divided
    /// by itemSize, rounded.
    /// </summary>
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
    public OnInitializeItem onInitializeItem;

    public delegate string OnNameItem(GameObject go, int wrapIndex, int realIndex);
    public OnNameItem onNameItem;

    protected bool isInitialized = true;
    private List<Transform> listChildren = new List<Transform>(); 
    private Transform mTrans;
    private UIPanel mPanel;
    private UIScrollView mScrollView;
    private bool mHorizontal = false;

    public virtual void Start()
    {

        SortAlphabetically();
        WrapContent();

        if (mScrollView != null)
        {
            mScrollView.GetComponent<UIPanel>().onClipMove = OnMove; 
        }

        isInitialized = false;
    }

    protected virtual void OnMove(UIPanel panel) 
    {
        WrapContent();
    }

    [ContextMenu("Sort Based on Scroll Movement")]
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        listChildren.Clear();
        
        for (int i = 0; i < mTrans.childCount; ++i)
        {
            listChildren.Add(mTrans.GetChild(i));
        }

        // Orders the children by their current positions along the scroll axis before laying them
        // out again.
        if (mHorizontal) listChildren.Sort(UIGrid.SortHorizontal);
        else listChildren.Sort(UIGrid.SortVertical);
        ResetChildPositions();
    }

    [ContextMenu("Sort Alphabetically")]
    public void SortAlphabetically()
    {
        if (!CacheScrollView()) return;
        listChildren.Clear();

        for (int i = 0; i < mTrans.childCount; ++i)
        {
            listChildren.Add(mTrans.GetChild(i));
        }

        listChildren.Sort(UIGrid.SortByName);
        ResetChildPositions();
    }

    /// <summary>
    /// Finds the nearest parent UIPanel and its UIScrollView and records the axis. It returns false
    /// when there is no scroll view or when its movement is neither purely horizontal nor purely
    /// vertical.
    /// </summary>
    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScrollView = mPanel.GetComponent<UIScrollView>();
        
        if (mScrollView == null) return false;
        if (mScrollView.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScrollView.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }
    
    private void ResetChildPositions()
    {
        for (int i = 0, imax = listChildren.Count; i < imax; ++i)
        {
            Transform t = listChildren[i];
            Transform trans = t;
            // Items run right from zero in horizontal mode and down from zero in vertical mode;
            // with itemSize 100 and three children, a column sits at y 0, -100 and -200.
            trans.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
        }
    }

    public void WrapContent()
    {
        isInitialized = true;
        // This is half the length of the whole strip: with five children of size 100, extents is
        // 250, so an item that wraps jumps 500.
        float extents = itemSize * listChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;

        // The panel corners are brought into this object's local space so they compare directly
        // with child positions; corners 0 and 2 are opposite, so their midpoint is the view
        // center.
        for (int i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = mTrans.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;

        if (mHorizontal)
        {
            float min = corners[0].x - itemSize;
            float max = corners[2].x + itemSize;
            for (int i = 0, imax = listChildren.Count; i < imax; ++i)
            {
                Transform t = listChildren[i];
                float distance = t.localPosition.x - center.x;
                // Example: with center.x 300, a child at x 0 has distance -300, which is beyond
                // -250, so it moves to 500 with realIndex 5; with limits 0 to 4, that move is
                // refused.
                if (distance < -extents)
                {
                    Vector3 pos = t.localPosition;
                    pos.x += ext2;
                    distance = pos.x - center.x;
                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else allWithinRange = false;
                }
                else if (distance > extents)
                {
                    Vector3 pos = t.localPosition;
                    pos.x -= ext2;
                    distance = pos.x - center.x;
                    int realIndex = Mathf.RoundToInt(pos.x / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else allWithinRange = false;
                }
                else if (isInitialized) UpdateItem(t, i);

                // Items being pressed keep their active state, so a touch in progress is not cut
                // off; the rest are active only between min and max, which are the view edges
                // padded by one itemSize.
                if (cullContent)
                {
                    distance += mPanel.clipOffset.x - mTrans.localPosition.x;
                    if (!UICamera.IsPressed(t.gameObject))
                        NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
                }
            }
        }
        else
        {
            float min = corners[0].y - itemSize;
            float max = corners[2].y + itemSize;
            for (int i = 0, imax = listChildren.Count; i < imax; ++i)
            {
                Transform t = listChildren[i];
                float distance = t.localPosition.y - center.y;
                if (distance < -extents)
                {
                    Vector3 pos = t.localPosition;
                    pos.y += ext2;
                    distance = pos.y - center.y;
                    // Vertical items sit at negative y, so their real indices here are zero or
                    // negative: a child at y -400 gets -4.
                    int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else allWithinRange = false;
                }
                else if (distance > extents)
                {
                    Vector3 pos = t.localPosition;
                    pos.y -= ext2;
                    distance = pos.y - center.y;
                    int realIndex = Mathf.RoundToInt(pos.y / itemSize);
                    if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                    {
                        t.localPosition = pos;
                        UpdateItem(t, i);
                    }
                    else allWithinRange = false;
                }
                else if (isInitialized) UpdateItem(t, i);

                if (cullContent)
                {
                    distance += mPanel.clipOffset.y - mTrans.localPosition.y;
                    if (!UICamera.IsPressed(t.gameObject))
                        NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
                }
            }
        }
        // A refused wrap means the list has reached an end of its index range, so the scroll view
        // is then made to stay within its bounds.
        mScrollView.restrictWithinPanel = !allWithinRange;
    }

    /// <summary>
    /// Editor hook that raises maxIndex to minIndex whenever maxIndex is set lower.
    /// </summary>
    void OnValidate()
    {
        if (maxIndex < minIndex)
            maxIndex = minIndex;
        if (minIndex > maxIndex)
            maxIndex = minIndex;
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        // The axis here comes from the scroll view's movement setting, and the name falls back to
        // realIndex as text, so a vertical item at y -300 is named "-3".
        int realIndex = mScrollView.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt(item.localPosition.y / itemSize) : Mathf.RoundToInt(item.localPosition.x / itemSize);
        if (onInitializeItem != null) onInitializeItem(item.gameObject, index, realIndex);
        if (onNameItem != null) item.name = onNameItem(item.gameObject, index, realIndex);
        else item.name = realIndex.ToString();
    }
}
