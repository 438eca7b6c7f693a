/*
 * Safe-lookup extension methods for string-keyed dictionaries built from deserialized JSON, plus a
 * random hex string generator and an OS version splitter. The typed GetOrDefault and GetNullable
 * overloads share one pattern: TryGetValue, then a default or null when the key is absent,
 * otherwise a System.Convert call on the stored value. GetDictionary and GetList treat an empty
 * container of the other kind as an empty result, and the GetOrThrow variants raise exceptions
 * naming the key and the expected type. None of the methods keep state between calls, apart from
 * the two static fields that GeneratePsuedoGuid reads.
 */
using Wellezo.Dravalin;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 169, 414, 649, 108

namespace System.Collections.Generic
{
    public static class WellezoUtil
    {
        /// <summary>
        /// Number of characters GeneratePsuedoGuid emits.
        /// </summary>
        private static int ANON_PASSWORD_SIZE = 32;
        /// <summary>
        /// Alphabet for GeneratePsuedoGuid; it has 16 entries, so each output character carries
        /// four random bits.
        /// </summary>
        private static char[] ANON_PASSWORD_CHARS = new[]{
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9',
            'a', 'b', 'c', 'd', 'e', 'f'
        };
        /// <summary>
        /// Unlike the Convert-based overloads below, this generic version never converts: a stored
        /// value of another type, or a stored null (for which "is T" is false), yields defaultValue
        /// rather than throwing.
        /// </summary>
        public static T GetOrDefault<T>(this Dictionary<string, T> obj, string key, T defaultValue)
        {
            // Short circuit - return if it's not found
            if(!obj.ContainsKey(key))
            {
                return defaultValue;
            }

            // Return the default if it isn't the right type
            object o = obj[key];
            if(false == o is T)
            {
                return defaultValue;
            }

            // Safe to cast to T
            return (T)o;
        }

        /// <summary>
        /// A present key whose value is null gives Convert's result for null (false here, zero for
        /// the numeric overloads), not defaultValue; only an absent key returns defaultValue.
        /// </summary>
        public static bool GetOrDefault(this Dictionary<string,object> dict, string key, bool defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            // Convert also accepts strings such as "true"/"False" and numbers (non-zero is true),
            // and throws FormatException or InvalidCastException for anything else.
            return Convert.ToBoolean(objectValue);
        }

        public static float GetOrDefault(this Dictionary<string,object> dict, string key, float defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            return Convert.ToSingle(objectValue);
        }

        public static double GetOrDefault(this Dictionary<string,object> dict, string key, double defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            return Convert.ToDouble(objectValue);
        }

        public static int GetOrDefault(this Dictionary<string,object> dict, string key, int defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            // Convert.ToInt32 rounds a double to the nearest even integer (2.5 becomes 2) and
            // throws OverflowException outside the int range.
            return Convert.ToInt32(objectValue);
        }

        public static uint GetOrDefault(this Dictionary<string,object> dict, string key, uint defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            // convert.touint seems to have problems with the boxed
            // values returned from attempts to deserialize any number
            // arbitrarily into ulong or long.  Workaround is to check
            // and just do what is needed
            if (objectValue is long)
                return (uint)((long)objectValue);

            return Convert.ToUInt32(objectValue);
        }

        public static long GetOrDefault(this Dictionary<string,object> dict, string key, long defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            return Convert.ToInt64(objectValue);
        }

        public static string GetOrDefault(this Dictionary<string,object> dict, string key, string defaultValue)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return defaultValue;
            }

