/*
 * Converts between JSON text and trees of Hashtable, ArrayList, double, string, bool and null, and
 * maps those trees onto types deriving from JsonInterface. MiniJSON.jsonDecode walks the text with
 * one index passed by ref through Value, ReadString, Eat and Skip, and turns any parse exception
 * into a null result. jsonEncode recurses through Encode and Quote into one StringBuilder. The
 * extension methods wrap both directions: toJson encodes, toObject, toArray and toList build
 * objects through FromJson(Hashtable), and the Get* helpers read typed values from a decoded
 * object.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class JsonInterface
{
    public JsonInterface() { }
    /// <summary>
    /// Calling the virtual FromJson here runs it after the subclass's field initializers but before
    /// its constructor body, which can overwrite what was read; a null table skips reading.
    /// </summary>
    public JsonInterface(Hashtable hashTable)
    {
        if (hashTable != null)
        {
            FromJson(hashTable);
        }
    }

    public virtual string ToJsonString()
    {
        Hashtable ht = new Hashtable();
        ToJsonObject(ht);
        return ht.toJson();
    }

    /// <summary>
    /// Text that is malformed, or whose top level is not an object, decodes to null, and that null
    /// is passed on to the abstract overload.
    /// </summary>
    public virtual void FromJson(string json)
    {
        Hashtable ht = json.hashtableFromJson();
        FromJson(ht);
    }

    public abstract void ToJsonObject(Hashtable hashTable);
    public abstract void FromJson(Hashtable hashTable);
}

public static class MiniJsonExtensions
{
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    public static string toJson(this ArrayList obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    public static string toJson(this Dictionary<string, string> obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    public static string toJson(this Dictionary<string, object> obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    /// <summary>
    /// The as-cast gives null both for malformed text and for valid JSON whose top level is some
    /// other type.
    /// </summary>
    public static ArrayList arrayListFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as ArrayList;
    }

    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }

    /// <summary>
    /// Always returns a new T, even for malformed or non-object text, in which case its fields keep
    /// their defaults; the Hashtable overload below returns null for null input instead.
    /// </summary>
    public static T toObject<T>(this string json) where T : JsonInterface, new()
    {
        Hashtable ht = MiniJSON.jsonDecode(json) as Hashtable;
        T obj = new T();
        if (ht != null)
            obj.FromJson(ht);
        return obj;
    }

	public static T toObject<T>(this Hashtable ht) where T : JsonInterface, new()
	{
		if (ht == null)
			return null;

		T obj = new T();
		if (ht != null)
			obj.FromJson(ht);
		return obj;
	}

	/// <summary>
	/// Each element must be a decoded object (Hashtable) or null; a null element yields a
	/// default-constructed T, and any other element type throws InvalidCastException.
	/// </summary>
	public static T[] toArray<T>(this ArrayList array) where T : JsonInterface, new()
    {
        if (array == null)
            return null;

        T[] list = new T[array.Count];
        for (int i = 0; i < array.Count; i++)
        {
            list[i] = new T();
			if (array[i] != null)
	            list[i].FromJson((Hashtable)array[i]);
        }

        return list;
    }

	public static List<T> toList<T>(this ArrayList array) where T : JsonInterface, new()
	{
		if (array == null)
			return null;

		List<T> list = new List<T>(array.Count);
		for (int i = 0; i < array.Count; i++)
		{
			T t = new T();
			if (array[i] != null)
				t.FromJson((Hashtable)array[i]);
			list.Add(t);
		}

		return list;
	}

	/// <summary>
	/// Plain unboxing casts: decoded numbers are double, so asList&lt;double&gt; works on decoded
	/// arrays while asList&lt;int&gt; throws InvalidCastException.
	/// </summary>
	public static List<T> asList<T>(this ArrayList array)
	{
		if (array == null)
			return null;

		List<T> list = new List<T>(array.Count);
		for (int i = 0; i < array.Count; i++)
		{
			list.Add((T)(array[i]));
		}

		return list;
	}

	public static T[] asArray<T>(this ArrayList array)
	{
		if (array == null)
			return null;

		T[] list = new T[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			list[i] = (T)(array[i]);
		}

		return list;
	}

	public static List<T> listFromJson<T>(this string json) where T : JsonInterface, new()
    {
        ArrayList array = MiniJSON.jsonDecode(json) as ArrayList;
        return array.toList<T>();
    }

    /// <summary>
    /// An absent key or null value gives null; a non-string value such as a decoded number makes
    /// the cast throw.
    /// </summary>
    public static string GetString(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return (string)ht[key];
        return null;
    }

    public static float GetFloat(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToSingle(ht[key]);
        return 0;
    }

    public static double GetDouble(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToDouble(ht[key]);
        return 0;
    }

    /// <summary>
    /// An absent or null key gives 0 in all numeric getters. Convert.ToInt32 rounds a decoded
    /// double to nearest with ties to even: 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public static int GetInt32(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToInt32(ht[key]);
        return 0;
    }

	public static long GetInt(this Hashtable ht, string key)
	{
		if (ht.Contains(key) && ht[key] != null)
			return Convert.ToInt64(ht[key]);
		return 0;
	}

    public static long GetLong(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToInt64(ht[key]);
        return 0;
    }

    public static Dictionary<K, V> HashtableToDictionary<K, V>(this Hashtable table)
    {
        Dictionary<K, V> dict = new Dictionary<K, V>();
        foreach (DictionaryEntry e in table) dict.Add((K)e.Key, (V)e.Value);
        return dict;
    }
}

/// <summary>
/// The JSON codec the extensions above call. Decoding gives Hashtable, ArrayList, double, string,
/// bool or null, and null for malformed text.
/// </summary>
public static class MiniJSON
{
    /// <summary>
    /// \G anchors the match at the index given to Match, so a number is only read where the parser
    /// stands. "01" matches only the 0, and the leftover 1 then fails the parse.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex _number =
        new System.Text.RegularExpressions.Regex(@"\G-?(0|[1-9][0-9]*)(\.[0-9]+)?([eE][+-]?[0-9]+)?");

    public static string jsonEncode(object json)
    {
        var sb = new System.Text.StringBuilder();
        Encode(json, sb);
        return sb.ToString();
    }

    /// <summary>
    /// Parses one complete value; null input, malformed text and any exception, including reading
    /// past the end, all give null, so a literal "null" looks the same as a failure.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (json == null)
            return null;
        int i = 0;
        try
        {
            object value = Value(json, ref i);
            Skip(json, ref i);
            // Trailing whitespace is allowed, but anything else fails: "1 2" parses 1, stops at
            // index 2 and misses the length check.
            return i == json.Length ? value : null;
        }
        catch
        {
            // Any failure of the parser (bad token, text cut short) means malformed text.
            return null;
        }
    }

    /// <summary>
    /// Branch order matters: strings come before the collection interfaces, and IDictionary before
    /// IList. Numbers use invariant culture, and NaN or infinities become null. Any other type,
    /// enums included, is quoted through ToString, so an enum is written as its name.
    /// </summary>
    private static void Encode(object value, System.Text.StringBuilder sb)
    {
        if (value == null)
            sb.Append("null");
        else if (value is string || value is char)
            Quote(value.ToString(), sb);
        else if (value is bool b)
            sb.Append(b ? "true" : "false");
        else if (value is IDictionary table)
        {
            sb.Append('{');
            string comma = "";
            foreach (DictionaryEntry e in table)
            {
                sb.Append(comma);
                comma = ",";
                Quote(e.Key.ToString(), sb);
                sb.Append(':');
                Encode(e.Value, sb);
            }
            sb.Append('}');
        }
        else if (value is IList list)
        {
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                Encode(list[i], sb);
            }
            sb.Append(']');
        }
        else if (value is sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal)
            sb.Append(value is decimal || double.IsFinite(Convert.ToDouble(value))
                ? ((IFormattable)value).ToString(null, System.Globalization.CultureInfo.InvariantCulture) : "null");
        else
            Quote(value.ToString(), sb);
    }

    private static void Quote(string s, System.Text.StringBuilder sb)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            int e = "\"\\\b\f\n\r\t".IndexOf(c);
            if (e >= 0)
                sb.Append('\\').Append("\"\\bfnrt"[e]);
            else if (c < ' ')
                sb.Append("\\u").Append(((int)c).ToString("x4"));
            else
                sb.Append(c);
        }
        sb.Append('"');
    }

    private static void Skip(string s, ref int i)
    {
        while (i < s.Length && " \t\r\n".IndexOf(s[i]) >= 0)
            i++;
    }

    /// <summary>
    /// Skips whitespace before comparing and keeps that skip even when the token does not match, so
    /// later checks see the next real character.
    /// </summary>
    private static bool Eat(string s, ref int i, string token)
    {
        Skip(s, ref i);
        if (string.CompareOrdinal(s, i, token, 0, token.Length) != 0)
            return false;
        i += token.Length;
        return true;
    }

    private static void Need(string s, ref int i, string token)
    {
        if (!Eat(s, ref i, token))
            throw new FormatException();
    }

    /// <summary>
    /// Recursive descent over one shared index: objects and arrays recurse, and everything else is
    /// a string, a literal or a number. A repeated key overwrites the earlier one, and a trailing
    /// comma fails because a key or value must follow.
    /// </summary>
    private static object Value(string s, ref int i)
    {
        if (Eat(s, ref i, "{"))
        {
            var table = new Hashtable();
            if (Eat(s, ref i, "}"))
                return table;
            do
            {
                Skip(s, ref i);
                string key = ReadString(s, ref i);
                Need(s, ref i, ":");
                table[key] = Value(s, ref i);
            } while (Eat(s, ref i, ","));
            Need(s, ref i, "}");
            return table;
        }
        if (Eat(s, ref i, "["))
        {
            var list = new ArrayList();
            if (Eat(s, ref i, "]"))
                return list;
            do
                list.Add(Value(s, ref i));
            while (Eat(s, ref i, ","));
            Need(s, ref i, "]");
            return list;
        }
        // At the end of the text s[i] throws, which jsonDecode turns into null; an empty string
        // fails this way.
        if (s[i] == '"')
            return ReadString(s, ref i);
        if (Eat(s, ref i, "true"))
            return true;
        if (Eat(s, ref i, "false"))
            return false;
        if (Eat(s, ref i, "null"))
            return null;
        var m = _number.Match(s, i);
        if (!m.Success)
            throw new FormatException();
        i += m.Length;
        // Every number decodes as a double, so 42 becomes 42.0 and callers convert it.
        return double.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Expects i at the opening quote and leaves it just past the closing one. Raw control
    /// characters are rejected, and text that ends before the closing quote throws on the index
    /// past the end.
    /// </summary>
    private static string ReadString(string s, ref int i)
    {
        if (s[i++] != '"')
            throw new FormatException();
        var sb = new System.Text.StringBuilder();
        for (char c; (c = s[i++]) != '"';)
        {
            if (c < ' ')
                throw new FormatException();
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            c = s[i++];
            int e = "\"\\/bfnrt".IndexOf(c);
            if (c == 'u')
            {
                sb.Append((char)ushort.Parse(s.Substring(i, 4), System.Globalization.NumberStyles.AllowHexSpecifier));
                i += 4;
            }
            else if (e >= 0)
                sb.Append("\"\\/\b\f\n\r\t"[e]);
            else
                throw new FormatException();
        }
        return sb.ToString();
    }
}
