using System;
using System.Data;
using System.IO;
using Common;
using Xunit;

public class NewCTests
{
    [Fact]
    public void GetStringAndGetLastStringCutBetweenHeadAndTail()
    {
        string data = "<a>1</a><a>2</a>";
        Assert.Equal("1", NewC.GetString(data, "<a>", "</a>", false));
        Assert.Equal("<a>1</a>", NewC.GetString(data, "<a>", "</a>", true));
        Assert.Equal("2", NewC.GetLastString(data, "<a>", "</a>", false, 0));
        Assert.Equal("<a>1", NewC.GetString(data, "", "</a>", false));
        Assert.Equal("", NewC.GetString(data, "<b>", "</b>", false));
    }

    [Fact]
    public void FileNamesAreCleanedAndBuiltFromTheParts()
    {
        Assert.Equal("ab&c", NewC.FormatFileName("a/b&amp;c?:"));
        Assert.Equal("/tmp/d\\标题名_第一集_170001_1.flv", NewC.GetFilePath(1, "标题/名", "第一集", 170001, "flv", "/tmp/d"));
        Assert.Equal("/tmp/d\\2_标题_170001_2.mp4", NewC.GetFilePath(2, "标题", "2", 170001, "mp4", "/tmp/d"));
        var pinfo = new Mode.BiliPInfo { Name = "标题", PName = "P2", PartNumber = 2, Av = 5, Cid = 7 };
        Assert.Equal("标题_P2", NewC.GetFileName(pinfo));
        Assert.EndsWith("5_2_7_flv", NewC.GetTempFilePath(pinfo));
    }

    [Fact]
    public void SizesAndTimesAreFormatted()
    {
        Assert.Equal("512 B", NewC.FormatFileSize(512));
        Assert.Equal("1.50 KB", NewC.FormatFileSize(1536));
        Assert.Equal("3.00 MB", NewC.FormatFileSize(3 * 1048576L));
        Assert.Equal("2.00 GB", NewC.FormatFileSize(2L * 1024 * 1024 * 1024));
        Assert.Throws<ArgumentOutOfRangeException>(() => NewC.FormatFileSize(-1));
        Assert.Equal("59s", NewC.FormatSecondToHHmmss(59));
        Assert.Equal("1m1s", NewC.FormatSecondToHHmmss(61));
        Assert.Equal("1h1m1s", NewC.FormatSecondToHHmmss(3661));
        Assert.Equal("25h0m1s", NewC.FormatSecondToHHmmss(90001));
        Assert.Equal("24h0m0s", NewC.FormatSecondToHHmmss(86400));
    }

    [Fact]
    public void FileVersionsCompareByMajorThenMinor()
    {
        string newer = Versioned("11.0"), older = Versioned("1.10");
        Assert.True(NewC.GetVer(newer) > NewC.GetVer(older));
        File.Delete(newer);
        File.Delete(older);
    }

    /// <summary>Compiles an empty assembly with the given file version.</summary>
    private static string Versioned(string version)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dll");
        var options = new System.CodeDom.Compiler.CompilerParameters { OutputAssembly = path };
        new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, "[assembly: System.Reflection.AssemblyFileVersion(\"" + version + "\")]");
        return path;
    }

    [Fact]
    public void CryptoHelpers()
    {
        Assert.Equal("hello 世界", NewC.Decrypt(NewC.Encrypt("hello 世界")));
        Assert.Equal("", NewC.Decrypt(NewC.Encrypt("hello"), "another key"));
        Assert.Equal("", NewC.Encrypt((string)null));
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", NewC.GetMd5("abc", false));
        Assert.Equal("3CD24FB0D6963F7D", NewC.GetMd5("abc", true));
    }

    [Fact]
    public void TextAndProvinceHelpers()
    {
        Assert.Equal("中文a", NewC.ToGB2312("%u4e2d%u6587a"));
        Assert.Equal("jing", NewC.GetProvinces("北京卫视"));
        Assert.Equal("wan", NewC.GetProvinces("安徽"));
        Assert.Equal("min", NewC.GetProvinces("福建"));
        Assert.Equal("yu", NewC.GetProvinces("重庆"));
        Assert.Equal("", NewC.GetProvinces("上海"));
    }

    [Fact]
    public void GetDirLengthAddsUpFilesInSubfolders()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(dir, "sub"));
        File.WriteAllBytes(Path.Combine(dir, "a.bin"), new byte[100]);
        File.WriteAllBytes(Path.Combine(dir, "sub", "b.bin"), new byte[23]);
        Assert.Equal(123, NewC.GetDirLength(dir));
        Assert.Equal(0, NewC.GetDirLength(Path.Combine(dir, "missing")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SetIEVerWritesTheBrowserEmulationValue()
    {
        const string key = "SOFTWARE\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION";
        string name = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe";
        using (var regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key))
        {
            regKey.DeleteValue(name, false);
        }
        NewC.SetIEVer();
        using (var regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
        {
            Assert.Equal(9999, regKey.GetValue(name));
        }
    }

    [Fact]
    public void JsonHelpers()
    {
        var dict = JsonToDictionary.ToDictionary("{\"a\":1,\"b\":\"x\",\"c\":true,\"d\":null}");
        Assert.Equal("1", dict["a"]);
        Assert.Equal("x", dict["b"]);
        Assert.Equal(true, dict["c"]);
        Assert.Null(dict["d"]);
        var tables = JsonToDictionary.ToDictionary("[{\"a\":1},{\"a\":2}]")["Tables"] as System.Collections.IList;
        Assert.Equal(2, tables.Count);
        Assert.Equal(2, (JsonToDictionary.NewToDictionary("[{\"a\":1},{\"a\":2}]")["Tables"] as System.Collections.IList).Count);
        dict = JsonToDictionary.ToDictionary("{\"list\":[{\"a\":1},{\"a\":2}],\"n\":-1.5,\"s\":\"%u4e2d%20\"}");
        Assert.Equal(2, (dict["list"] as System.Collections.IList).Count);
        Assert.Equal("-1.5", dict["n"]);
        Assert.Equal("中%20", dict["s"]);

        var list = JsonToDictionary.JsonToObject<System.Collections.Generic.List<int>>("[1,2]");
        Assert.Equal(new[] { 1, 2 }, list);
        Assert.Throws<Exception>(() => JsonToDictionary.JsonToObject<int>("[1,2]"));
        Assert.Equal("{\"a\":[1,2]}", JsonToDictionary.ObjectToJson(new { a = list }));
        Assert.Equal("<Root><a><b>1</b></a></Root>", JsonToDictionary.Json2Xml("{\"a\":{\"b\":1}}"));

        var table = new DataTable();
        table.Columns.Add("id", typeof(int));
        table.Rows.Add(1);
        table.Rows.Add(2);
        Assert.Equal("[{\"id\":1},{\"id\":2}]", JsonToDictionary.DataTableToJson(table));
    }
}
