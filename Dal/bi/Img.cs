using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Dal.Properties;

namespace Dal.bi
{
    public static class Img
    {
        static Dictionary<string, string> _okDict = new Dictionary<string, string>();
        static Bitmap GetNormalizedBitmap(Bitmap b)
        {
            var counterForBinX = new int[b.Width];
            for (var y = 0; y < b.Height; y++)
                for (var x = 0; x < b.Width; x++)
                    if ((b.GetPixel(x, y).R < 150) &&
                        (b.GetPixel(x, y).G < 150) &&
                        (b.GetPixel(x, y).B < 150))
                        counterForBinX[x]++;

            var normolizedBitmap = new Bitmap(b.Width, b.Height);
            using (var g = Graphics.FromImage(normolizedBitmap))
            {
                for (var x = 0; x < normolizedBitmap.Width; x++)
                {
                    g.DrawLine(counterForBinX[x] == 0 ? Pens.White : Pens.Black, x, 1, x, 6);
                }
            }
            return normolizedBitmap;
        }


        static List<Bitmap> GetSplitedBitmaps(Image bit, Bitmap bitmap)
        {
            var imageList = new List<Bitmap>();
            Bitmap curImage;
            var startSplit = 0;
            var maxSplit = 0;

            try
            {
                for (var y = 0; y < bitmap.Width; y++)
                {
                    var pixel = bitmap.GetPixel(y, 3);
                    if (pixel.R == 0 && pixel.G == 0 && pixel.B == 0 && startSplit == 0)
                        startSplit = y;
                    if (pixel.R == 255 && pixel.G == 255 && pixel.B == 255 && startSplit > 0)
                        maxSplit = y;
                    if ((startSplit <= 0) || (maxSplit <= 0))
                        continue;
                    curImage = new Bitmap((maxSplit - startSplit), bit.Height);
                    using (var g = Graphics.FromImage(curImage))
                        g.DrawImage(bit,
                            new RectangleF(0, 0, maxSplit - startSplit, bit.Height),
                            new Rectangle(startSplit, 0, maxSplit - startSplit, bit.Height),
                            GraphicsUnit.Pixel);

                    imageList.Add(curImage);

                    startSplit = maxSplit = 0;
                }
            }
            catch
            {
                //分割失败时不返回残缺的字符
                imageList.ForEach(item => item.Dispose());
                throw;
            }

            return imageList;
        }


        private static string SplitToStrings(Bitmap bitmap)
        {
            var result = new StringBuilder();
            var start = true;
            for (var x = 0; x < bitmap.Width; x++)
            {
                for (var y = 0; y < bitmap.Height; y++)
                {
                    var pixel = bitmap.GetPixel(x, y);
                    if (pixel.R > 200 && pixel.G > 200 && pixel.B > 200)
                    {
                        if (!start)
                            result.Append(LookupString(2504));
                        continue;
                    }
                    result.Append(LookupString(12248));
                    start = false;
                }
            }
            var resultString = Regex.Replace(result.ToString(), LookupString(12254), String.Empty);
            return resultString;
        }

        static string ScaneWithoutKey(Bitmap b)
        {
            if (_okDict.Count == 0)
            {
                _okDict.Add(LookupString(2504), SplitToStrings(Resources.Digit0()));
                _okDict.Add(LookupString(12248), SplitToStrings(Resources.Digit1()));
                _okDict.Add(LookupString(5936), SplitToStrings(Resources.Digit2()));
                _okDict.Add(LookupString(5930), SplitToStrings(Resources.Digit3()));
                _okDict.Add(LookupString(4898), SplitToStrings(Resources.Digit4()));
                _okDict.Add(LookupString(12264), SplitToStrings(Resources.Digit5()));
                _okDict.Add(LookupString(12270), SplitToStrings(Resources.Digit6()));
                _okDict.Add(LookupString(12276), SplitToStrings(Resources.Digit7()));
                _okDict.Add(LookupString(12282), SplitToStrings(Resources.Digit8()));
                _okDict.Add(LookupString(12288), SplitToStrings(Resources.Digit9()));
                _okDict.Add(LookupString(11538), SplitToStrings(Resources.Plus()));
                _okDict.Add(LookupString(8292), SplitToStrings(Resources.Minus));
            }

            var findedImages =
                _okDict.Keys.ToDictionary(item => item, item => Compare(item, _okDict[item], b));

            string finded = findedImages.OrderByDescending(x => x.Value).Select(item => item.Key).ToList()[0];
            return finded;
        }
        static float Compare(string agroupNumber, string bit2, Bitmap bit)
        {
            int point = 0;
            var bitString = SplitToStrings(bit);
            int Min = bit2.Length <= bitString.Length ? bit2.Length : bitString.Length;
            for (int i = 0; i < Min; i++)
                if (bit2[i] == bitString[i])
                    point++;
            return (float)(point) / (float)Min;
        }
        public static string GetImageString(Bitmap Bit)
        {
            List<Bitmap> imgsplited;
            using (var normalizedBitmap = GetNormalizedBitmap(Bit))
                imgsplited = GetSplitedBitmaps(Bit, normalizedBitmap);
            var strResult = new StringBuilder();
            var enumerator = imgsplited.Select(ScaneWithoutKey);

            foreach (var item in enumerator)
            {
                strResult.Append(item);
            }
            imgsplited.ForEach(item => item.Dispose());
            return strResult.ToString();
        }

        private static string LookupString(int id)
        {
            return ResourceProvider.Messages.Lookup(id);
        }
    }
}
