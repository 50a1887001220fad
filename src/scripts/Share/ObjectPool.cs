/*
 * Reuses objects through a list used as a stack. alloc takes the last free object, or creates one
 * when none are left. free pushes an object back. The constructor pre-creates initialCount
 * objects.
 */
using System.Collections.Generic;
using System;

public class ObjectPool<T>
{
	private List<T> _objects;
	private Func<T> _creator;

	public ObjectPool(Func<T> creator, int initialCount)
	{
		_objects = new List<T>(initialCount);
		_creator = creator;

		for(int i=0;i<initialCount;++i)
		{
			_objects.Add(_creator());
		}
	}

	public T alloc()
	{
		if (_objects.Count == 0)
			return _creator ();

		int lastIdx = _objects.Count - 1;
		T ret = _objects [lastIdx];
		_objects.RemoveAt (lastIdx);
		
		return ret;
	}

	public void free(T item)
	{
		// Freeing the same item twice lets alloc hand it out twice.
		_objects.Add(item);
	}
}
