/*
 * Plain record pairing an ID and key with an image URL and a click URL.
 */
namespace Mode
{
	public class Target
	{
		public int ID { get; set; }

		public string Key { get; set; }

		public string ImgUrl { get; set; }

		public string ClickUrl { get; set; }
	}
}
