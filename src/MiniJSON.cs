using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Subclasses map their fields to and from a Hashtable, and the base class handles the string form.
/// </summary>
public abstract class JsonInterface
{
    public JsonInterface() { }
    /// <summary>
    /// FromJson runs inside the base constructor, before the derived constructor body. A null table
    /// leaves the defaults.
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

    public virtual void FromJson(string json)
    {
        // JSON that is not an object gives a null table here.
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

    public static ArrayList arrayListFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as ArrayList;
    }

    public static Hashtable hashtableFromJson(this string json)
    {
        return MiniJSON.jsonDecode(json) as Hashtable;
    }

    /// <summary>
    /// Always returns an instance, which is a default T when the JSON is not an object.
    /// </summary>
    public static T toObject<T>(this string json) where T : JsonInterface, new()
    {
        Hashtable ht = MiniJSON.jsonDecode(json) as Hashtable;
        T obj = new T();
        if (ht != null)
            obj.FromJson(ht);
        return obj;
    }

	/// <summary>
	/// Unlike the string overload, a null table yields null rather than a default instance.
	/// </summary>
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
	/// Null elements become default instances, and non-null elements must be Hashtable or the cast
	/// throws.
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
	/// Elements are cast straight to T, so for value types the boxed type must match exactly.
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

	/// <summary>
	/// Yields null when the JSON is not an array, since toList passes null through.
	/// </summary>
	public static List<T> listFromJson<T>(this string json) where T : JsonInterface, new()
    {
        ArrayList array = MiniJSON.jsonDecode(json) as ArrayList;
        return array.toList<T>();
    }

    /// <summary>
    /// A missing key or null value gives null here and 0 from the numeric getters. A non-string
    /// value makes the cast throw.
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

    public static int GetInt32(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToInt32(ht[key]);
        return 0;
    }

	public static long GetInt(this Hashtable ht, string key)
	{
		if (ht.Contains(key) && ht[key] != null)
			return Convert.ToInt32(ht[key]);
		return 0;
	}

    public static long GetLong(this Hashtable ht, string key)
    {
        if (ht.Contains(key) && ht[key] != null)
            return Convert.ToInt64(ht[key]);
        return 0;
    }

    /// <summary>
    /// Throws if any key or value cannot be cast to K or V.
    /// </summary>
    public static Dictionary<K, V> HashtableToDictionary<K, V>(this Hashtable table)
    {
        Dictionary<K, V> dict = new Dictionary<K, V>();
        foreach (DictionaryEntry e in table) dict.Add((K)e.Key, (V)e.Value);
        return dict;
    }
}
