/*
 * Binds a List<T> to a MyUIWrapContent. The constructor hooks OnInitializeItem and hides the
 * template row. SetData merges the new items, clones the template into a pool of at most
 * _maxItems-1 children, and sets the index range. The wrap content then calls OnInitializeItem,
 * which pushes the item at each row's absolute index into its MyUIWrapContentItem. Remove drops
 * one item and trims the range and the pool, and Reset destroys every clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.widgets.list;

namespace com.melnezo.garvibex.unity.widgets{
	public class MyUIWrapContentManager<T>  {
		readonly MyUIWrapContent _uiWrapContent;
		readonly Transform _transWrapContent;
		readonly ScrollListItem _templateWidget;
		readonly int _maxItems;
		readonly bool _distinctData, _allowSort;
		/// <summary>
		/// Suffix for clone names; it restarts at zero on Reset.
		/// </summary>
		int _childSequenceNo;
		List<T> _data;
		bool _isHorizontalScroll;

		/// <summary>
		/// Zero or less means there is no cap on stored items.
		/// </summary>
		public int MaxDataItems = -1;
        public Action<GameObject> OnItemCreated;

        public MyUIWrapContentManager(MyUIWrapContent w, ScrollListItem templateWidget, bool allowSort, int maxItems = 10){
			_uiWrapContent = w;
			_transWrapContent = w.transform;
			_templateWidget = templateWidget;
			_maxItems = maxItems;
			_allowSort = allowSort;
			
			// Duplicates are filtered only when sorting is enabled.
			_distinctData = allowSort;
			
			_uiWrapContent.onInitializeItem += OnInitializeItem;
            NGUITools.SetActive(templateWidget.gameObject, false);
		}
		
		public void Destroy(){
			_data = null;
            OnItemCreated = null;
		}
		
		public void Reset(){
			try {
				// Walks backwards so removals don't shift indices still to visit. The child named
				// like the template is kept.
				for (int i = _transWrapContent.childCount-1; i>=0; i--) {
					Transform child = _transWrapContent.GetChild(i);
					if (child.name == _templateWidget.name)
						continue;
					NGUITools.Destroy(child.gameObject);
				}
				_templateWidget.SetSelected(false);
				NGUITools.SetActive(_uiWrapContent.gameObject, false);
				_data = null;
				_childSequenceNo = 0;
			}
			catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
			}
		}
		
		public List<T> SetData(List<T> data, bool clearWidgets=true, bool clearData=true, bool isHorizontalScroll=false, int insertIndex=Int32.MaxValue){ 
			try {
				_isHorizontalScroll = isHorizontalScroll;
				if( clearWidgets)
					Reset();
				if (_data != null && clearData) {
					_data.Clear();
				}
				// Empty input keeps the stored data and hides rows from _data.Count onward; null
				// input skips the hiding. Both cases refresh the cache and return null.
				if (data == null || data.Count <= 0) {
					if (data != null) {
						Transform trans = _uiWrapContent.transform;
						for( int i=_data==null ? 0 : _data.Count, imax=trans.childCount; i<imax; ++i ){
							NGUITools.SetActive(trans.GetChild(i).gameObject, false);
						}
					}
					_uiWrapContent.UpdateCachedChildren();
					return null;
				}
				if (_data == null) {
					_data = new List<T>(data);
				}
				else {
					if (_data.Count <= 0) {
						_data.AddRange(data);
					}
					else {
						if (_distinctData) {
							// Removes from the caller's list each incoming item already stored
							// (compared by Equals). It iterates backwards so RemoveAt skips
							// nothing.
							for (int i = data.Count - 1; i >= 0; i--) {
								foreach(T item in _data){
									if( item==null )
										continue;
									if(item.Equals(data[i])){ 
										data.RemoveAt(i);
										break;
									}
								}
							}
						}
						if( insertIndex>=_data.Count )
							_data.AddRange(data);
						else
							_data.InsertRange(insertIndex, data);
					}
				}
				if( _allowSort ) {
					try {
						// Sort failures, such as a T with no default comparer, are swallowed and
						// leave the insertion order.
						_data.Sort();
					}
					catch (Exception) {}
				}
				if (MaxDataItems > 0) {
					if (_data.Count > MaxDataItems) {
						// With MaxDataItems 50 and 60 items, the last 10 are removed.
						_data.RemoveRange(MaxDataItems, _data.Count - MaxDataItems);
					}
				}
				GameObject goContentParent = _uiWrapContent.gameObject;
				Transform trParent = _uiWrapContent.transform;
                GameObject goPrefab = _templateWidget.gameObject;
                bool newItemCreated = false;
                // The template counts as a child: with _maxItems 10 and only the template present,
                // 8 clones are made, giving 9 rows.
                for (int i = trParent.childCount; i < _data.Count && i < _maxItems - 1; ++i) {
					GameObject go = NGUITools.AddChild(goContentParent, goPrefab);
					go.name = String.Format("{0}{1}", go.name, _childSequenceNo++);
					NGUITools.SetActive(go, true);
                    newItemCreated = true;
                    if ( OnItemCreated != null)
                        OnItemCreated(go);
				}
				NGUITools.SetActive(goContentParent, true);
				// The template is shown again so it also serves as a row.
				NGUITools.SetActive(goPrefab, true);
				if(isHorizontalScroll){
					_uiWrapContent.minIndex = 0; 
					_uiWrapContent.maxIndex = _data.Count -1;
				}
				else{
					// Vertical rows sit at negative positions: 5 items give the range -4..0, and
					// Mathf.Abs in OnInitializeItem maps -4 to item 4.
					_uiWrapContent.minIndex = -_data.Count+1;
					_uiWrapContent.maxIndex = 0;
				}

				// A changed set of children needs the base class to rebuild its layout; otherwise
				// the existing rows are only refreshed.
				if (clearWidgets || newItemCreated) {
					_uiWrapContent.SortAlphabetically();
				}
				else{
					_uiWrapContent.UpdateItems();
				}
				return _data;
			}
			catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
				return null;
			}
		}
		
		public bool Remove(T item){
			try {
				if (_data == null || _data.Count <= 0 || item == null)
					return false;
				IComparable<T> item2 = item as IComparable<T>;
				bool itemToRemove = false;
				for (int i = 0; i < _data.Count; ++i) {
					// Matches by CompareTo when T implements IComparable<T>, and by Equals
					// otherwise. Only the first match is removed.
					if((item2 != null && item2.CompareTo(_data[i]) == 0) || item.Equals(_data[i])) {
						_data.RemoveAt(i);
						itemToRemove = true;
						break;
					}
				}

				if (!itemToRemove) {
					return false;
				}
				// Shrinks the index range at the end away from zero.
				if(_isHorizontalScroll){
					_uiWrapContent.maxIndex--;
				}
				else{
					_uiWrapContent.minIndex++;
				}
				int num = _data.Count;
				bool childrenMoved = false;
				// While items remain and fit in the pool, one surplus row is dropped. The template
				// is only hidden, never destroyed.
				if (0 < num && num < _maxItems) {
					// detect whether more items exist
					Transform parent = _transWrapContent;
					if (parent.childCount > 0 && parent.childCount > num) {
						Transform child = parent.GetChild (parent.childCount - 1);
						if (child.name == _templateWidget.name) {
							NGUITools.SetActive (child.gameObject, false);
						} else {
							NGUITools.Destroy (child.gameObject);  
							childrenMoved = true;
						}
					} 
				} 
				if(num>0){
					MyUIWrapContent content = _uiWrapContent.GetComponent<MyUIWrapContent>();
					if( content!=null )
						content.UpdateItems();
					if(childrenMoved){
						if( content!=null )
							content.UpdateCachedChildren();
						UIScrollView scroll = _transWrapContent.parent.GetComponent<UIScrollView>();
						if(scroll!=null){
							// With few rows left, the view snaps back to its start.
							if(num>4)
								scroll.UpdatePosition();
							else
								scroll.ResetPosition();
						}
					}
				}
				else{
					// With no items left, the whole list is hidden.
					NGUITools.SetActive(_uiWrapContent.gameObject, false);
				}
				return true;
			}
			catch (Exception e) {
				ExceptionManager.ProcessException(e);
				return false;
			}
		}
		
		public bool HasData(){
			return _data != null && _data.Count >0;
		}
		
		void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
			try {
				if (_data == null || go == null) 
					return;
				NGUITools.SetActive(go, false);
				
				// Vertical indices are negative, so the absolute value gives the data index. Rows
				// beyond the data stay hidden.
				int index = Mathf.Abs(realIndex);
				if (index < 0 || index >= _data.Count)
					return;
				NGUITools.SetActive(go, true);
				MyUIWrapContentItem script = go.GetComponent<MyUIWrapContentItem>();
				if (script == null)
					return;
				script.SetData(_data[index], index);
			}
			catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
			}
		}
	}
}
