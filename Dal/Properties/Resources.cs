using System.Drawing;
using System.IO;

namespace Dal.Properties
{
    /// <summary>
    /// 验证码识别用的字形图片（黑字白底，内嵌的Glyphs/*.png）
    /// </summary>
    internal static class Resources
    {
        public static object kQbdhP3gC7() { return Glyph("0"); }
        public static object lCYdxcBXSE() { return Glyph("1"); }
        public static object rixdnjxk0T() { return Glyph("2"); }
        public static object sBbdUUvn97() { return Glyph("3"); }
        public static object NJCdFPgqNt() { return Glyph("4"); }
        public static object NFNdQD4JOW() { return Glyph("5"); }
        public static object wtYdeh93EM() { return Glyph("6"); }
        public static object tnBdk4WCol() { return Glyph("7"); }
        public static object MOOdCeF0eR() { return Glyph("8"); }
        public static object Nr6d0lwfcV() { return Glyph("9"); }
        public static object huJE7YPFk() { return Glyph("plus"); }
        public static object _ { get { return Glyph("minus"); } }

        private static Bitmap Glyph(string name)
        {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Dal.Properties.Glyphs.glyph_" + name + ".png"))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }
    }
}
