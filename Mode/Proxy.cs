/*
 * Holds a proxy's host, port and credentials as plain properties, with no checks.
 */
namespace Mode
{
	public class Proxy
	{
		public string PassWord { get; set; }

		public string UserName { get; set; }

		public int Port { get; set; }

		public string Host { get; set; }
	}
}
