using System;

using UnityEngine;

/// <summary>
/// Names another field that this field depends on. Only one is allowed per field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple=false)]
public class SerializeDependency : System.Attribute
{
    public SerializeDependency(string fieldName)
    {
        FieldName = fieldName;
    }

    public string FieldName { get; set; }
}



public class CmtInspectorAttributes
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
