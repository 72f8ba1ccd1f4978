/*
 * Marks a view model property that the view model base leaves out when it announces property
 * changes, for example a set point the user is editing.
 */
using System;

namespace Torrozo.Core.UI.MVVM
{
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnorePropertyChangeAttribute : Attribute
    {
    }
}
