/*
 * Keeps the raw bytes of one database page together with its byte offset and size.
 */
namespace RecoveryAlgorithms.Models
{
	public class Page
	{
		private long _offsetFromStart;

		private int _pageSize;

		private byte[] _data;

		public Page(long offsetFromStart, int pageSize, byte[] data)
		{
			this._offsetFromStart = offsetFromStart;
			this._pageSize = pageSize;
			this._data = data;
		}
	}
}
