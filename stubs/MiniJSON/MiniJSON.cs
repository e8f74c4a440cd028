// Stand-in for the community script MiniJSON: JSON text to and from Hashtable, ArrayList, string,
// double, bool and null, as the online profile code uses it.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class MiniJSON
{
	/// <summary>
	/// Reads JSON text. Objects come back as Hashtable, arrays as ArrayList, numbers as double,
	/// and strings, true, false and null as themselves. Returns null when the text is not one
	/// whole JSON value.
	/// </summary>
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		
		Parser parser = new Parser(json);
		object value;
		if (!parser.ParseValue(out value))
		{
			return null;
		}
		parser.SkipWhiteSpace();
		if (!parser.AtEnd())
		{
			return null;
		}
		return value;
	}
	
	/// <summary>
	/// Writes a value as JSON text: dictionaries as objects (keys as strings), other collections
	/// as arrays, numbers, strings, bools and null. Anything else is written as the string of its
	/// ToString().
	/// </summary>
	public static string JsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		WriteValue(json, builder);
		return builder.ToString();
	}
	
	static void WriteValue(object value, StringBuilder builder)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else if (value is string)
		{
			WriteString((string)value, builder);
		}
		else if (value is char)
		{
			WriteString(value.ToString(), builder);
		}
		else if (value is bool)
		{
			builder.Append((bool)value ? "true" : "false");
		}
		else if (value is IDictionary)
		{
			WriteObject((IDictionary)value, builder);
		}
		else if (value is ICollection)
		{
			WriteArray((ICollection)value, builder);
		}
		else if (value is double || value is float || value is decimal)
		{
			double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				builder.Append("null");
			}
			else
			{
				builder.Append(d.ToString("R", CultureInfo.InvariantCulture));
			}
		}
		else if (value is sbyte || value is byte || value is short || value is ushort || value is int
			|| value is uint || value is long || value is ulong)
		{
			builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		else
		{
			WriteString(value.ToString(), builder);
		}
	}
	
	static void WriteObject(IDictionary dictionary, StringBuilder builder)
	{
		builder.Append('{');
		bool first = true;
		foreach (DictionaryEntry entry in dictionary)
		{
			if (!first)
			{
				builder.Append(',');
			}
			WriteString(entry.Key.ToString(), builder);
			builder.Append(':');
			WriteValue(entry.Value, builder);
			first = false;
		}
		builder.Append('}');
	}
	
	static void WriteArray(ICollection array, StringBuilder builder)
	{
		builder.Append('[');
		bool first = true;
		foreach (object element in array)
		{
			if (!first)
			{
				builder.Append(',');
			}
			WriteValue(element, builder);
			first = false;
		}
		builder.Append(']');
	}
	
	static void WriteString(string s, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
			case '"':
				builder.Append("\\\"");
				break;
			case '\\':
				builder.Append("\\\\");
				break;
			case '\b':
				builder.Append("\\b");
				break;
			case '\f':
				builder.Append("\\f");
				break;
			case '\n':
				builder.Append("\\n");
				break;
			case '\r':
				builder.Append("\\r");
				break;
			case '\t':
				builder.Append("\\t");
				break;
			default:
				if (c < ' ')
				{
					builder.Append("\\u");
					builder.Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
				}
				else
				{
					builder.Append(c);
				}
				break;
			}
		}
		builder.Append('"');
	}
	
	/// <summary>
	/// Reads one value at a time from the text; each Parse method returns false on bad input.
	/// </summary>
	class Parser
	{
		string json;
		int index;
		
		public Parser(string _json)
		{
			json = _json;
			index = 0;
		}
		
		public bool AtEnd()
		{
			return index >= json.Length;
		}
		
		public void SkipWhiteSpace()
		{
			while (index < json.Length && (json[index] == ' ' || json[index] == '\t' || json[index] == '\n' || json[index] == '\r'))
			{
				index++;
			}
		}
		
		public bool ParseValue(out object value)
		{
			value = null;
			SkipWhiteSpace();
			if (AtEnd())
			{
				return false;
			}
			
			char c = json[index];
			switch (c)
			{
			case '{':
				return ParseObject(out value);
			case '[':
				return ParseArray(out value);
			case '"':
				string s;
				if (!ParseString(out s))
				{
					return false;
				}
				value = s;
				return true;
			case 't':
				value = true;
				return ParseWord("true");
			case 'f':
				value = false;
				return ParseWord("false");
			case 'n':
				value = null;
				return ParseWord("null");
			default:
				if (c == '-' || (c >= '0' && c <= '9'))
				{
					return ParseNumber(out value);
				}
				return false;
			}
		}
		
		bool ParseWord(string word)
		{
			if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0)
			{
				return false;
			}
			index += word.Length;
			return true;
		}
		
		bool ParseObject(out object value)
		{
			value = null;
			Hashtable table = new Hashtable();
			// Skips the '{'.
			index++;
			
			SkipWhiteSpace();
			if (!AtEnd() && json[index] == '}')
			{
				index++;
				value = table;
				return true;
			}
			
			while (true)
			{
				SkipWhiteSpace();
				if (AtEnd() || json[index] != '"')
				{
					return false;
				}
				string key;
				if (!ParseString(out key))
				{
					return false;
				}
				
				SkipWhiteSpace();
				if (AtEnd() || json[index] != ':')
				{
					return false;
				}
				index++;
				
				object element;
				if (!ParseValue(out element))
				{
					return false;
				}
				table[key] = element;
				
				SkipWhiteSpace();
				if (AtEnd())
				{
					return false;
				}
				if (json[index] == ',')
				{
					index++;
				}
				else if (json[index] == '}')
				{
					index++;
					value = table;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		bool ParseArray(out object value)
		{
			value = null;
			ArrayList list = new ArrayList();
			// Skips the '['.
			index++;
			
			SkipWhiteSpace();
			if (!AtEnd() && json[index] == ']')
			{
				index++;
				value = list;
				return true;
			}
			
			while (true)
			{
				object element;
				if (!ParseValue(out element))
				{
					return false;
				}
				list.Add(element);
				
				SkipWhiteSpace();
				if (AtEnd())
				{
					return false;
				}
				if (json[index] == ',')
				{
					index++;
				}
				else if (json[index] == ']')
				{
					index++;
					value = list;
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		bool ParseString(out string value)
		{
			value = null;
			StringBuilder builder = new StringBuilder();
			// Skips the opening quote.
			index++;
			
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
				{
					value = builder.ToString();
					return true;
				}
				if (c != '\\')
				{
					builder.Append(c);
					continue;
				}
				
				if (AtEnd())
				{
					return false;
				}
				c = json[index++];
				switch (c)
				{
				case '"':
				case '\\':
				case '/':
					builder.Append(c);
					break;
				case 'b':
					builder.Append('\b');
					break;
				case 'f':
					builder.Append('\f');
					break;
				case 'n':
					builder.Append('\n');
					break;
				case 'r':
					builder.Append('\r');
					break;
				case 't':
					builder.Append('\t');
					break;
				case 'u':
					int code;
					if (index + 4 > json.Length
						|| !int.TryParse(json.Substring(index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
					{
						return false;
					}
					builder.Append((char)code);
					index += 4;
					break;
				default:
					return false;
				}
			}
			// The text ended inside the string.
			return false;
		}
		
		bool ParseNumber(out object value)
		{
			value = null;
			int start = index;
			while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			double d;
			if (!double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return false;
			}
			value = d;
			return true;
		}
	}
}
