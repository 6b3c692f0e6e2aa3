/*
 * Names the CSV column a field or property is filled from, in place of the member's own name.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.All)]
public class CmtCSVHeaderAttribute : Attribute
{
    protected readonly string m_header;

    // Constructor
    public CmtCSVHeaderAttribute(string header)
    {
        m_header = header;
    }

    public string Header
    {
        get { return m_header; }
    }
}
