/*
 * Repeatable, non-inherited marker attribute for properties or fields; holds no data.
 */
using System;


[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
public class ObjectIDAttribute : Attribute
{
	public ObjectIDAttribute() {}
}
