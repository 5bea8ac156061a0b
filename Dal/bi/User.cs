/*
 * Loads a saved, AES-encrypted login cookie into shared configuration and uses it to fetch the
 * signed-in account's profile over HTTP. The constructor reads the cookie file and sets
 * PublicConfig.BilibiliCookie, which GetUserInfo falls back to when no cookie is passed.
 * GetUserInfo requests two JSON responses, parses both into dictionaries, and builds a
 * BiliUserInfo from the profile and level fields when the profile data reports a login. Otherwise
 * it retries, and after the retry limit it clears the login flags. Several URLs and JSON keys are
 * looked up by numeric id through GetStringResource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection.Emit;
using Common;

namespace Dal.bi
{
    /// <summary>
    ///     用户相关 @哔哩哔哩
    /// </summary>
    public class User
    {
        /// <summary>
        /// 是否已经登录返回 true / false
        /// </summary>
        public bool IsLogin;

        ///
        public User()
        {
            //读取cookies信息
            if (File.Exists(PublicConfig.BilibiliCookieFilePath))
            {
                // The decrypted cookie is stored in shared config, so later calls that pass no
                // cookie reuse it.
                PublicConfig.BilibiliCookie =
                    Aes.Decrypt_AES(File.ReadAllText(PublicConfig.BilibiliCookieFilePath));
            }
            else
            {
                // With no cookie file there is no saved session, and PublicConfig.BilibiliCookie
                // is left as it was.
                IsLogin = false;
                return;
            }
            // This only shows that a non-empty cookie was decrypted, not that the server accepts
            // it. GetUserInfo checks that.
            IsLogin = !string.IsNullOrEmpty(PublicConfig.BilibiliCookie);
        }
        /// <summary>
        ///     获取用户信息 已经登录
        /// </summary>
        public Mode.BiliUserInfo GetUserInfo(string cookie = "")
        {
            // Counts the failed attempts that end the retry loop.
            int i = 0;
            while (true)
            {
                try
                {
                    #region 重判 不然会把cookie 冲掉

                    // An empty argument means the shared cookie is used. Writing it back into the
                    // parameter keeps that value for every later loop pass.
                    if (cookie == "")
                    {
                        cookie = PublicConfig.BilibiliCookie;
                    }

                    #endregion

                    #region 获取cookie

                    // An empty response is replaced with a stored fallback text, so the JSON parse
                    // below always gets input.
                    var cookieData = NewC.GET_HTTP(GetStringResource(15260), cookie, false);
                    if (cookieData == "") cookieData = GetStringResource(15346);

                    #endregion

                    #region 获取用户信息

                    var userInfo = NewC.GET_HTTP(PublicConfig.HttpProt + @"api.bilibili.com/x/space/acc/info?mid=", cookie, false);

                    #endregion

                    #region 整理用户数据

                    //序列化用户数据 cookie返回的
                    Dictionary<string, object> cookieDict = JsonToDictionary.JsonToObject<Dictionary<string, object>>(cookieData);
                    //网页接口返回的
                    Dictionary<string, object> userInfoDict = JsonToDictionary.JsonToObject<Dictionary<string, object>>(userInfo);

                    var result = new Mode.BiliUserInfo();

                    // A missing or non-object "data" value gives null, which makes isLogin false
                    // instead of throwing.
                    Dictionary<string, object> data_userInfoDict = userInfoDict["data"] as Dictionary<string, object>;
                    var isLogin = data_userInfoDict != null && (bool)data_userInfoDict[GetStringResource(15602)];

                    if (isLogin)
                    {
                        //创建
                        Dictionary<string, object> card = cookieDict["data"] as Dictionary<string, object>;
                        Dictionary<string, object> level_InfoDict = data_userInfoDict["level_info"] as Dictionary<string, object>;

                        if (level_InfoDict != null)
                        {
                            int nextExp;
                            // If next_exp does not parse as an integer, nextExp stays 0.
                            int.TryParse(level_InfoDict["next_exp"].ToString(), out nextExp);

                            // If either level_info or the cookie-side data is missing, result
                            // stays an empty BiliUserInfo, yet the login is still reported as true
                            // below.
                            if (card != null)
                            {
                                result = new Mode.BiliUserInfo
                                {
                                    //获取用户MID
                                    Mid = System.Convert.ToInt32(data_userInfoDict["mid"]),
                                    //获取用户名
                                    UName = data_userInfoDict["name"].ToString(),
                                    //获取活动头像链接
                                    Face = data_userInfoDict["face"].ToString(),
                                    //获取活动积分
                                    Scores = System.Convert.ToInt32(data_userInfoDict[GetStringResource(15690)]),
                                    //获取硬币数
                                    Coins = -1,
                                    //获取银瓜子数
                                    BCoins = -1,
                                    //获取签名
                                    Sign = "",
                                    //获取等级
                                    Level_Info_Next_EXP = nextExp,
                                    //获取等级
                                    Level_Info_Current_Level = System.Convert.ToInt32(level_InfoDict["current_level"]),
                                    //获取等级
                                    Level_Info_Current_Min = System.Convert.ToInt32(level_InfoDict["current_min"]),
                                    //获取等级
                                    Level_Info_Current_EXP = System.Convert.ToInt32(level_InfoDict["current_exp"]),
                                    //获取会员类型
                                    VipType = System.Convert.ToInt32(data_userInfoDict[GetStringResource(15788)]),
                                    //获取会员状态
                                    VipStatus = System.Convert.ToInt32(data_userInfoDict[GetStringResource(15806)]),
                                    //获取用户状态
                                    UserStatus = string.Empty
                                };
                            }
                        }

                        // Both the shared flag and the instance flag are set, so code holding
                        // either one sees the login.
                        PublicConfig.BilibiliIsLogin = true;
                        IsLogin = true;
                        return result;
                    }
                    #endregion

                    // The post-increment compares the old value. It is false for 0 through 3 and
                    // true at 4, so five fetches are made before giving up.
                    if (i++ > 3)
                    {
                        PublicConfig.BilibiliIsLogin = false;
                        IsLogin = false;
                        return new Mode.BiliUserInfo
                        {
                            UName = "未知用户"
                        };
                    }
                }
                catch
                {
                    // Any exception, such as a failed request, a missing key or a bad cast, ends
                    // the loop at once and leaves both login flags unchanged.
                    return new Mode.BiliUserInfo
                    {
                        UName = "未知用户"
                    };
                }
            }
        }

        /// <summary>
        /// Maps a numeric id to text from the message table. It is used here for URLs and
        /// dictionary keys.
        /// </summary>
        internal static string GetStringResource(int id)
        {
            return ResourceProvider.Messages.Lookup(id);
        }
    }
}
