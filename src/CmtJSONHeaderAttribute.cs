/*
 * Names the JSON key that the parsers read for the marked field or property in place of its member
 * name.
 */
using System;

[AttributeUsage( AttributeTargets.All )]
public class CmtJSONHeaderAttribute : Attribute
{
    public readonly string m_header;

    public CmtJSONHeaderAttribute(string header)
    {
        m_header = header;
    }

}
