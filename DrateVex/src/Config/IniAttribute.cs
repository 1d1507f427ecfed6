/*
 * Marks a readable and writable property for IniFileLight's Populate and WriteBack, giving the INI
 * section, an optional key name, and the default used when the stored value is missing or
 * unusable.
 */
using System;

namespace DrateVex.Config
{
    internal class IniAttribute : Attribute
    {
        internal IniAttribute(String section, String name, Object defaultValue)
        {
            Section = section;
            Name = name;
            DefaultValue = defaultValue;
        }

        internal IniAttribute(String section, Object defaultValue)
        {
            Section = section;
            Name = null;
            DefaultValue = defaultValue;
        }

        internal String Section { get; set; }
        internal String Name { get; set; }
        internal Object DefaultValue { get; set; }
    }
}
