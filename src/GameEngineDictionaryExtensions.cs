/*
 * Adds a typed TryGetValue to string-keyed object dictionaries. It returns false with default(T)
 * for a null dictionary, a missing key or a null value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameEngineDictionaryExtensions {
	public static bool TryGetValue<T>(this Dictionary<string, object> dict, string key, out T value) {
		if(dict != null && dict.ContainsKey(key) && dict[key] != null) {
			if(dict[key].GetType() == typeof(T)) {
				value = (T)dict[key];
				return true;
			} else {
				try {
					// Otherwise the value is converted: a stored long 5 read as int gives 5, while
					// "abc" read as int throws and ends as false.
					value = (T)System.Convert.ChangeType(dict[key], typeof(T));
					return true;
				} catch {}
			}
		}
		value = default(T);
		return false;
	}
}
