using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Interop;
using System.Security.Principal;

namespace Common
{
    public static class History
    {
        public static void AddHistory(int av, string type, string value)
        {
            try
            {
                string key = string.Format(GetString(252), type, av);

                if (PublicVar.Histroy.ContainsKey(key))
                {
                    PublicVar.Histroy[key] = value;
                }
                else
                {
                    PublicVar.Histroy.Add(key, value);
                }

                while (PublicVar.HistoryList.Remove(key))
                {
                }
                PublicVar.HistoryList.Insert(0, key);

                if (PublicVar.HistoryList.Contains(value))
                {
                    PublicVar.HistoryList.Remove(value);
                }

                if (PublicVar.HistoryList.Count > 100)
                {
                    string b = PublicVar.HistoryList[PublicVar.HistoryList.Count - 1];
                    PublicVar.Histroy.Remove(b);
                    PublicVar.HistoryList.Remove(b);
                }

                SaveHistory();
            }
            catch { }

        }

        public static void DeleteAllHistory()
        {
            PublicVar.Histroy.Clear();
            PublicVar.HistoryList.Clear();
            SaveHistory();
        }

        public static void DeleteHistory(string Key)
        {
            PublicVar.Histroy.Remove(Key);
            PublicVar.HistoryList.Remove(Key);
            SaveHistory();
        }

        public static void SaveHistory()
        {
            try
            {
                string result = JsonToDictionary.ObjectToJson(PublicVar.Histroy);
                File.WriteAllText(PublicConfig.HistoryPath, result, Encoding.UTF8);
                result = JsonToDictionary.ObjectToJson(PublicVar.HistoryList);
                File.WriteAllText(PublicConfig.HistoryListPath, result, Encoding.UTF8);
            }

            catch { }
        }

        private static string GetString(int id)
        {
            return StringTable.Lookup(id);
        }

    }
}
