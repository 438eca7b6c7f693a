/*
 * Holds feedback form definitions and the debug and release enable flags set in the inspector,
 * plus a key-value container for feedback data. CFeedbackData stores each value under a string
 * key, replacing any earlier value for the same key. Values are read back through a typed cast.
 */
using UnityEngine;
using System.Collections.Generic;

public class FeedbackSystem : MonoBehaviour
{
    [System.Serializable]
    public class CFormField
    {
        public string m_Key;
        public string m_Value;
    }

    [System.Serializable]
    public class CForm
    {
        public string m_Type;
        public string m_URL;
        public CFormField[] m_Fields;
    }

    public bool m_DefaultEnabledInDebug = true;
    public bool m_DefaultEnabledInRelease = false;
    public CForm[] m_Forms;

    public static FeedbackSystem get { get; private set; }

    public class CFeedbackData
    {
        internal Dictionary<string, object> m_oData = new Dictionary<string, object>();

        public void SetOrAdd(string sKey, object oValue)
        {
            this.m_oData[sKey] = oValue;
        }

        public bool Get<T>(string sKey, out T oValue)
        {
            object oValueAsObject;
            if (this.m_oData.TryGetValue(sKey, out oValueAsObject))
            {
                // Casting a boxed int to long throws, so value types must be read back with
                // exactly the type they were stored as.
                oValue = (T)oValueAsObject;
                return true;
            }
            oValue = default(T);
            return false;
        }
    }

    public static void Submit(CFeedbackData oData)
    {
    }
}
