/*
 * Marker property attribute for serialized fields. It carries no data of its own.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public EnumFlagAttribute() { }
}
