using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Configuration;

using System.Windows.Input;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Security.Principal;

namespace Common
{
    /// <summary>
    /// 多语言
    /// </summary>
    public static class Language
    {

        static private Dictionary<string, string> SimplifiedChinese;
        static private Dictionary<string, string> EnglishMsg;
        static private Dictionary<string, string> 繁体字;
        static private Dictionary<string, string> Japanese;
        static private Dictionary<string, string> TaiwanChinese;

        static private Dictionary<string, Dictionary<string, string>> LangPak;

        /// <summary>
        /// 多语言初始化是否成功
        /// </summary>
        static private bool LangInitSuccessfully;



        /// <summary>
        /// 获取多语言信息
        /// </summary>
        /// <param name="Key"></param>
        /// <returns></returns>
        public static string GetMsg(string Key)
        {
            try
            {
                //初始化成功后先加载语言目录中的语言文件
                if (LangInitSuccessfully)
                {
                    LanguageGeneration();
                }

                string defaultLang = ConfigurationManager.AppSettings[GetString(268)] ?? GetString(298);

                //当前语言不在语言包中就读取配置中的语言
                if (!LangPak.ContainsKey(PublicConfig.Language))
                {
                    return LangPak[defaultLang][Key].Replace(GetString(312), GetString(324));
                }

                if (LangPak[PublicConfig.Language].ContainsKey(Key))
                {
                    return LangPak[PublicConfig.Language][Key].Replace(GetString(312), GetString(324));
                }

                return LangPak[defaultLang][Key].Replace(GetString(312), GetString(324));

            }
            catch
            {

                return "";
            }
        }





        //生成内置语言包作为备用
        //防止语言文件出现问题导致软件无法使用
        static Language()
        {
            SimplifiedChinese = Common.lang.Zh_cn.Default;
            EnglishMsg = Common.lang.En_us.Default;
            繁体字 = Common.lang.Zh_hk.Default;
            Japanese = Common.lang.Ja_jp.Default;
            TaiwanChinese = Common.lang.Zh_tw.Default;
            LangPak = new Dictionary<string, Dictionary<string, string>>()
            {

                { GetString(298), SimplifiedChinese },
                { GetString(392), 繁体字 },
                { GetString(406), TaiwanChinese },
                { GetString(420), EnglishMsg },
                { GetString(434), Japanese }

            };

            //多语言初始化成功给真值
            LangInitSuccessfully = true;


        }

        private static void LanguageGeneration()
        {
            try
            {
                LangInitSuccessfully = false;
                if (File.Exists(PublicConfig.LanguageSaveFile))
                {
                    PublicConfig.Language = File.ReadAllText(PublicConfig.LanguageSaveFile, Encoding.UTF8);
                }
                DirectoryInfo TheFolder = new DirectoryInfo(PublicConfig.LanguageDir);
                if (!TheFolder.Exists)
                {
                    TheFolder.Create();
                }
                else
                {
                    //遍历文件夹
                    foreach (FileInfo NextFolder in TheFolder.GetFiles())
                    {
                        if (NextFolder.Extension.ToLower() != GetString(332)
                            || NextFolder.Name == GetString(344))
                        {
                            continue;
                        }
                        try
                        {
                            string key = NextFolder.Name.Replace(NextFolder.Extension, "").ToLower();
                            string json = File.ReadAllText(NextFolder.FullName, Encoding.UTF8);


                            //已存在的语言包只更新其中已有的键
                            if (LangPak.ContainsKey(key))
                            {

                                Dictionary<string, string> dictionary = JsonToDictionary.JsonToObject<Dictionary<string, string>>(json);

                                foreach (string NextKey in dictionary.Keys)
                                {
                                    //如果已经有了就更改值
                                    if (LangPak[key].ContainsKey(NextKey))
                                    {
                                        LangPak[key][NextKey] = dictionary[NextKey];
                                    }
                                }
                            }

                            //没有将整个字典加入字典
                            else
                            {
                                LangPak.Add(key, JsonToDictionary.JsonToObject<Dictionary<string, string>>(json));
                            }
                        }
                        catch
                        {


                        }
                    }

                    //遍历出简体中文的文件。
                    foreach (var LangPakb in LangPak.Keys)
                    {
                        if (LangPakb == GetString(298))
                        {
                            string NextLang = JsonToDictionary.ObjectToJson(LangPak[LangPakb]);
                            NextLang = NextLang.Replace(GetString(366), GetString(374));
                            File.WriteAllText(PublicConfig.LanguageDir + GetString(386) + LangPakb + GetString(332), NextLang, Encoding.UTF8);
                        }
                    }
                }


            }
            catch { }
        }

        private static string GetString(int id)
        {
            return StringTable.Lookup(id);
        }
    }
}
