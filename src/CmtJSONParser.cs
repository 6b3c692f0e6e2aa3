/*
 * Builds objects from JSON text or SimpleJSON nodes by reflection, recursing into nested objects
 * and arrays. ParseToObject visits every public and non-public instance field and property and
 * takes the key from CmtJSONHeaderAttribute or from the member name. It routes each child by
 * member type: arrays go to ParseToArray, non-sealed classes back to ParseToObject, and everything
 * else to ParseToValue. ParseToValue converts integers, floats, strings, bools, Color and enums,
 * and returns null for any other type. A member whose key is missing keeps its constructed value.
 */
using System;
using System.Reflection;

using UnityEngine;

using SimpleJSON;

public class CmtJSONParser {

	public CmtJSONParser() {
	}

	/// <summary>
	/// Parses to object. Should be set JSONHeader Attribute.
	/// Supported Field Mask:
	///  int, float, deubulbe, bool, string, color
	///  array, object
	/// 
	/// </summary>
	/// <returns>The obj.</returns>
	/// <param name="json">Json.</param>
	public static T ParseToObj<T>( string json ) where T : class, new()
	{
		// JSONNode.Parse turns the whole text into a node tree before any mapping starts.
		JSONNode node = JSONNode.Parse(json);

		return ParseToObj<T>(node);
	}

	public static T ParseToObj<T>(JSONNode node) where T : class, new()
	{
		if( node == null )
		{
			return null;
		}

        // The object made here is discarded; the result comes from ParseToObject, which creates
        // its own instance of T.
        T obj = new T();

        obj = ParseToObject(node, typeof(T)) as T;

		return obj;
	}

	public static T[] ParseToArray<T>( JSONNode arrayNode ) where T : class, new()
	{
		// The length follows arrayNode.Count, and each element goes through ParseToObj, so a null
		// element node gives a null slot.
		T[] ret = new T[arrayNode.Count];
		
		for( int i = 0; i< arrayNode.Count; ++i )
		{
			ret[i] = ParseToObj<T>( arrayNode[i] );
		}
		
		return ret;
	}

	#region Protected Methods

	protected static Array ParseToArray( JSONNode arrayNode, Type type )
	{
		Array ret = Array.CreateInstance(type.GetElementType(), arrayNode.Count);

        // The element type chooses the route. Example: a non-sealed class Item[] parses each
        // element as an object, while string[] or int[] goes through ParseToValue, because string
        // is sealed.
        if (type.GetElementType().IsClass && !type.GetElementType().IsSealed)
        {
            
            for (int i = 0; i < arrayNode.Count; ++i)
            {
                ret.SetValue(ParseToObject(arrayNode[i], type.GetElementType()), i);
            }
        }
        else
        {
            for (int i = 0; i < arrayNode.Count; ++i)
            {
                ret.SetValue(ParseToValue(arrayNode[i], type.GetElementType()), i);
            }
        }

		return ret;
	}

	
	protected static object ParseToObject( JSONNode node, Type type )
	{
        if( node == null )
        {
            return null;
        }

        // Activator.CreateInstance needs a public parameterless constructor on type.
        var obj = Activator.CreateInstance(type);

		FieldInfo[] fields = type.GetFields( BindingFlags.Public|
		                                          BindingFlags.NonPublic|
		                                          BindingFlags.Instance );
		
		PropertyInfo[] properties = type.GetProperties( BindingFlags.Public|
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
				foreach( object attrib in customAttributes )
				{
					// When more than one header is found, the last one read wins.
					node_name = (attrib as CmtJSONHeaderAttribute).m_header;
				}
			}
			else
			{
				node_name = fields[i].Name;
				
			}
			
			
			
			JSONNode node_child = node[node_name];
			
			// A missing key leaves the member at the value its constructor or initializer gave it.
			if( node_child == null )
				continue;
			
			
			
			object value = null;
            // array type
            if (field.FieldType.IsArray)
            {
                value = ParseToArray(node_child, field.FieldType);
            }
            else if (field.FieldType.IsClass && !field.FieldType.IsSealed)
            {
                value = ParseToObject(node_child, field.FieldType);
            }
            else
            {
                value = ParseToValue(node_child, field.FieldType);
            }
			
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
					node_name = (attrib as CmtJSONHeaderAttribute).m_header;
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

            // array type
            if (property.PropertyType.IsArray)
            {
                value = ParseToArray(node_child, property.PropertyType);
            }
            else if ( property.PropertyType.IsClass && !property.PropertyType.IsSealed )
            {
                value = ParseToObject(node_child, property.PropertyType);
            }
            else
            {
                value = ParseToValue(node_child, property.PropertyType);
            }
			
			// PropertyInfo.SetValue throws for a property that has no set accessor.
			property.SetValue(obj, value, null);
		}
		
		return obj;    
	}


	protected static object ParseToValue( JSONNode node, Type type )
	{
		object ret = null;
		
        if ( type == typeof(int) || 
            type == typeof(short) || 
            type == typeof(long))
        {
			// AsInt reads the number as an int, and ChangeType fits it to the member type.
			// Example: 7 becomes short 7 or long 7, while a value outside short's range makes
			// ChangeType throw OverflowException for a short member.
			ret = Convert.ChangeType(node.AsInt, type);
		}
		else if( type == typeof(float) || 
            type == typeof(double))
        {
			// AsFloat yields a float for both float and double members.
			ret = node.AsFloat;
		}
		else if( type == typeof (string) ) 
        {
			ret = node.Value;
		}
		else if( type == typeof (bool) )
        {
			ret = node.AsBool;
		}
		else if ( type == typeof (Color) )
        {
			// The colour text is handed to CmtColor.ParseColor, which decides the accepted format.
			ret = CmtColor.ParseColor( node.Value );
		}
		else if( type.IsEnum )
        {
			// An empty string leaves null. Here Enum.Parse is case-sensitive, unlike in
			// CmtJSONCovariantParser.
			if( node.Value != string.Empty )
				ret = Enum.Parse( type, node.Value );
		}

        return ret;
	}

    #endregion

}
