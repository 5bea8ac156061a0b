/*
 * Converts between JSON text and .NET shapes. Two identical regex-based parsers turn JSON into
 * nested string-keyed dictionaries, recursing into each object found in an array and passing
 * scalar values through a decoder for %uXXXX escapes. The other helpers use JavaScriptSerializer
 * or Json.NET for typed deserialization, serialization and XML conversion. DataTableToJson builds
 * a list of row dictionaries and hands it to ObjectToJson. Every member is static and keeps no
 * shared state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Xml;
using Newtonsoft.Json;

namespace Common
{
    public static class JsonToDictionary
    {
        /// <summary>
        /// Convert Json Text to Dictionary
        /// </summary>
        /// <param name="JsonData"></param>
        /// <returns></returns>
        //convert strJSON To Dictionary
        public static Dictionary<string, object> ToDictionary(string JsonData)
        {
            var dict = new Dictionary<string, object>();

            // A leading "[" marks a top-level array. Each element is parsed recursively, and the
            // whole list is stored under the single key "Tables". Each match runs from a "{" to
            // the nearest following "}".
            if (JsonData.StartsWith("["))
            {
                var strTypeCollection = Regex.Matches(JsonData, "\\{(.|\\n)*?\\}");
                var list = strTypeCollection.Cast<Match>().Select(listItem => ToDictionary(listItem.ToString())).ToList();
                dict.Add("Tables", list);
            }
            else
            {
                // Group 1 holds the key and group 2 the raw value text. That value is one of: an
                // object up to its first "}", an array up to its first "]", a number, true, false,
                // null, or a quoted string. For example, {"a":1,"b":"x"} yields ("a", "1") and
                // ("b", "\"x\"").
                var strInnerColl = Regex.Matches(JsonData, "\"(.+?)\":((\\{.+?\\})|(\\[.*?\\])|(-?\\d+(\\.\\d+)?|true|false|null|\".*?\"))");

                foreach (Match eve in strInnerColl)
                {
                    // Any failure for one pair is swallowed, and that pair is then missing from
                    // the result. This includes Dictionary.Add throwing on a repeated key, in
                    // which case the first value for that key is kept.
                    try
                    {
                        object obj;

                        // An array value becomes a list of dictionaries, one per {...} span inside
                        // it. An array of scalars such as [1,2] contains no braces, so it gives an
                        // empty list.
                        if (eve.Groups[2].ToString().StartsWith("["))
                        {
                            var strTypeCollection = Regex.Matches(eve.Groups[2].ToString(), "\\{(.|\\n)*?\\}");
                            var list = strTypeCollection.Cast<Match>().Select(listItem => ToDictionary(listItem.ToString())).ToList();
                            obj = list;
                        }
                        else if (eve.Groups[2].ToString().ToLower() == "null")
                            obj = null;

                        else
                        {
                            switch (eve.Groups[2].ToString())
                            {
                                case "\"\"": obj = string.Empty; break;
                                case "true": obj = true; break;
                                case "false": obj = false; break;
                                // This branch receives numbers, quoted strings and the raw text of
                                // nested objects. All of them stay strings: 12.5 is stored as
                                // "12.5", and an object value is kept as its unparsed text.
                                default: // numbers or ""
                                    obj = DecodeEscapedCharacters(eve.Groups[2].ToString());

                                    // Remove double Quoutes if Json contains Numbers
                                    if (obj.ToString().StartsWith(@""""))
                                    {
                                        // Substring(1, Length - 1) drops only the first character,
                                        // and the EndsWith check below then drops the last. For
                                        // example, "\"ab\"" becomes "ab\"" and then "ab".
                                        obj = obj.ToString().Substring(1, obj.ToString().Length - 1);
                                    }
                                    if (obj.ToString().EndsWith(@""""))
                                    {
                                        obj = obj.ToString().Substring(0, obj.ToString().Length - 1);
                                    }

                                    break;

                            }
                        }

                        // The key is stored exactly as matched; escapes in keys are not decoded.
                        dict.Add(eve.Groups[1].ToString(), obj);
                    }
                    catch
                    { }
                }
            }
            return dict;
        }

        /// <summary>
        /// Convert Json Text to Dictionary
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        public static Dictionary<string, object> NewToDictionary(string jsonData)
        {
            // Works the same way as ToDictionary, step for step, except that the recursive calls
            // go to NewToDictionary.
            var dict = new Dictionary<string, object>();

            if (jsonData.StartsWith("["))
            {
                var strTypeCollection = Regex.Matches(jsonData, "\\{(.|\\n)*?\\}");
                var list = strTypeCollection.Cast<Match>().Select(listItem => NewToDictionary(listItem.ToString())).ToList();
                dict.Add("Tables", list);
            }
            else
            {
                var strInnerColl = Regex.Matches(jsonData, "\"(.+?)\":((\\{.+?\\})|(\\[.*?\\])|(-?\\d+(\\.\\d+)?|true|false|null|\".*?\"))");

                foreach (Match eve in strInnerColl)
                {
                    try
                    {
                        object obj;

                        if (eve.Groups[2].ToString().StartsWith("["))
                        {
                            var strTypeCollection = Regex.Matches(eve.Groups[2].ToString(), "\\{(.|\\n)*?\\}");
                            var list = strTypeCollection.Cast<Match>().Select(listItem => NewToDictionary(listItem.ToString())).ToList();
                            obj = list;
                        }
                        else if (eve.Groups[2].ToString().ToLower() == "null")
                            obj = null;

                        else
                        {
                            switch (eve.Groups[2].ToString())
                            {
                                case "\"\"": obj = string.Empty; break;
                                case "true": obj = true; break;
                                case "false": obj = false; break;
                                default: // numbers or ""
                                    obj = DecodeEscapedCharacters(eve.Groups[2].ToString());

                                    // Remove double Quoutes if Json contains Numbers
                                    if (obj.ToString().StartsWith(@""""))
                                    {
                                        obj = obj.ToString().Substring(1, obj.ToString().Length - 1);
                                    }
                                    if (obj.ToString().EndsWith(@""""))
                                    {
                                        obj = obj.ToString().Substring(0, obj.ToString().Length - 1);
                                    }

                                    break;

                            }
                        }

                        dict.Add(eve.Groups[1].ToString(), obj);
                    }
                    catch
                    { }
                }
            }
            return dict;
        }

        /// <summary>
        /// Convert Json Text To a Giving type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="jsonText"></param>
        /// <returns></returns>
        public static T JsonToObject<T>(string jsonText)
        {
            // Any deserialization error is rethrown as a plain Exception carrying only the
            // original message. The inner exception and its type are not kept.
            var seralizer = new JavaScriptSerializer();
            try
            {
                var obj = seralizer.Deserialize<T>(jsonText);
                return obj;
            }
            catch (Exception e)
            {
                throw new Exception("DeserializeJson Exception:" + e.Message);
            }
        }

        /// <summary>
        /// Convert DataTable to Json
        /// </summary>
        /// <param name="dataTable">DataTable to be converted</param>
        /// <returns>Json formatted Data</returns>
        public static string DataTableToJson(DataTable dataTable)
        {
            try
            {
                // Each row becomes a dictionary from column name to cell value, with cells passed
                // through as they are. Any failure here or in ObjectToJson is caught, and the
                // caller gets an empty string instead of an exception.
                var rows = dataTable.Rows.Cast<DataRow>().Select(dr => dataTable.Columns.Cast<DataColumn>().ToDictionary(dc => dc.ColumnName, dc => dr[dc.ColumnName])).ToList();
                return ObjectToJson(rows);
            }
            catch
            {
                return string.Empty;
            }
        }
        // Convert Object to Json
        public static string ObjectToJson(object obj)
        {
            var serializer = new JavaScriptSerializer();
            try
            {
                var jsonString = serializer.Serialize(obj);
                return jsonString;
            }
            catch (Exception e)
            {
                throw new Exception("SerializeJsonString Exception:" + e.Message);
            }
        }


        // Convert Json string into Xml string
        public static string Json2Xml(string str)
        {
            // DeserializeXmlNode wraps the content in an element named "Root". This lets JSON with
            // several top-level properties still form a document with one root element.
            var js = JsonConvert.DeserializeXmlNode(str, "Root");
            return js.OuterXml;
        }

        ///<summary>
        ///Replaces percent-escaped byte pairs with the Unicode characters they encode
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string DecodeEscapedCharacters(string value)
        {
            // Each match has the form %uHHLL, where group 1 is the high byte and group 2 the low
            // byte. For example, "%u00e9" gives group 1 "00" and group 2 "e9".
            var matches = Regex.Matches(value, "%u([0-9a-f]{2})([0-9a-f]{2})",
               RegexOptions.IgnoreCase | RegexOptions.Compiled);

            var bytes = new byte[2];
            foreach (var match in from object matchItem in matches select (Match)matchItem)
            {
                // The bytes are swapped because Encoding.Unicode is UTF-16 little-endian, which
                // stores the low byte first. In the example, [0xE9, 0x00] decodes to U+00E9, "é".
                bytes[0] = byte.Parse(match.Groups[2].Value, NumberStyles.HexNumber);
                bytes[1] = byte.Parse(match.Groups[1].Value, NumberStyles.HexNumber);

                // Replace rewrites every occurrence of this escape at once. When a later match
                // repeats the same escape, it finds nothing left to replace. Each escape is
                // decoded as a single UTF-16 code unit.
                value = value.Replace(
                    match.ToString(),
                    Encoding.Unicode.GetString(bytes)
                );
            }

            return value;
        }
    }
}
