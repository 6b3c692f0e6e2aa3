/*
 * Fills a new T from a SimpleJSON node by reflection over T's public and non-public instance
 * fields and properties. Each member is looked up under its CmtJSONHeaderAttribute header, or
 * under its own name when it has none. A member is skipped when that child compares equal to null.
 * Only int, float, string, bool and enum members receive parsed values; array, class and other
 * members are set to null. The static Parse returns null.
 */
using System;
using System.Reflection;

using UnityEngine;

using SimpleJSON;

public class CmtJSONCovariantParser<T> : ImtJSONParser<T> where T:class,new()
{
	
	public CmtJSONCovariantParser ()
	{
	}
	
	public T ParseToObj( JSONNode node )
	{
		if( node == null )
		{
			return null;
		}
		
		T obj = new T();
		
		FieldInfo[] fields = typeof(T).GetFields( BindingFlags.Public|
		                                          BindingFlags.NonPublic|
		                                          BindingFlags.Instance );
		
		PropertyInfo[] properties = typeof(T).GetProperties( BindingFlags.Public|
		                                                     BindingFlags.NonPublic|
		                                                     BindingFlags.Instance );

		// field parsing
		for( int i = 0; i< fields.Length; ++i )
		{
			FieldInfo field = fields[i];
			
			object[] customAttributes = field.GetCustomAttributes(typeof(CmtJSONHeaderAttribute), true);
			
			string node_name = null;
			
			if( customAttributes.Length > 0 )
			{
				// When more than one header is found, the loop keeps the last one.
				foreach( object attrib in customAttributes )
				{
					node_name = ( attrib as CmtJSONHeaderAttribute ).m_header;
				}
			}
			else
			{
				node_name = fields[i].Name;

			}
			

			
			JSONNode node_child = node[node_name];
			
			if( node_child == null )
				continue;
			
			object value = null;
			
			// Example: {"hp":12} with an int field hp gives 12 through AsInt.
			if( field.FieldType == typeof(int))
			{
				value = node_child.AsInt;
			}
			else if( field.FieldType == typeof(float))
			{
				value = node_child.AsFloat;
			}
			else if( field.FieldType == typeof (string) ) {
				value = node_child.Value;
			}
			else if( field.FieldType == typeof (bool) )
			{
				value = node_child.AsBool;
			}
			else if( field.FieldType.IsArray )
			{
			}
			else if( field.FieldType.IsEnum )
			{
				// An empty string leaves value null. Parsing ignores case, so "red" matches a
				// member Red.
				if( node_child.Value != string.Empty )
					value = Enum.Parse( field.FieldType, node_child.Value, true );
			}
			else if( field.FieldType.IsClass )
			{
			}
			else
			{
				Debug.Log("Unsupported type");

			}
			
			// This runs for every member not skipped, so array, class and unsupported members are
			// assigned null, replacing whatever the constructor set.
			fields[i].SetValue(obj, value);
		}
		
		
		
		// property parsing
		for( int i = 0; i< properties.Length; ++i )
		{
			PropertyInfo property = properties[i];
			
			object[] customAttributes = property.GetCustomAttributes(typeof(CmtJSONHeaderAttribute), true);
			
			string node_name = null;
			
			if( customAttributes.Length > 0 )
			{
				foreach( object attrib in customAttributes )
				{
					node_name = ( attrib as CmtJSONHeaderAttribute ).m_header;
				}
			}
			else
			{
				node_name = properties[i].Name;
			}
			
			
			JSONNode node_child = node[node_name];
			
			if( node_child == null )
				continue;
			
			object value = null;
			
			if( property.PropertyType == typeof(int))
			{
				value = node_child.AsInt;
			}
			else if( property.PropertyType == typeof(float))
			{
				value = node_child.AsFloat;
			}
			else if( property.PropertyType == typeof (string) ) {
				value = node_child.Value;
			}
			else if( property.PropertyType == typeof (bool) )
			{
				value = node_child.AsBool;
			}
			else if( property.PropertyType.IsArray )
			{
			}
			else if( property.PropertyType.IsEnum )
			{
				if( node_child.Value != string.Empty )
					value = Enum.Parse( property.PropertyType, node_child.Value, true );
			}
			else if( property.PropertyType.IsClass )
			{
			}
			else
			{
				Debug.Log("Unsupported type");

			}
			
			// The same assignment for properties. PropertyInfo.SetValue throws for a property that
			// has no set accessor.
			property.SetValue(obj, value, null);
		}

		return obj;
	}

	/// <summary>
	/// Parse the specified node.
	/// OBSOLETED
	/// </summary>
	/// <param name="node">Node.</param>
	public static T Parse(JSONNode node)
	{
		// Returns null for any node; ParseToObj does the mapping.
		T retval = null;

		return retval;
	}




}
