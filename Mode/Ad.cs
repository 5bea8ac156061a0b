/*
 * Carries an ad's title, link, image address, local file path and loaded WPF image.
 */
using System.Windows.Media;

namespace Mode
{
	public class Ad
	{
		public string Title { get; set; }

		public string Url { get; set; }

		public string Img { get; set; }

		public string LocalPath { get; set; }

		public ImageSource ImgSource { get; set; }
	}
}
