using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Mode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// History, the download list, the stored cookie and the language packs: written by the code and read back as the program reads them at start.
/// </summary>
public class StoreTests
{
    /// <summary>Runs a static method in a new AppDomain, where the static state is read from the files again.</summary>
    internal static object InFreshDomain(CrossAppDomainDelegate callback, string data = null)
    {
        AppDomain domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            domain.SetData("data", data);
            domain.DoCallBack(callback);
            return domain.GetData("result");
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    [Fact]
    public void HistoryIsSavedAndReadBackAtStart()
    {
        History.DeleteAllHistory();
        History.AddHistory(170001, "video", "first");
        History.AddHistory(170002, "video", "second");
        History.AddHistory(170001, "video", "first again");
        Assert.Equal(new[] { "video170001", "video170002" }, PublicVar.HistoryList);
        Assert.Equal("first again", PublicVar.Histroy["video170001"]);

        Assert.Equal("video170001=first again;video170002=second", InFreshDomain(ReadHistory));

        History.DeleteHistory("video170001");
        Assert.Equal("video170002=second", InFreshDomain(ReadHistory));
        History.DeleteAllHistory();
        Assert.Equal("", InFreshDomain(ReadHistory));
    }

    private static void ReadHistory()
    {
        var parts = new List<string>();
        foreach (string key in PublicVar.HistoryList)
        {
            parts.Add(key + "=" + PublicVar.Histroy[key]);
        }
        AppDomain.CurrentDomain.SetData("result", string.Join(";", parts));
    }

    [Fact]
    public void DownListIsSavedAndReadBack()
    {
        File.Delete(PublicConfig.DownInfoPath);
        DownListInfo.Start = true;
        var first = new JJDownInfo { Name = "a", Pinfo = new BiliPInfo { Av = 1, Cid = 11 } };
        var second = new JJDownInfo { Name = "b", Pinfo = new BiliPInfo { Av = 2, Cid = 22 } };
        DownListInfo.Set(first);
        DownListInfo.Set(second);
        DownListInfo.Set(new JJDownInfo { Name = "a2", Pinfo = new BiliPInfo { Av = 1, Cid = 11 } });
        Assert.Equal("a2,b", InFreshDomain(ReadDownList));
        Assert.Equal("a2,b,c", InFreshDomain(AddToDownList));

        DownListInfo.Del(second);
        Assert.Equal("a2", InFreshDomain(ReadDownList));
        DownListInfo.Del(first);
        Assert.Equal("", InFreshDomain(ReadDownList));
    }

    private static void AddToDownList()
    {
        // a download added before anything read the saved list
        DownListInfo.Start = true;
        DownListInfo.Set(new JJDownInfo { Name = "c", Pinfo = new BiliPInfo { Av = 3, Cid = 33 } });
        ReadDownList();
    }

    private static void ReadDownList()
    {
        var names = new List<string>();
        foreach (JJDownInfo info in DownListInfo.DownListInfoList)
        {
            names.Add(info.Name);
        }
        AppDomain.CurrentDomain.SetData("result", string.Join(",", names));
    }

    [Fact]
    public void CookieIsStoredEncryptedAndReadBackByUser()
    {
        File.Delete(PublicConfig.BilibiliCookieFilePath);
        Assert.False(new Dal.bi.User().IsLogin);

        PublicConfig.BilibiliCookie = "SESSDATA=store-test; DedeUserID=1";
        string stored = File.ReadAllText(PublicConfig.BilibiliCookieFilePath);
        Assert.DoesNotContain("SESSDATA", stored);

        Assert.Equal("SESSDATA=store-test; DedeUserID=1|SESSDATA=store-test; DedeUserID=1", InFreshDomain(ReadCookie));
        File.Delete(PublicConfig.BilibiliCookieFilePath);
    }

    private static void ReadCookie()
    {
        // PublicConfig reads the stored cookie by itself too
        string stored = PublicConfig.BilibiliCookie;
        var user = new Dal.bi.User();
        AppDomain.CurrentDomain.SetData("result", stored + "|" + (user.IsLogin ? PublicConfig.BilibiliCookie : "not logged in"));
    }

    [Fact]
    public void MessagesFollowTheLanguageAndItsPackFiles()
    {
        Directory.CreateDirectory(PublicConfig.LanguageDir);
        File.Delete(PublicConfig.LanguageSaveFile);
        string pack = Path.Combine(PublicConfig.LanguageDir, "fr-fr.txt");
        File.WriteAllText(pack, "{\"VipOnly\": \"Réservé aux membres VIP\"}");
        try
        {
            Assert.Equal(string.Join("|", "Réservé aux membres VIP", Common.lang.Zh_cn.Default["VipOnly"], Common.lang.Zh_hk.Default["VipOnly"],
                "Got Error", Common.lang.Zh_cn.Default["AreaLimit"]), InFreshDomain(ReadMessages));
        }
        finally
        {
            File.Delete(pack);
        }
        Assert.All(Common.lang.En_us.Default.Values, text => string.Format(text, new object[10]));
    }

    private static void ReadMessages()
    {
        // The pack files are read on the first call of the process.
        PublicConfig.Language = "fr-fr";
        string fr = Language.GetMsg("VipOnly");
        PublicConfig.Language = "";
        string cn = Language.GetMsg("VipOnly");
        PublicConfig.Language = "zh-hk";
        string hk = Language.GetMsg("VipOnly");
        PublicConfig.Language = "en-us";
        AppDomain.CurrentDomain.SetData("result", string.Join("|", fr, cn, hk, Language.GetMsg("GotError"), Language.GetMsg("AreaLimit")));
    }
}
