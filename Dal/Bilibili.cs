using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Common;
using System.Threading;

namespace Dal
{
    public static partial class Bilibili
    {
        private static readonly string[] FilterStrings = new string[] {
            "此视频已下架","此视频已经下架",
            "此视频为区域限制内容","此视频因版权问题已被下架",
            "此视频因创作者声明不宜观看已被下架",
            "视频去哪了呢",
            "视频不见了","视频审核不通过"
        };

        private static bool CheckJson(string json)
        {
            return FilterStrings.Any(json.Contains);
        }

        private static readonly Dictionary<int, int> AvForCid = new Dictionary<int, int>();

        private static readonly string HD_RegxString = @"<durl><order>(\d+)</order><length>(\d+)</length><size>(\d+)</size>.+?</durl>";

        private static string LookupText(int index)
        {
            return ResourceProvider.Messages.Lookup(index);
        }

        public static Mode.BiliVideo GetVideoInfo(int av, int page = 1)
        {
            bool isNeedChange = true;
            Mode.BiliVideo backInfo = new Mode.BiliVideo();
            string param = string.Format(LookupText(142), av, page, Common.NewC.ConvertDateTimeInt(DateTime.Now));
            string url = string.Concat(new string[] { Common.PublicConfig.HttpProt, LookupText(334), param, LookupText(388), Common.NewC.GetMd5(param + LookupText(404), false).ToLower() });
            string jsonString = Common.NewC.GET_HTTP(url, string.Empty, Common.PublicConfig.Debug);
            if (Common.PublicConfig.Debug)
            {
                try
                {
                    File.WriteAllText(Path.Combine(Common.PublicConfig.TempDir, "html5_bilibili.json"), url);
                    File.WriteAllText(Path.Combine(Common.PublicConfig.TempDir, LookupText(506)), jsonString);
                }
                catch
                {
                    //ignore
                }
            }
            if (jsonString == string.Empty || CheckJson(jsonString))
            {
                isNeedChange = false;
                jsonString = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}api.bilibili.com/x/web-interface/view?&aid={av}", Common.PublicConfig.BilibiliCookie, Common.PublicConfig.Debug);
                if (Common.PublicConfig.Debug)
                {
                    try
                    {
                        File.WriteAllText(Path.Combine(Common.PublicConfig.TempDir, LookupText(614)), jsonString);
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }
            if (jsonString.Contains("href"))
            {
                var temp = Common.NewC.GetString(jsonString.ToLower(), "bangumi.bilibili.com/ext/load_html?aid=", "&album_theme=", false, 0);
                if (!int.TryParse(temp, out int newAv)) throw new Exception("视频获取失败");
                av = newAv;
                jsonString = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}api.bilibili.com/x/web-interface/view?&aid={av}", Common.PublicConfig.BilibiliCookie, false);
            }
            try
            {
                backInfo = Data.ParseData(jsonString, av, isNeedChange);
            }
            catch
            {
                if (!isNeedChange) return backInfo;
                jsonString = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}api.bilibili.com/x/web-interface/view?&aid={av}", Common.PublicConfig.BilibiliCookie, false);
                if (jsonString.Contains("href"))
                {
                    var temp = Common.NewC.GetString(jsonString.ToLower(), "bangumi.bilibili.com/ext/load_html?aid=", "&album_theme=", false, 0);
                    if (!int.TryParse(temp, out int newAv)) throw new Exception("视频获取失败");
                    av = newAv;
                    jsonString = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}api.bilibili.com/x/web-interface/view?&aid={av}", Common.PublicConfig.BilibiliCookie, false);
                }
                backInfo = Data.ParseData(jsonString, av, false);
            }
            return backInfo;
        }

        private static MatchCollection ParseDurls(string Xmls, int Qu, out string[] audioUrls)
        {
            MatchCollection mc;
            audioUrls = null;
            if (Xmls.StartsWith("<?xml")) Xmls = Common.JsonToDictionary.Json2Xml(Xmls);
            Xmls = Xmls.Replace("<![CDATA[", "").Replace("]]>", "");
            mc = Regex.Matches(Xmls, "<error>(.+?)</error>", RegexOptions.IgnoreCase);
            if (mc.Count == 0 && Common.NewC.GetString(Xmls, LookupText(876), LookupText(912), false, 0).Contains(LookupText(950)))
            {
                mc = Regex.Matches(Xmls, HD_RegxString, RegexOptions.IgnoreCase);
            }
            if (mc.Count == 0)
            {
                foreach (Match item in Regex.Matches(Xmls, LookupText(1128), RegexOptions.IgnoreCase))
                {
                    mc = Regex.Matches(item.ToString(), LookupText(1178));
                    if (item.ToString().Contains(string.Format(LookupText(1190), Qu))) break;
                }
            }
            if (mc.Count == 0)
            {
                string last = Common.NewC.GetLastString(Xmls, LookupText(1218), LookupText(1236), true, 0);
                mc = Regex.Matches(last, LookupText(1128), RegexOptions.IgnoreCase);
            }
            if (mc.Count > 0 && Xmls.Contains(LookupText(1218)))
            {
                var match = Regex.Matches(Xmls, LookupText(1256), RegexOptions.IgnoreCase);
                try
                {
                    if (match.Count > 0)
                    {
                        string value = match[0].ToString();
                        var matchValue = Regex.Matches(value, LookupText(1306), RegexOptions.IgnoreCase);
                        audioUrls = new string[matchValue.Count];
                        for (int i = 0; i < matchValue.Count; i++)
                        {
                            audioUrls[i] = matchValue[i].Groups[1].ToString().Replace(LookupText(1346), "&");
                        }
                    }
                }
                catch
                {
                    throw new Exception("获取弹幕信息失败");
                }
            }
            return mc;
        }

        public static Mode.BiliDownInfo GetDownInfo(int Av, object Cid, bool IsMp4 = true, int Qu = -1, string Provinces = "", bool needBigVip = false)
        {
            int cid = 0;
            if (Cid is int) cid = Convert.ToInt32(Cid);
            MatchCollection mc = Regex.Matches("", LookupText(1402));
            string[] audioUrls = null;
            Mode.BiliDownInfo info_m = new Mode.BiliDownInfo();
            info_m.CID = cid;
            info_m.Durls = new List<Mode.DownInfoDurl>();
            string OnlyUrl;
            string downxml = "";
            string parseType = GetParseTypeValue(cid);
            int step = 0;
            if (parseType == LookupText(1410)) step = 1;
            else if (parseType == LookupText(1428)) step = 0;
            else if (parseType == LookupText(1448)) step = 2;
            else if (parseType == LookupText(1462)) step = 3;
            else if (parseType == LookupText(1478)) step = 4;

            if (step == 0)
            {
                if (Cid.GetType() == typeof(int[]))
                {
                    foreach (int id in (int[])Cid)
                    {
                        Mode.BiliDownInfo info = GetDownInfo(Av, id, IsMp4, Qu, Provinces, needBigVip);
                        foreach (var item in info.Durls)
                        {
                            info_m.Durls.Add(item);
                        }
                    }
                    return info_m;
                }
                OnlyUrl = GetWebPlayUrl(Av, cid, Qu, IsMp4);
                if (string.IsNullOrEmpty(Provinces))
                {
                    downxml = Common.NewC.GET_HTTP(OnlyUrl, Common.PublicConfig.BilibiliCookie, true);
                    mc = ParseDurls(downxml, Qu, out audioUrls);
                }
                if (mc.Count == 0 && Common.PublicConfig.UseHelpClient && Common.SocketClient.IsConnect)
                {
                    downxml = Common.SocketClient.NeedHelp(OnlyUrl, needBigVip, Provinces);
                    mc = ParseDurls(downxml, Qu, out audioUrls);
                }
                step = 1;
            }

            if (step == 1)
            {
                step = 2;
                if (mc.Count == 0)
                {
                    OnlyUrl = GetWebPlayUrl2(Av, cid, Qu, IsMp4);
                    bool isMobile = false;
                    if (string.IsNullOrEmpty(Provinces))
                    {
                        downxml = Common.NewC.GET_HTTP(OnlyUrl, Common.PublicConfig.BilibiliCookie, true);
                        if (downxml.Contains(LookupText(1488))) throw new Exception(Common.Language.GetMsg(LookupText(1502)));
                        if (downxml.Contains(LookupText(1540))) throw new Exception(Common.Language.GetMsg(LookupText(1566)));
                        isMobile = downxml.Contains(LookupText(1616));
                        if (!isMobile) mc = ParseDurls(downxml, Qu, out audioUrls);
                    }
                    if (isMobile) step = 3;
                    else
                    {
                        if (mc.Count == 0 && Common.PublicConfig.UseHelpClient && Common.SocketClient.IsConnect)
                        {
                            downxml = Common.SocketClient.NeedHelp(OnlyUrl, needBigVip, Provinces);
                            mc = ParseDurls(downxml, Qu, out audioUrls);
                        }
                        if (mc.Count > 0)
                        {
                            StoreParseType(cid, LookupText(1410));
                            step = 5;
                        }
                    }
                }
                else StoreParseType(cid, LookupText(1632));
            }

            if (step == 2)
            {
                step = 3;
                if (mc.Count == 0)
                {
                    OnlyUrl = GetAppPlayUrl2(cid, Qu, IsMp4);
                    if (string.IsNullOrEmpty(Provinces))
                    {
                        downxml = Common.NewC.GET_HTTP(OnlyUrl, "", true);
                        mc = Regex.Matches(downxml, HD_RegxString);
                    }
                    if (mc.Count == 0 && Common.PublicConfig.UseHelpClient && Common.SocketClient.IsConnect)
                    {
                        downxml = Common.SocketClient.NeedHelp(OnlyUrl, needBigVip, Provinces);
                        mc = Regex.Matches(downxml, HD_RegxString);
                    }
                    if (mc.Count > 0)
                    {
                        StoreParseType(cid, LookupText(1448));
                        step = 5;
                    }
                }
                else StoreParseType(cid, LookupText(1632));
            }

            if (step == 3)
            {
                step = 4;
                if (mc.Count == 0)
                {
                    OnlyUrl = GetDownUrl_Mobile(Av, cid, Qu, IsMp4);
                    if (string.IsNullOrEmpty(Provinces))
                    {
                        downxml = Common.NewC.GET_HTTP(OnlyUrl, Common.PublicConfig.BilibiliCookie, true);
                        mc = ParseDurls(downxml, Qu, out audioUrls);
                    }
                    if (mc.Count == 0 && Common.PublicConfig.UseHelpClient && Common.SocketClient.IsConnect)
                    {
                        downxml = Common.SocketClient.NeedHelp(OnlyUrl, needBigVip, Provinces);
                        mc = ParseDurls(downxml, Qu, out audioUrls);
                    }
                    if (mc.Count > 0)
                    {
                        StoreParseType(cid, LookupText(1462));
                        info_m.IsMobile = true;
                        step = 5;
                    }
                }
                else StoreParseType(cid, LookupText(1632));
            }

            if (step == 4 && mc.Count == 0)
            {
                OnlyUrl = GetAppPlayUrl(cid, Qu, IsMp4);
                downxml = Common.NewC.GET_HTTP(OnlyUrl, Common.PublicConfig.BilibiliCookie, true);
                mc = Regex.Matches(downxml, HD_RegxString);
                if (mc.Count > 0) StoreParseType(cid, LookupText(1478));
            }

            info_m.Is1080P = downxml.Contains(LookupText(1650)) || downxml.Contains(LookupText(1670)) || downxml.Contains(LookupText(1718)) || downxml.Contains(LookupText(1790)) || downxml.Contains(LookupText(1840));
            info_m.Is4K = downxml.Contains(LookupText(1870)) || downxml.Contains(LookupText(1890)) || downxml.Contains(LookupText(1938)) || downxml.Contains(LookupText(1790)) || downxml.Contains(LookupText(2010));
            info_m.IsHDR = downxml.Contains(LookupText(2040)) || downxml.Contains(LookupText(2060)) || downxml.Contains(LookupText(2108)) || downxml.Contains(LookupText(1790)) || downxml.Contains(LookupText(2180));
            foreach (Match m in mc)
            {
                MatchCollection urlMatches = Regex.Matches(m.ToString(), LookupText(2210));
                if (urlMatches.Count == 0) urlMatches = Regex.Matches(m.ToString(), LookupText(2266));
                string[] urls = new string[urlMatches.Count];
                string[] list = new string[0];
                for (int i = 0; i < urlMatches.Count; i++)
                {
                    urls[i] = urlMatches[i].Groups[1].Value.Trim().Replace(LookupText(1346), "&");
                }
                List<string> temp = new List<string>(urls);
                foreach (string item in urls)
                {
                    if (Regex.Matches(item, LookupText(2310)).Count != 0) temp.Remove(item);
                }
                list = temp.ToArray();
                info_m.Durls.Add(new Mode.DownInfoDurl()
                {
                    Order = m.Groups.Count > 1 ? Convert.ToInt32(m.Groups[1].Value) : 0,
                    Length = m.Groups.Count > 1 ? Convert.ToInt64(m.Groups[2].Value) : 0L,
                    Size = m.Groups.Count > 1 ? Convert.ToInt64(m.Groups[3].Value) : Common.NewC.GetFileLength(list[0]),
                    VideoAndAudio = audioUrls != null,
                    Urls = list
                });
            }
            if (audioUrls != null && mc.Count > 0)    //音频只加一次，放在所有视频之后
            {
                info_m.Durls.Add(new Mode.DownInfoDurl()
                {
                    Order = 0,
                    Length = 0L,
                    Size = Common.NewC.GetFileLength(audioUrls[0]),
                    VideoAndAudio = true,
                    Urls = audioUrls
                });
            }
            return info_m;
        }

        private static void StoreParseType(int cid, string parseType)
        {
            if (!Common.PublicVar.ParseType.ContainsKey(cid))
            {
                Common.PublicVar.ParseType.Add(cid, parseType);
            }
            else Common.PublicVar.ParseType[cid] = parseType;
        }

        private static string GetParseTypeValue(int cid)
        {
            return Common.PublicVar.ParseType.ContainsKey(cid) ? Common.PublicVar.ParseType[cid] : LookupText(1632);
        }

        public static Mode.BiliDownInfo GetDownInfo(Mode.BiliPInfo pinfo, bool is1080P = false)
        {
            Mode.BiliDownInfo backInfo = new Mode.BiliDownInfo();
            if (pinfo.Quality == 112 && !is1080P) pinfo.Quality = 80;
            if (pinfo.Cids != null && pinfo.Cids.Length != 0)
            {
                backInfo = GetDownInfo(pinfo.Av, pinfo.Cids, pinfo.IsMp4, pinfo.Quality, pinfo.Provinces, is1080P);
            }
            else if (pinfo.Cid > 0)
            {
                backInfo = GetDownInfo(pinfo.Av, pinfo.Cid, pinfo.IsMp4, pinfo.Quality, pinfo.Provinces, is1080P);
            }
            if (backInfo.Durls != null && backInfo.Durls.Count != 0) return backInfo;
            if (pinfo.AnimeCid > 0)
            {
                return GetDownInfo(pinfo.Av, pinfo.AnimeCid, pinfo.IsMp4, pinfo.Quality, pinfo.Provinces, is1080P);
            }
            pinfo.AnimeCid = GetAnimeCIDForAv(pinfo.Av);
            if (pinfo.AnimeCid > 0)
            {
                backInfo = GetDownInfo(pinfo.Av, pinfo.AnimeCid, pinfo.IsMp4, pinfo.Quality, pinfo.Provinces, is1080P);
            }
            return backInfo;
        }

        public static Dictionary<string, Dictionary<string, string>> GetFolderList(int mid = -1)
        {
            if (mid < 0)
            {
                mid = Common.PublicVar.UserInfo.Mid;
            }
            string urlFolderList = $"{Common.PublicConfig.HttpProt}api.bilibili.com/x/v3/fav/folder/created/list-all?up_mid={mid}";
            string strFolders = Common.NewC.GET_HTTP(urlFolderList, Common.PublicConfig.BilibiliCookie, false);
            Dictionary<string, object> jobjFolders = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(strFolders);

            Dictionary<string, Dictionary<string, string>> backList = new Dictionary<string, Dictionary<string, string>>();
            backList.Add("-1", new Dictionary<string, string>() { { "mid", mid.ToString() } });
            if (jobjFolders["code"].ToString() == "0")
            {
                ArrayList arrFolders = jobjFolders["data"] as ArrayList;
                if (arrFolders != null)
                {
                    int count = arrFolders.Count;
                    foreach (Dictionary<string, object> item in arrFolders)
                    {
                        string fid = item["id"].ToString();
                        string mid1 = item["mid"].ToString();
                        string index_count = item["media_count"].ToString();
                        string title = item["title"].ToString();
                        Dictionary<string, string> dicFolder = new Dictionary<string, string>()
                        {
                            { "id",fid },
                            { "media_count",index_count },
                            { "title",title },
                            { "mid",mid1 }
                        };
                        backList.Add(count.ToString(), dicFolder);
                        count--;
                    }
                }
            }
            return backList;
        }

        public static Dictionary<string, Dictionary<string, string>> GetFolderVideo(Dictionary<string, Dictionary<string, string>> fidArry, string inputCode, bool filter = false)
        {
            if (Convert.ToInt32(inputCode) >= fidArry.Count) return null;
            string fid = fidArry[inputCode]["id"];
            int page_now = Convert.ToInt32(fidArry[inputCode]["media_count"]) / 30;
            if (Convert.ToInt32(fidArry[inputCode]["media_count"]) % 30 > 0) page_now++;
            int l = 1;
            Dictionary<string, Dictionary<string, string>> backList = new Dictionary<string, Dictionary<string, string>>();
            while (page_now > 0)
            {
                string urlInFolder = string.Format(LookupText(2588), Common.PublicConfig.HttpProt, fidArry["-1"]["mid"], fid, page_now);
                string strInFolder = Common.NewC.GET_HTTP(urlInFolder, Common.PublicConfig.BilibiliCookie, false);
                Dictionary<string, object> jobjInFolder = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(strInFolder);
                if (jobjInFolder["code"].ToString() == "0")
                {
                    if (jobjInFolder["data"] is Dictionary<string, object> info && info["medias"] is ArrayList medias)
                    {
                        int count = medias.Count;
                        foreach (Dictionary<string, object> item in medias)
                        {
                            string title = item["title"].ToString();
                            string av = item["id"].ToString();
                            string cover = item[LookupText(2856)].ToString();
                            string attr = item["attr"].ToString();
                            if (item["upper"] is Dictionary<string, object> upper)
                            {
                                Dictionary<string, string> temp = new Dictionary<string, string>()
                                {
                                    { "title",title },
                                    { "id",av },
                                    { LookupText(2856),cover },
                                    { "attr",attr },
                                    { "name",upper["name"].ToString() }
                                };
                                if (filter)
                                {
                                    if (Convert.ToInt32(attr) == 0) backList.Add(l.ToString(), temp);
                                }
                                else backList.Add(l.ToString(), temp);
                            }
                            l++;
                            count++;
                        }
                    }
                }
                page_now--;
            }
            return backList;

        }

        public static Dictionary<string, Dictionary<string, string>> GetUpVideoList(int Mid = -1)
        {
            if (Mid < 0)
            {
                Mid = Common.PublicVar.UserInfo.Mid;
            }
            int page = 0;
            string urlInFolder = $"{Common.PublicConfig.HttpProt}api.bilibili.com/x/space/navnum?mid={Mid}";
            string strInFolder = Common.NewC.GET_HTTP(urlInFolder, Common.PublicConfig.BilibiliCookie, false);
            Dictionary<string, object> upInfo = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(strInFolder);
            if (upInfo["code"].ToString() == "0")
            {
                if (upInfo["data"] is Dictionary<string, object> info) page = Convert.ToInt32(info["video"]);
            }
            int l = 1;
            var backList = new Dictionary<string, Dictionary<string, string>>();
            while (page > 0)
            {
                string urlInFolder1 = $"{Common.PublicConfig.HttpProt}api.bilibili.com/x/space/arc/search?mid={Mid}&pn={page}&jsonp=jsonp";
                string strInFolder1 = Common.NewC.GET_HTTP(urlInFolder1, Common.PublicConfig.BilibiliCookie, false);
                Dictionary<string, object> jobjInFolder1 = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(strInFolder1);
                if (jobjInFolder1["code"].ToString() == "0")
                {
                    if (jobjInFolder1["data"] is Dictionary<string, object> info)
                    {
                        if (info["vlist"] is ArrayList videoList)
                        {
                            int count = videoList.Count;
                            foreach (Dictionary<string, object> item in videoList)
                            {
                                string title = item["title"].ToString();
                                string av = item[LookupText(2856)].ToString();
                                string pic = item["pic"].ToString();
                                Dictionary<string, string> temp = new Dictionary<string, string>()
                                {
                                    { "title",title },
                                    { LookupText(2856),av },
                                    { "pic",pic },
                                };
                                backList.Add(l.ToString(), temp);
                                l++;
                                count--;
                            }
                        }
                    }

                }
                page--;
            }
            return backList;
        }

        /// <summary>
        /// 根据Ep号获取番剧ID
        /// </summary>
        /// <param name="EpID"></param>
        /// <param name="typeCode">返回信息</param>
        /// <returns></returns>
        public static int EpToAnimeID(int EpID, out Mode.CheckResult.CheckType typeCode)
        {
            typeCode = Mode.CheckResult.CheckType.Error;
            string _EpUrl = $"{Common.PublicConfig.HttpProt}bangumi.bilibili.com/anime/{EpID}";
            string _tempStr = Common.NewC.GET_HTTP(_EpUrl, Common.PublicConfig.BilibiliCookie, false);
            if (_tempStr == string.Empty) return -1;
            var mc = Regex.Matches(_tempStr, @"SSID = '(.+?)',");
            if (mc.Count == 0)
            {
                mc = Regex.Matches(_tempStr, LookupText(3538));
                typeCode = Mode.CheckResult.CheckType.Anime;
            }
            if (mc.Count == 0) mc = Regex.Matches(_tempStr, LookupText(3586));
            if (mc.Count == 0) mc = Regex.Matches(_tempStr, LookupText(3616));
            if (mc.Count == 0) mc = Regex.Matches(_tempStr, LookupText(3646));
            if (mc.Count == 0) return -2;
            return Convert.ToInt32(mc[0].Groups[1].Value);
        }

        private static Dictionary<string, object> GetSeasonResult(int mediaId, Mode.CheckResult.CheckType type)
        {
            string _url = $"{Common.PublicConfig.HttpProt}api.bilibili.com/pgc/view/web/season?media_id={mediaId}";
            string _strAnimeInfo = Common.NewC.GET_HTTP(_url, "", false);
            _strAnimeInfo = _strAnimeInfo.Replace("\\\"", string.Empty).Replace("\\", "");
            return (Dictionary<string, object>)Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(_strAnimeInfo)["result"];
        }

        private static int FetchSeasonId(int mediaId)
        {
            string _url = $"{Common.PublicConfig.HttpProt}api.bilibili.com/pgc/view/web/season?media_id={mediaId}";
            string _strAnimeInfo = Common.NewC.GET_HTTP(_url, "", false);
            Dictionary<string, object> result = (Dictionary<string, object>)Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(_strAnimeInfo)["result"];
            return Convert.ToInt32(result["season_id"]);
        }

        private static int FetchMediaId(int seasonId)
        {
            string _url = $"{Common.PublicConfig.HttpProt}api.bilibili.com/pgc/view/web/season?season_id={seasonId}";
            string _strAnimeInfo = Common.NewC.GET_HTTP(_url, "", false);
            return Convert.ToInt32(Common.NewC.GetString(_strAnimeInfo, "\"media_id\":", ",", false, 0));
        }

        public static Mode.BiliSP GetAnimeDownString(int animeId, Mode.CheckResult.CheckType CRType)
        {
            int seasonId, mediaId;
            bool season = CRType == Mode.CheckResult.CheckType.Anime;
            if (season)
            {
                mediaId = animeId;
                seasonId = FetchSeasonId(mediaId);
            }
            else
            {
                seasonId = animeId;
                mediaId = FetchMediaId(seasonId);
            }
            Dictionary<string, object> json = GetSeasonResult(mediaId, CRType);
            if (json == null) return null;
            Mode.BiliSP anime = new Mode.BiliSP();
            anime.SeasonId = seasonId;
            anime.MediaId = mediaId;
            anime.Title = Common.NewC.GetDicValue(json, LookupText(2856)).ToString();
            anime.Cover = Common.NewC.GetDicValue(json, "cover").ToString();
            anime.Description = Common.NewC.GetDicValue(json, "evaluate").ToString().Replace(System.Environment.NewLine, "").Replace(LookupText(4046), "").Replace(LookupText(4052), "");
            anime.IsFinish = json.ContainsKey("is_finish") ? Convert.ToInt32(json["is_finish"]) : 0;
            anime.IsStared = json.ContainsKey("follow") ? Convert.ToInt32(json["follow"]) : 0;
            anime.Weekday = Common.NewC.GetDicValue(json, "dm_image").ToString() == "" ? 0 : Convert.ToInt32(Common.NewC.GetDicValue(json, "dm_image"));
            anime.CreateTime = Common.NewC.GetDicValue(json, "ts").ToString();
            anime.Season = !json.ContainsKey("seasons") ? null : json["seasons"] != null && json["seasons"].GetType() == typeof(ArrayList) ? (ArrayList)json["seasons"] : null;
            if (anime.Title == "")
            {
                anime.Title = Common.NewC.GetDicValue(json, LookupText(4160)).ToString();
            }
            anime.Provinces = Common.NewC.GetProvinces(anime.Title);
            return ToAnimeSp(anime);
        }

        private static Mode.BiliSP ToAnimeSp(Mode.BiliSP bangumi)
        {
            string url = $"{Common.PublicConfig.HttpProt}api.bilibili.com/pgc/view/web/season?season_id={bangumi.SeasonId}", season;
            season = Common.NewC.GET_HTTP(url, "", false);
            Dictionary<string, object> review = (Dictionary<string, object>)Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(season)["result"];
            review = review[LookupText(4312)] as Dictionary<string, object>;
            bangumi.Episodes = review["episodes"] as ArrayList;
            url = $"{Common.PublicConfig.HttpProt}bangumi.bilibili.com/view/web_api/season?season_id={bangumi.SeasonId}";
            season = Common.NewC.GET_HTTP(url, "", false);
            Dictionary<string, object> json = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(season);
            foreach (object item in bangumi.Episodes)
            {
                Dictionary<string, object> anime = item as Dictionary<string, object>;
                if (!anime.ContainsKey("aid") && anime.ContainsKey("title"))
                {
                    anime.Add("aid", anime["title"]);
                }
                if (!anime.ContainsKey("id") && anime.ContainsKey(LookupText(4522)))
                {
                    anime.Add("id", anime[LookupText(4522)]);
                }
                anime[LookupText(4536)] = string.Format(LookupText(4562), anime[LookupText(2856)], anime[LookupText(4580)]);
                if (anime.ContainsKey("cid") && Convert.ToInt64(anime["cid"]) > 0) continue;
                int cid = FindEpisodeCid(json, anime["id"].ToString());
                if (anime.ContainsKey("cid")) anime["cid"] = cid;
                else anime.Add("cid", cid);
            }
            return bangumi;
        }


        private static int FindEpisodeCid(Dictionary<string, object> json, string episodeId)
        {
            foreach (Dictionary<string, object> item in (ArrayList)json["result"])
            {
                if (item["id"].ToString() == episodeId)
                {
                    return Convert.ToInt32(item["cid"]);
                }
            }
            return 0;
        }


        public static int GetAvForMovieID(int movieId)
        {
            int backInfo;
            try
            {
                string result = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}www.bilibili.com/bangumi/play/ss{movieId}", "", false);
                backInfo = Convert.ToInt32(Common.NewC.GetString(result, "\"up_id\":", ",", false, 0));
            }
            catch
            {
                backInfo = 0;
            }
            return backInfo;
        }

        private static string GetAppPlayUrl(int cid, int Qu, bool isMp4 = true)
        {
            string appKey = LookupText(4712);
            string appSecret = LookupText(4748);
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                { LookupText(4816), appKey }, { "cid", cid.ToString() }, { LookupText(4832), LookupText(4846) }, { LookupText(4856), LookupText(1410) }, { LookupText(4872), LookupText(4898) }, { LookupText(4904), "" }
            };
            if (Qu == -1)
            {
                string quality = isMp4 ? LookupText(4942) : Common.PublicVar.UserInfo.VipStatus == 1 && Common.PublicConfig._1080P ? LookupText(4932) : LookupText(4924);
                dic.Add(LookupText(4916), quality);
                dic.Add(LookupText(4950), quality);
            }
            else
            {
                dic.Add(LookupText(4916), Qu.ToString());
                dic.Add(LookupText(4950), Qu.ToString());
            }
            StringBuilder str = new StringBuilder();
            foreach (KeyValuePair<string, string> d in dic.OrderBy(x => x.Key))
            {
                str.Append(d.Key + "=" + d.Value + "&");
            }
            string query = str.ToString().Substring(0, str.Length - 1);
            string sign = ComputeMd5Hash(Encoding.UTF8.GetBytes(query + appSecret)).ToLower();
            return string.Concat(new string[] { Common.PublicConfig.HttpProt, LookupText(4974), query, LookupText(388), sign });
        }

        private static string GetWebPlayUrl(int av, int cid, int qu, bool isMp4 = true)
        {
            if (qu == -1) qu = 112;
            return Common.PublicConfig.HttpProt + string.Format(LookupText(5052), ABConvert.ToBVString((ulong)av), cid, qu, Common.NewC.GetMd5(DateTime.Now.ToShortDateString(), false));
        }

        private static string GetWebPlayUrl2(int av, int cid, int qu, bool isMp4 = true)
        {
            if (qu == -1) qu = 112;
            return Common.PublicConfig.HttpProt + string.Format(LookupText(5266), ABConvert.ToBVString((ulong)av), cid, qu, Common.NewC.GetMd5(DateTime.Now.ToShortDateString(), false));
        }

        private static string GetAppPlayUrl2(int cid, int Qu, bool isMp4 = true)
        {
            string appKey = LookupText(4712);
            string appSecret = LookupText(4748);
            var dic = new Dictionary<string, string>()
            {
                { LookupText(4816), appKey }, { "cid", cid.ToString() }, { LookupText(4832), LookupText(4846) }, { LookupText(4856), LookupText(1448) }, { LookupText(4872), LookupText(4898) }, { LookupText(4904), "" }
            };
            if (Qu == -1)
            {
                string quality = isMp4 ? LookupText(4942) : Common.PublicVar.UserInfo.VipStatus == 1 && Common.PublicConfig._1080P ? LookupText(4932) : LookupText(4924);
                dic.Add(LookupText(4916), quality);
                dic.Add(LookupText(4950), quality);
            }
            else
            {
                dic.Add(LookupText(4916), Qu.ToString());
                dic.Add(LookupText(4950), Qu.ToString());
            }
            StringBuilder str = new StringBuilder();
            foreach (KeyValuePair<string, string> d in dic.OrderBy(x => x.Key))
            {
                str.Append(d.Key + "=" + d.Value + "&");
            }
            string query = str.ToString().Substring(0, str.Length - 1);
            string sign = ComputeMd5Hash(Encoding.UTF8.GetBytes(query + appSecret)).ToLower();
            return string.Concat(new string[] { Common.PublicConfig.HttpProt, LookupText(5476), query, LookupText(388), sign });
        }

        /// <summary>
        /// 移动端配置
        /// </summary>
        /// <param name="Av"></param>
        /// <param name="CID"></param>
        /// <param name="isMp4"></param>
        /// <param name="Qu"></param>
        /// <returns></returns>
        public static string GetDownUrl_Mobile(int Av, int CID, int Qu, bool isMp4 = true)
        {
            string appKey = LookupText(5580);
            string appSecret = LookupText(5616);
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                { LookupText(4816), appKey },
                { "cid", CID.ToString() },
                { LookupText(4832), LookupText(5684) },
                { LookupText(5696), Common.NewC.ConvertDateTimeInt(DateTime.Now).ToString() },
                { LookupText(5704), LookupText(5720) },
                { LookupText(5738), "0" },
                { LookupText(5754), "0" },
                { LookupText(5778), LookupText(5720) },
                { "name", "0" },
                { LookupText(5798), "0" },
                { LookupText(5814), LookupText(4816) },
                { LookupText(5836), "0" },
                { LookupText(5850), LookupText(5720) },
                { LookupText(5870), LookupText(5884) },
                { LookupText(5902), "0" },
                { "title", Av.ToString() }
            };
            if (Qu == -1)
            {
                string quality = isMp4 ? LookupText(4942) : Common.PublicVar.UserInfo.VipStatus == 1 && Common.PublicConfig._1080P ? LookupText(4932) : LookupText(4924);
                dic.Add(LookupText(4916), quality);
                dic.Add(LookupText(5916), quality);
                dic.Add(LookupText(4950), isMp4 ? LookupText(5936) : LookupText(5930));
            }
            else
            {
                dic.Add(LookupText(4916), Qu.ToString());
                dic.Add(LookupText(5916), Qu.ToString());
                dic.Add(LookupText(4950), Qu.ToString());
            }

            IOrderedEnumerable<KeyValuePair<string, string>> list = dic.OrderBy(d => d.Key);
            var temp = new StringBuilder();
            foreach (var item in list)
            {
                temp.Append(item.Key + "=" + item.Value + "&");
            }
            string query = temp.ToString().Substring(0, temp.Length - 1);
            string sign = Common.NewC.GetMd5(query + appSecret, false).ToLower();
            return string.Concat(new string[] { Common.PublicConfig.HttpProt, LookupText(5942), query, LookupText(388), sign });
        }

        private static string ComputeMd5Hash(byte[] bytes)
        {
            string s = "";
            foreach (var n in MD5.Create().ComputeHash(bytes))
            {
                s = string.Concat(s, n.ToString("x2"));
            }
            return s;
        }

        public static int GetAnimeCIDForAv(int av)
        {
            try
            {
                if (AvForCid.ContainsKey(av)) { return AvForCid[av]; }
                string av2cid = $"{Common.PublicConfig.HttpProt}api.bilibili.com/x/web-interface/view?&aid={av}";

                string getInfo = Common.NewC.GET_HTTP(av2cid, Common.PublicConfig.BilibiliCookie, false);
                getInfo = getInfo.Replace(@"\", "");
                getInfo = Regex.Match(getInfo, "jp_url\":\"(\\d+)\"").Groups[1].Value;
                int seasonId = string.IsNullOrEmpty(getInfo) ? -1 : Convert.ToInt32(getInfo);
                if (seasonId == -1)
                {
                    return 0;
                }
                string _url = $"{Common.PublicConfig.HttpProt}api.bilibili.com/pgc/view/web/season?season_id={seasonId}&_next=1&_={Common.NewC.ConvertDateTimeInt(DateTime.Now)}";
                string _jsonAnime = Common.NewC.GET_HTTP(_url, Common.PublicConfig.BilibiliCookie, false);
                _jsonAnime = Common.NewC.GetString(_jsonAnime, @"{""char_ip_act"":", ",\"badge_info", false, 0);
                Dictionary<string, object> dicAnime = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(_jsonAnime);
                if (dicAnime["result"] is Dictionary<string, object> result && result["episodes"] is ArrayList episodes)
                {
                    foreach (Dictionary<string, object> episode in episodes)
                    {
                        if (episode["aid"].ToString() == av.ToString())
                        {
                            return Convert.ToInt32(episode["id"]);
                        }
                    }
                }
            }
            catch
            {
                // ignored
            }

            return 0;
        }


        public static int GetAnimeCIDForAnimeIDAndEpisodeID(int AnimeID, int EpisodeID)
        {
            int temp = 0;
            while (true)
            {
                try
                {
                    string result = Common.NewC.GET_HTTP($"{Common.PublicConfig.HttpProt}bangumi.bilibili.com/view/web_api/season?season_id={AnimeID}", Common.PublicConfig.BilibiliCookie, false);
                    Dictionary<string, object> categoryInfo = Common.JsonToDictionary.JsonToObject<Dictionary<string, object>>(result);
                    foreach (Dictionary<string, object> item in (ArrayList)categoryInfo["result"])
                    {
                        if (item["id"].ToString() == EpisodeID.ToString())
                        {
                            return Convert.ToInt32(item["cid"]);
                        }
                    }
                    return 0;
                }
                catch
                {
                    if (!(temp++ < 3)) { return 0; }
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }
    }
}