            // Convert.ToString returns an empty string, not null, for a stored null value.
            return Convert.ToString(objectValue);
        }

        /// <summary>
        /// Returns null only when the key is absent; a stored null still converts to false, as in
        /// the non-nullable overload.
        /// </summary>
        public static bool? GetNullableBoolean(this Dictionary<string,object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            return Convert.ToBoolean(objectValue);
        }

        public static float? GetNullableSingle(this Dictionary<string,object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            return Convert.ToSingle(objectValue);
        }

        public static double? GetNullableDouble(this Dictionary<string,object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            return Convert.ToDouble(objectValue);
        }

        public static int? GetNullableInt32(this Dictionary<string,object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            return Convert.ToInt32(objectValue);
        }

        public static uint? GetNullableUInt32(this Dictionary<string, object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            // convert.touint seems to have problems with the boxed
            // values returned from attempts to deserialize any number
            // arbitrarily into ulong or long.  Workaround is to check
            // and just do what is needed
            if (objectValue is long)
                return (uint)((long)objectValue);

            return Convert.ToUInt32(objectValue);
        }

        public static long? GetNullableInt64(this Dictionary<string,object> dict, string key)
        {
            object objectValue;

            if (!dict.TryGetValue(key, out objectValue))
            {
                return null;
            }

            return Convert.ToInt64(objectValue);
        }

        /// <summary>
        /// Missing keys and stored nulls both return null. An empty List&lt;object&gt; becomes an
        /// empty dictionary, because the JSON source may encode an empty object as an empty array.
        /// Any other type throws InvalidCastException naming the actual type.
        /// </summary>
        public static Dictionary<string, object> GetDictionary(this Dictionary<string,object> dict, string key)
        {
            object obj;

            if(dict.TryGetValue(key, out obj))
            {
                if(obj == null)
                {
                    return null;
                }

                Dictionary<string, object> dictionaryCast = obj as Dictionary<string, object>;
                if(dictionaryCast != null)
                {
                    return dictionaryCast;
                }

                var listCast = obj as List<object>;
                if(listCast != null && listCast.Count == 0)
                {
                    return new Dictionary<string, object>();
                }

                throw new InvalidCastException("GetDictionary(\""+key+"\") -- Type is actually: " + obj.GetType().Name);
            }

            return null;
        }

        public static List<T> GetList<T>(this Dictionary<string,object> dict, string key)
        {
            object obj;

            if (dict.TryGetValue(key, out obj))
            {
                if (obj == null)
                {
                    return null;
                }

                if (obj is List<T>)
                {
                    return (List<T>)obj;
                }

                // Try to convert a List<object>
                List<object> listCast = obj as List<object>;
                if(listCast != null)
                {
                    // Cast<T> unboxes each element, so a List<object> holding boxed longs
                    // requested as List<int> throws InvalidCastException when ToList enumerates
                    // it.
                    return listCast.Cast<T>().ToList<T>();
                }

                // This JSON object specifies null when an empty dictionary
                // is going to be serialized, account for this case
                var dictionaryCast = obj as Dictionary<string, object>;
                if (dictionaryCast != null && dictionaryCast.Count == 0)
                {
                    return new List<T>();
                }

                throw new InvalidCastException("GetList(\""+key+"\") -- Type is actually: " + obj.GetType().Name);
            }

            return null;
        }

        /// <summary>
        /// A missing key and a failed cast both become a plain Exception, so callers cannot tell
        /// them apart by exception type.
        /// </summary>
        public static T GetOrThrow<T>(this Dictionary<string, object> obj, string key)
        {
            // Short circuit - return if it's not found
            if (!obj.ContainsKey(key))
            {
                throw new Exception("Expected argument " + key + " of type " + typeof(T).Name);
            }

            object o = obj[key];

            try
            {
                return (T)o;
            }
            catch (System.InvalidCastException)
            {
                throw new Exception("Expected argument " + key + " to have type " + typeof(T).Name + " but had type " + o.GetType().Name);
            }

        }

        /// <summary>
        /// Accepts a boxed long directly, or a string that long.TryParse accepts, for example
        /// "1234" returns 1234. A boxed int is not unboxed as long, so it fails the first cast,
        /// then the string cast, and ends in the "or string" message.
        /// </summary>
        public static long GetOrParseLongOrThrow(this Dictionary<string, object> obj, string key)
        {
            // Short circuit - return if it's not found
            if (!obj.ContainsKey(key))
            {
                throw new Exception("Expected argument " + key + " of type " + typeof(long).Name + " or string.");
            }

            object o = obj[key];

            try
            {
                return (long)o;
            }
            catch (System.InvalidCastException)
            {
                try
                {
                    string sValue = (string)o;
                    long lValue = 0;
                    if (long.TryParse(sValue, out lValue))
                    {
                        return (lValue);
                    }
                    else
                    {
                        // This plain Exception is not caught by the InvalidCastException handler
                        // below, so it reaches the caller unchanged.
                        throw new Exception("Expected argument " + key + " to have type " + typeof(long).Name + " or a parsable string, but was neither. It was type: " + o.GetType().Name + " with value: " + o.ToString());
                    }
                }
                catch (System.InvalidCastException)
                {
                    throw new Exception("Expected argument " + key + " to have type " + typeof(long).Name + " or string, but had type " + o.GetType().Name);
                }
            }

        }

        /// <summary>
        /// Produces ANON_PASSWORD_SIZE (32) lowercase hex characters from a cryptographic RNG, one
        /// byte per character; the using declaration disposes the generator when the method
        /// returns.
        /// </summary>
        public static string GeneratePsuedoGuid()
        {
            StringBuilder sb = new StringBuilder();
            using System.Security.Cryptography.RandomNumberGenerator rng = System.Security.Cryptography.RandomNumberGenerator.Create();
            byte[] buffer = new byte[1];
            // Rejection sampling keeps the modulo unbiased. With 16 characters, 256 % 16 is 0, so
            // the limit is 256 and no byte is rejected. With a 10-character alphabet the limit
            // would be 250, and bytes 250 to 255 would be redrawn.
            int limit = 256 - (256 % ANON_PASSWORD_CHARS.Length);

            for (int x = 0; x < ANON_PASSWORD_SIZE; x++)
            {
                do
                {
                    rng.GetBytes(buffer);
                } while (buffer[0] >= limit);
                int randomIndex = buffer[0] % ANON_PASSWORD_CHARS.Length;
                sb.Append(ANON_PASSWORD_CHARS[randomIndex]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Splits Unity's operating-system description on spaces, takes the last token and splits
        /// that on dots. For example, "Foo OS 10.2.1" gives ["10", "2", "1"]. If either split
        /// throws, the exception is logged and an empty array is returned.
        /// </summary>
        public static string[] GetVersionNumbers()
        {
            string s1 = UnityEngine.SystemInfo.operatingSystem;
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(" ");

            string[] s1Array = new string[0];
            string[] s2Array = new string[0];
            try
            {
                // Regex.Split throws ArgumentNullException for a null input, which lands in the
                // catch below.
                s1Array = regex.Split(s1);
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("Exception while splitting OS Version: " + ex.Message);
                return s1Array;
            }

            // Split always returns at least one element for a non-null string, even for an empty
            // input (giving [""]).
            if (s1Array.Length > 0)
            {
                string version = s1Array[s1Array.Length - 1];
                try
                {
                    s2Array = System.Text.RegularExpressions.Regex.Split(version, @"\.");
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.Log("Exception while splitting OS Version: " + ex.Message);
                    return s2Array;
                }
            }

            return s2Array;
        }
    };
}
