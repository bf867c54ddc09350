/*
 * Extends NGUI's UIWrapContent so a fixed pool of child rows can scroll over a longer but bounded
 * range of data. WrapContent moves any child that drifts more than half the pool's span from the
 * panel center to the opposite side. When IsLimitedItems is set, it makes that move only if the
 * row's computed index lies between minIndex and maxIndex, and otherwise lets the scroll view hold
 * the content in place. Both methods here walk the cached mChildren list, so UpdateCachedChildren
 * must run after children are added or destroyed.
 */
using UnityEngine;
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets {
	public class MyUIWrapContent : UIWrapContent {

		/// <summary>
		/// When false, rows wrap without end and minIndex and maxIndex are ignored.
		/// </summary>
		public bool IsLimitedItems = true;

		public MyUIWrapContent() : base() { }

        /// <summary>
        /// Rebuilds the cached list in hierarchy order, and does nothing before the base class has
        /// created the list.
        /// </summary>
        public void UpdateCachedChildren()
        {
            if (mChildren == null) {
                return;
            }
            mChildren.Clear();
            if (mTrans == null) {
                return;
            }
            for (int i = 0; i < mTrans.childCount; ++i)
                mChildren.Add(mTrans.GetChild(i));
        }

        public void UpdateItems()
        {
			// Each row is hidden first, so it stays hidden unless the onInitializeItem handler
			// reached through UpdateItem shows it again.
			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				if (t != null && t.gameObject != null)
				{
					NGUITools.SetActive(t.gameObject, false);
					UpdateItem(t, i);
				}
			}
        }

        public override void WrapContent(){
			if( mChildren != null && mChildren.Count>0 ){
				// Half the pool's span: with itemSize 100 and 6 rows, extents is 300 and ext2 is
				// 600, so a row 350 left of center jumps 600 to the right.
				float extents = itemSize * mChildren.Count * 0.5f;
				Vector3[] corners = mPanel.worldCorners;
				
				for (int i = 0; i < 4; ++i){
					Vector3 v = corners[i];
					v = mTrans.InverseTransformPoint(v);
					corners[i] = v;
				}
				
				Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
				bool allWithinRange = true;
				float ext2 = extents * 2f;
				
				if (mHorizontal){
					// Culling keeps a margin of one item beyond the panel's visible corners.
					float min = corners[0].x - itemSize;
					float max = corners[2].x + itemSize;
					
					for (int i = 0, imax = mChildren.Count; i < imax; ++i){
						Transform t = mChildren[i];
						float distance = t.localPosition.x - center.x;
						
						if(distance < -extents){
							Vector3 pos = t.localPosition;
							pos.x += ext2;
							distance = pos.x - center.x;
							// The row's index comes from its new position: x 700 with itemSize 100
							// gives 7. Outside the allowed range, the row stays where it is.
							int realIndex = Mathf.RoundToInt(pos.x / itemSize);
							
							if (!IsLimitedItems || (minIndex <= realIndex && realIndex <= maxIndex)){
								t.localPosition = pos;
								UpdateItem(t, i);
							}
							else
								allWithinRange = false;
						}
						else if(distance > extents){
							Vector3 pos = t.localPosition;
							pos.x -= ext2;
							distance = pos.x - center.x;
							int realIndex = Mathf.RoundToInt(pos.x / itemSize);
							
							if (!IsLimitedItems || (minIndex <= realIndex && realIndex <= maxIndex)){
								t.localPosition = pos;
								UpdateItem(t, i);
							}
							else
								allWithinRange = false;
						}
						else if (mFirstTime)
							UpdateItem(t, i);
						
						if (cullContent){
							// Converts the distance into panel space. A row under a press is left
							// alone, so it is not hidden mid-press.
							distance += mPanel.clipOffset.x - mTrans.localPosition.x;
							
							if(!UICamera.IsPressed(t.gameObject))
								NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
						}
					}
				}
				else{
					float min = corners[0].y - itemSize;
					float max = corners[2].y + itemSize;
					
					for (int i = 0, imax = mChildren.Count; i < imax; ++i){
						Transform t = mChildren[i];
						if( t==null )
							continue;
						float distance = t.localPosition.y - center.y;
						
						if (distance < -extents){
							Vector3 pos = t.localPosition;
							pos.y += ext2;
							distance = pos.y - center.y;
							int realIndex = Mathf.RoundToInt(pos.y / itemSize);
							
							
							if (!IsLimitedItems || (minIndex <= realIndex && realIndex <= maxIndex)){
								t.localPosition = pos;
								UpdateItem(t, i);
							}
							else
								allWithinRange = false;
						}
						else if (distance > extents){
							Vector3 pos = t.localPosition;
							pos.y -= ext2;
							distance = pos.y - center.y;
							int realIndex = Mathf.RoundToInt(pos.y / itemSize);
							
							if (!IsLimitedItems || (minIndex <= realIndex && realIndex <= maxIndex)){
								t.localPosition = pos;
								UpdateItem(t, i);
							}
							else
								allWithinRange = false;
						}
						else if(mFirstTime)
							UpdateItem(t, i);
						
						if (cullContent){
							distance += mPanel.clipOffset.y - mTrans.localPosition.y;
							
							if (!UICamera.IsPressed(t.gameObject))
								NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
						}
					}
				}
				// If any row could not wrap, the list has reached an end, so the scroll view is
				// told to keep the content within the panel.
				mScroll.restrictWithinPanel = !allWithinRange;
				mScroll.InvalidateBounds();
			}
		}
	}
}
