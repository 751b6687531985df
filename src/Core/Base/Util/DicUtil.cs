/*
 * Reads and writes values by key name in non-generic IDictionary objects such as Hashtable.
 * Getters return the caller's default, or null for lists and dictionaries, when the dictionary is
 * null or the key is absent. The numeric getters also log and fall back to the default when
 * conversion fails. The Add methods overwrite an existing key rather than failing on a duplicate.
 */
namespace Ixdalor.Core.Base.Util
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;

    using Ixdalor.Core.Base.Common;

    public class DicUtil
    {
        public DicUtil()
        {
        }

        /// <summary>
        /// Writes one key=value line per entry, each ending in a newline, in enumeration order; a
        /// null dictionary gives an empty string.
        /// </summary>
        public static string ToString(IDictionary dic)
        {
            if (null == dic)
            {
                MLog.i("DicUtil.Dump dic == null");
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();
            foreach (DictionaryEntry entry in dic)
            {
                string key = entry.Key.ToString();
                string val = entry.Value.ToString();
                builder.Append(string.Format("{0}={1}\n", key, val));
            }
            
            return builder.ToString();
        }

        public static void Dump(IDictionary dic)
        {
            if (null == dic)
            {
                MLog.i("DicUtil.Dump dic == null");
                return;
            }

            // The string is built only when debug logging is on.
            if(MLog.isDebugLogEnabled())
            {
                MLog.d(ToString(dic));
            }
        }

        public static int GetInt(IDictionary dic, string name, int defaultVal = 0)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetInt dic is null. name = " + name);
                return defaultVal;
            }

            int res = defaultVal;
            if (dic.Contains(name))
            {
                try
                {
                    // Convert.ToInt32 takes numbers and numeric strings; a double 3.7 becomes 4,
                    // while "abc" throws, is logged, and leaves the default.
                    res = System.Convert.ToInt32(dic[name]);
                }
                catch (System.Exception e)
                {
                    MLog.ef("{0} = {1}", name, dic[name]);
                    MLog.ex(e);
                }
            }
            return res;
        }

        public static float GetFloat(IDictionary dic, string name, float defaultVal = 0)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetFloat dic is null. name = " + name);
                return defaultVal;
            }

            float res = defaultVal;
            if (dic.Contains(name))
            {
                try
                {
                    // Parses the value's text with float.Parse under the current culture; a
                    // failure logs name and value and keeps the default.
                    res = float.Parse(dic[name].ToString());
                }
                catch (System.Exception e)
                {
                    MLog.ef("{0} = {1}", name, dic[name]);
                    MLog.ex(e);
                }
            }
            return res;
        }

        public static decimal GetDecimal(IDictionary dic, string name, decimal defaultVal = 0)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetDecimal dic is null. name = " + name);
                return defaultVal;
            }

            decimal res = defaultVal;
            if (dic.Contains(name))
            {
                try
                {
                    // Parses the value's text, e.g. "12.50" gives 12.50; text that cannot be
                    // parsed keeps the default.
                    res = decimal.Parse(dic[name].ToString());
                }
                catch (System.Exception e)
                {
                    MLog.ef("{0} = {1}", name, dic[name]);
                    MLog.ex(e);
                }
            }
            return res;
        }

        public static string GetStr(IDictionary dic, string name, string defaultVal = "")
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetStr dic is null. name = " + name);
                return defaultVal;
            }

            string res = defaultVal;
            if (dic.Contains(name))
            {
                // Any present value is turned into text, so a number 5 yields "5".
                res = dic[name].ToString();
            }
            return res;
        }

        public static void AddStr(IDictionary dic, string name, string value)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.AddStr dic is null. name = " + name);
                return;
            }

            // Removing first avoids the exception IDictionary.Add raises for an existing key,
            // making this an overwrite.
            if(dic.Contains(name))
            {
                dic.Remove(name);
            }
            dic.Add(name, value);
        }

        public static void AddInt(IDictionary dic, string name, int value)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.AddInt dic is null. name = " + name);
                return;
            }
            
            // Same overwrite rule as AddStr, for int values.
            if(dic.Contains(name))
            {
                dic.Remove(name);
            }
            dic.Add(name, value);
        }

        public static void AddObj(IDictionary dic, string name, object value)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.AddStr dic is null. name = " + name);
                return;
            }

            // Same overwrite rule as AddStr, for any object.
            if(dic.Contains(name))
            {
                dic.Remove(name);
            }
            dic.Add(name, value);
        }

        public static IList GetList(IDictionary dic, string name)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetDic dic is null. name = " + name);
                return null;
            }

            IList res = null;
            if (dic.Contains(name))
            {
                // The cast yields null when the value is not an IList, so a missing key and a
                // wrong type look the same to callers.
                res = dic[name] as IList;
            }
            return res;
        }

        public static IDictionary GetDic(IDictionary dic, string name)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.GetDic dic is null. name = " + name);
                return null;
            }

            IDictionary res = null;
            if (dic.Contains(name))
            {
                // The cast yields null when the value is not an IDictionary, as with GetList.
                res = dic[name] as IDictionary;
            }
            return res;
        }

        public static bool Has(IDictionary dic, string name)
        {
            // A null dictionary counts as not containing the key.
            if (null == dic)
            {
                return false;
            }

            return dic.Contains(name);
        }

        public static bool GetBool(IDictionary dic, string name, bool defaultVal = false)
        {
            if (null == dic)
            {
                MLog.d("DicUtil.getBool dic is null. name = " + name);
                return defaultVal;
            }

            object res = defaultVal;
            if(dic.Contains(name))
            {
                res = dic[name];
            }
            // Example: bool true, "True" and "TRUE" give true; "yes", 1, or a missing key with the
            // default false give false.
            return (res.ToString().ToLower() == "true");
        }

        public static bool Exist(ICollection dic)
        {
            // True only for a non-null collection with at least one element.
            if (null != dic && dic.Count > 0)
            {
                return true;
            }
            else {
                return false;
            }
        }
    }
}
