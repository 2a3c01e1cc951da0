/*
 * Converts between the pipe-separated text form of data values and typed values. Vectors, lists
 * and string-to-int maps are split on '|' and each token is parsed, and the ToString overloads
 * join values back with '|'. A token that does not parse makes the Parse call throw.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Data.XML
{
	public static class Convert
	{
		/// <summary>
		/// Converts radians to degrees; π/2 gives 90.
		/// </summary>
		public static float ToDegree(float angle)
		{
			return (angle * 180 / (float)Math.PI);
		}
		
		/// <summary>
		/// "3|4" gives (3, 4). Extra fields are ignored, and a single field throws on index 1.
		/// </summary>
		public static Vector2 ToVector2(string str)
		{
			float x, y;
			string[] value = str.Split('|');
			x = float.Parse(value[0]);
			y = float.Parse(value[1]);
			return new Vector2(x, y);
		}
		
		public static Vector3 ToVector3(string str)
		{
			float x, y, z;
			string[] value = str.Split('|');
			x = float.Parse(value[0]);
			y = float.Parse(value[1]);
			z = float.Parse(value[2]);
			return new Vector3(x, y, z);
		}
		
		/// <summary>
		/// An empty string gives a list holding one empty entry, because Split returns one element.
		/// </summary>
		public static List<string> ToStringList(string str)
		{
			List<string> result = new List<string>();
			string[] value = str.Split('|');
			for (int i=0; i<value.Length; i++)
			{
				result.Add(value[i]);
			}
			return result;
		}
		
		public static List<int> ToIntList(string str)
		{
			List<int> result = new List<int>();
			string[] value = str.Split('|');
			for (int i=0; i<value.Length; i++)
			{
				result.Add(int.Parse(value[i]));
			}
			return result;
		}
		
		public static List<float> ToFloatList(string str)
		{
			List<float> result = new List<float>();
			string[] value = str.Split('|');
			for (int i=0; i<value.Length; i++)
			{
				result.Add(float.Parse(value[i]));
			}
			return result;
		}
		
		public static List<bool> ToBooleanList(string str)
		{
			List<bool> result = new List<bool>();
			string[] value = str.Split('|');
			for (int i=0; i<value.Length; i++)
			{
				result.Add(ToBoolean(value[i]));
			}
			return result;
		}
		
		/// <summary>
		/// "a|1|b|2" gives {a:1, b:2}. An odd token count, including an empty string, logs an error
		/// and returns an empty dictionary. A repeated key makes Add throw.
		/// </summary>
		public static Dictionary<string, int> ToDictionaryStringInt(string str)
		{
			string[] strarr = str.Split('|');
			if(strarr.Length % 2 != 0) {
				Debug.LogError("Final length of supplied paramters must be even");
				return new Dictionary<string, int>();
			}
			
			int count = Mathf.FloorToInt(strarr.Length / 2);
			Dictionary<string, int> dict = new Dictionary<string, int>();
			for(int i = 0; i < count; i ++) {
				dict.Add(strarr[i * 2], Int32.Parse(strarr[i * 2 + 1]));
			}
			
			return dict;
		}

		/// <summary>
		/// Only the exact text "True" is true; this matches bool.ToString, so values written by
		/// ToString(List&lt;bool&gt;) read back correctly.
		/// </summary>
		public static bool ToBoolean(string str)
		{
			return str == "True" ? true : false;
		}
		
		public static string ToString(List<string> bools)
		{
			string result = string.Empty;
			for (int i=0; i<bools.Count; i++)
			{
				result += (i == 0 ? bools[i] : "|" + bools[i]);
			}
			return result;
		}
		
		public static string ToString(List<bool> bools)
		{
			string result = string.Empty;
			for (int i=0; i<bools.Count; i++)
			{
				result += (i == 0 ? bools[i].ToString() : "|" + bools[i].ToString());
			}
			return result;
		}
		
		public static string ToString(List<int> ints)
		{
			string result = string.Empty;
			for (int i=0; i<ints.Count; i++)
			{
				result += (i == 0 ? ints[i].ToString() : "|" + ints[i].ToString());
			}
			return result;
		}
		
		/// <summary>
		/// Every pair is written with a leading pipe, and the first character is then removed. An
		/// empty dictionary gives an empty string, which ToDictionaryStringInt turns back into an
		/// empty dictionary with an error log.
		/// </summary>
		public static string ToString(Dictionary<string, int> items)
		{
			string result = string.Empty;
			foreach(KeyValuePair<string, int> pair in items) {
				result += "|" + pair.Key + "|" + pair.Value;
			}
			if (result.Length > 0)
				result = result.Remove(0, 1);
			return result;
		}
	}
}
