/*
 * Nodes keep the parameter object and read Value when they run. One instance shared by several
 * nodes lets one node set a value that the others read later.
 */
using UnityEngine;

/// <summary>
/// A generic class to hold data values on a behavior tree node
/// </summary>
/// <typeparam name="T"></typeparam>
public class NodeParameter<T>
{
    private T m_value;

    public string Name { get; set; }

    public T Value
    {
        get => m_value;
        set => m_value = value;
    }

    public NodeParameter()
    {

    }

    public NodeParameter(string name)
    {
        Name = name;
    }
         
    public NodeParameter(string name, T value) : this(name)
    {
        Value = value;
    }
}
