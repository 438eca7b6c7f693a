using System;
using System.Globalization;

/// <summary>
/// Typed reads of the game's settings (GameConfig): a missing value, or one that does not convert, gives the
/// default.
/// </summary>
public class Config
{
	public static T getValue<T>(string key, T defaultValue)
	{
		string value;
		if (!GameConfig.TryGetValue(key, out value))
			return defaultValue;
		try
		{
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
		{
			return defaultValue;
		}
	}
}
