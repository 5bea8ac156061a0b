/*
 * Result envelope: a numeric code, a message and an untyped payload.
 */
namespace Mode
{
	public class ReturnData
	{
		public int Code { get; set; }

		public string Msg { get; set; }

		public object Data { get; set; }
	}
}
