/*
 * Serializable table from int keys to GameObjects, kept as a list of key/value pairs so Unity can
 * store it, with linear-search lookups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnumTable
{
	[Serializable]
	public class Elem
	{
		public int key;

		public GameObject val;
	}

	[SerializeField]
	private List<EnumTable.Elem> elems = new List<EnumTable.Elem>();

	/// <summary>
	/// Only recorded: Get and Set never check keys against it.
	/// </summary>
	public Type keyType
	{
		get;
		private set;
	}

	public EnumTable(Type keyType)
	{
		this.keyType = keyType;
	}

	/// <summary>
	/// Returns null for a missing key, and with duplicate keys the first match wins.
	/// </summary>
	public GameObject Get(int key)
	{
		EnumTable.Elem elem = this.elems.Find((EnumTable.Elem e) => e.key == key);
		return (elem == null) ? null : elem.val;
	}

	public IEnumerable<EnumTable.Elem> GetElems()
	{
		return this.elems;
	}

	/// <summary>
	/// Overwrites the first entry with this key, or appends a new one.
	/// </summary>
	public void Set(int key, GameObject val)
	{
		EnumTable.Elem elem = this.elems.Find((EnumTable.Elem e) => e.key == key);
		if (elem != null)
		{
			elem.val = val;
		}
		else
		{
			this.elems.Add(new EnumTable.Elem
			{
				key = key,
				val = val
			});
		}
	}
}
