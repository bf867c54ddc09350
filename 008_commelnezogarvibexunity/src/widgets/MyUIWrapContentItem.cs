/*
 * A list row component that stores one data object. GetData casts it back to the requested type,
 * and IsMatchData compares it with Equals; null data gives default or false.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets{
	public class MyUIWrapContentItem : MonoBehaviour{
		object _data;
		
		public virtual MyUIWrapContentItem SetData(object data, int index){
			_data = data; 
			return this; 
		}
		
		public virtual T GetData<T>(){
			if( _data==null )
				return default(T);
			return (T)_data;
		}
		
		public virtual bool IsMatchData(object arg){
			if( _data==null )
				return false;
			return _data.Equals(arg);
		}
	}
}
