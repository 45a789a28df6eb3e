// Stand-in for Valkyrie VPaint's VPaintLayer: only the type that the shipped VPaintLayerProgress refers to.
namespace Valkyrie.VPaint
{
	public class VPaintLayer
	{
	}
}
