using System.Drawing;
using System.IO;

namespace Dal.Properties
{
    /// <summary>
    /// 验证码识别用的字形图片（黑字白底，内嵌的Glyphs/*.png）
    /// </summary>
    internal static class Resources
    {
        public static Bitmap Digit0() { return Glyph("0"); }
        public static Bitmap Digit1() { return Glyph("1"); }
        public static Bitmap Digit2() { return Glyph("2"); }
        public static Bitmap Digit3() { return Glyph("3"); }
        public static Bitmap Digit4() { return Glyph("4"); }
        public static Bitmap Digit5() { return Glyph("5"); }
        public static Bitmap Digit6() { return Glyph("6"); }
        public static Bitmap Digit7() { return Glyph("7"); }
        public static Bitmap Digit8() { return Glyph("8"); }
        public static Bitmap Digit9() { return Glyph("9"); }
        public static Bitmap Plus() { return Glyph("plus"); }
        public static Bitmap Minus { get { return Glyph("minus"); } }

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
