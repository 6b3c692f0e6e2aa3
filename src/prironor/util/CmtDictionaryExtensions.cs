using System.Collections.Generic;

namespace prironor.util
{
	public static class CmtDictionaryExtensions
	{
		/// <summary>
		/// Returns class object from Dictionary
		/// </summary>
		/// <returns>The object. If fail, returns null</returns>
		public static TVal GetObj<TKey, TVal>(this Dictionary<TKey,TVal> dict, TKey key) where TVal : class
		{
			TVal result;
			
			if( dict.TryGetValue( key, out result ) )
				return result;
			
			return null;
		}
		
		/// <summary>
		/// Returns class object from Dictionary
		/// </summary>
		/// <returns>The object. Returns default value if fail.</returns>
		public static TVal GetValue<TKey, TVal>(this Dictionary<TKey,TVal> dict, TKey key) where TVal : struct
		{
			// A missing key gives default(TVal), for example 0, the same as a stored 0.
			TVal result;
			
			if( dict.TryGetValue( key, out result ) )
				return result;
			
			return default(TVal);
		}
	}
}
