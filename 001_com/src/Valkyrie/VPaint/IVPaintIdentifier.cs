/*
 * Contract for comparing one identifier with another through IsEqualTo.
 */
using UnityEngine;

namespace Valkyrie.VPaint
{
	public interface IVPaintIdentifier
	{
		bool IsEqualTo (IVPaintIdentifier obj);
	}
}
