/*
 * Stores a pointer-map number with its raw bytes; no member here reads them back.
 */
namespace RecoveryAlgorithms.Models
{
	public class PointerMap
	{
		private int _pointerMapNumber;

		private byte[] _data;

		public PointerMap(int pointerMapNumber, byte[] data)
		{
			this._pointerMapNumber = pointerMapNumber;
			this._data = data;
		}

	}
}
