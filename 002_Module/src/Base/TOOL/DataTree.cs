/*
 * Defines a value callback and two interfaces for keyed data: one node with typed reads and
 * listeners, and one tree node with key, path, value and a child list.
 */
using System.Collections.Generic;
namespace Base.TOOL
{
	/// <summary>
	/// The value arrives as object, so a listener must cast it to the type it expects.
	/// </summary>
	public delegate void DataCallback(object value);
	public interface IDataNode
	{
		TYPE GetValue<TYPE>();
		string GetKey();
		void StartListener(DataCallback callback);
		void StopListener(DataCallback callback);
		void StopAllListener();
	}
}
namespace Base.TOOL
{
	public interface IData<T>
	{
		string Key
		{
			get;
			set;
		}
		string Path
		{
			get;
		}
		object Value
		{
			get;
			set;
		}
		List<T> Children
		{
			get;
		}
		/// <summary>
		/// Takes an index followed by any number of keys.
		/// </summary>
		T FindChild(int index, params string[] keys);
		T CreatChildData(string key, object value);
		void ClearChildren();
	}
}
