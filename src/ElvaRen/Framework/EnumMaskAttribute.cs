using System;

namespace ElvaRen.Framework
{
    /// <summary>
    /// Shows a flags field as a mask in the editor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class EnumMaskAttribute : Attribute
    {
    }
}
