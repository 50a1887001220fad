using System;


[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
public class ObjectIDAttribute : Attribute
{
	public ObjectIDAttribute() {}
}
