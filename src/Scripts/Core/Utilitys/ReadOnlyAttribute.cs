using System;

// Inspector marker: the field is shown in the inspector but can't be edited there.
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : Attribute
{
}
