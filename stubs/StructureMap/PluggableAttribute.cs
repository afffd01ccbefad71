// Stand-in for StructureMap 2.x's [Pluggable] attribute, which the served StructureMap 4.x no longer has.
// It only marks a class with the key it is registered under; nothing here reads the key.
using System;

namespace StructureMap
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluggableAttribute : Attribute
    {
        /// <summary>
        /// The key is dropped here; StructureMap 2.x kept it as ConcreteKey.
        /// </summary>
        public PluggableAttribute(string concreteKey)
        {
        }
    }
}
