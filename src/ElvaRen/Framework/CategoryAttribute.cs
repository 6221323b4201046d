using System;

namespace ElvaRen.Framework
{
    /// <summary>
    /// Groups an asset type under a heading in the editor's create menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CategoryAttribute : Attribute
    {
        public readonly string Name;

        public CategoryAttribute(string name)
        {
            Name = name;
        }
    }
}
