/*
 * Pairs a page number with its PointerMap entries; the list reference is stored as passed, not
 * copied.
 */
using System.Collections.Generic;

namespace RecoveryAlgorithms.Models
{
	public class PointerMapPage
	{
		private int _pageNumber;

		private List<PointerMap> _pointerMaps;

		public PointerMapPage(int pageNumber, List<PointerMap> pointerMaps)
		{
			this._pageNumber = pageNumber;
			this._pointerMaps = pointerMaps;
		}

	}
}
