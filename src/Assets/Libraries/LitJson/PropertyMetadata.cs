#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about a property or field.
 **/
#endregion


using System;
using System.Reflection;


namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        /// <summary>
        /// Set when Info describes a field rather than a property.
        /// </summary>
        public bool IsField;
        public Type Type;
    }
}
