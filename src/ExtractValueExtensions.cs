using System;
using System.Collections;
using System.Globalization;

/// <summary>
/// Typed reads from decoded JSON tables: a number converts to the asked number type; a missing key or a value
/// of another kind gives the default.
/// </summary>
public static class ExtractValueExtensions
{
	public static TValue ExtractValue<TDict, TValue>(this TDict dict, string key, TValue defaultValue = default(TValue)) where TDict : IDictionary
	{
		TValue value;
		return dict.TryExtractValue(key, out value) ? value : defaultValue;
	}

	public static bool TryExtractValue<TDict, TValue>(this TDict dict, string key, out TValue value) where TDict : IDictionary
	{
		value = default(TValue);
		object raw = dict != null && dict.Contains(key) ? dict[key] : null;
		if (raw is TValue)
		{
			value = (TValue)raw;
			return true;
		}
		Type type = Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
		if (raw is IConvertible && !(raw is string) && !(raw is bool) && type.IsPrimitive && type != typeof(bool))
		{
			value = (TValue)Convert.ChangeType(raw, type, CultureInfo.InvariantCulture);
			return true;
		}
		return false;
	}
}
