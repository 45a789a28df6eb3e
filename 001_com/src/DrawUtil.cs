/*
 * Static helpers that draw debug markers through Unity's Debug.DrawLine and Debug.DrawRay, which
 * show in the Scene view for aDuration seconds, where 0 means a single frame. Position crosses and
 * oriented axes are built from line segments. Arrows pair a shaft with DrawArrowEnd, which adds
 * four barbs at the tip.
 */
using UnityEngine;
using com.garrarel.dinotrux.emote;

public class DrawUtil {
	/**
	 * Draw position
	 */
	public static void DrawPos(Vector3 aPos, Color aColor, float aDuration=0f, float aRadius=0.5f){
		// Each segment is 2*aRadius long and follows the world axes, so with the default 0.5 a
		// point at the origin gets lines from -0.5 to 0.5 on x, y and z.
		Vector3 a = aPos;
		Vector3 b = aPos;
		
		// Horizontal
		a.x += aRadius;
		b.x -= aRadius;
		DrawLine(a, b, aColor, aDuration, true);
		
		// Vertical
		a = aPos;
		b = aPos;
		a.y += aRadius;
		b.y -= aRadius;
		DrawLine(a, b, aColor, aDuration, true);
		
		// Depth
		a = aPos;
		b = aPos;
		a.z += aRadius;
		b.z -= aRadius;
		DrawLine(a, b, aColor, aDuration, true);
	}
	
	/// <summary>
	/// Unlike DrawPos, each segment starts at aPos and runs only aRadius outward along the rotated
	/// local axes, colored red, green and blue for right, up and forward.
	/// </summary>
	public static void DrawOrientedPos(Vector3 aPos, Quaternion aOri, float aDuration=0f, float aRadius=0.5f){
		// Calculate oriented direction
		Vector3 horizontalDir = aOri*Vector3.right*aRadius;
		Vector3 verticalDir = aOri*Vector3.up*aRadius;
		Vector3 depthDir = aOri*Vector3.forward*aRadius;
		
		Vector3 a = aPos;
		Vector3 b = aPos+horizontalDir;
		
		// Horizontal
		DrawLine(a, b, Color.red, aDuration, true);
		
		// Vertical
		a = aPos;
		b = aPos+verticalDir;
		DrawLine(a, b, Color.green, aDuration, true);
		
		// Depth
		a = aPos;
		b = aPos+depthDir;
		DrawLine(a, b, Color.blue, aDuration, true);
	}
	
	/**
	 * Draw Line
	 */
	public static void DrawLine(Vector3 aStartPos, Vector3 aEndPos, Color aColor, float aDuration=0f, bool aDepthTest=true)
	{
		Debug.DrawLine(aStartPos, aEndPos, aColor, aDuration, aDepthTest);
	}
	
	/**
	 * Draw Ray
	 */
	public static void DrawRay(Vector3 aStartPos, Vector3 aDirection, Color aColor, float aDuration=0f, bool aDepthTest=true)
	{
		Debug.DrawRay(aStartPos, aDirection, aColor, aDuration, aDepthTest);
	}

    /**
	 * Draw Arrow
	 */
    public static void DrawArrowDirection(Vector3 aPos, Vector3 aDirection, Color aColor, float aDuration = 0f, bool aDepthTest = true, float arrowHeadLength = 0.5f, float arrowHeadAngle = 20f)
    {
        DrawRay(aPos, aDirection, aColor, aDuration, aDepthTest);
        DrawArrowEnd(aPos, aDirection, aColor, aDuration, aDepthTest, arrowHeadLength, arrowHeadAngle);
    }

    public static void DrawArrowEndPos(Vector3 aStartPos, Vector3 aEndPos, Color aColor, float aDuration = 0f, bool aDepthTest = true, float arrowHeadLength = 0.5f, float arrowHeadAngle = 20f)
    {
        DrawLine(aStartPos, aEndPos, aColor, aDuration, aDepthTest);
        // The shaft vector is end minus start, so the head computed from aStartPos lands exactly
        // on aEndPos.
        Vector3 aDir = aEndPos - aStartPos;
        DrawArrowEnd(aStartPos, aDir, aColor, aDuration, aDepthTest, arrowHeadLength, arrowHeadAngle);
    }

    // Draw Arrow End
    static void DrawArrowEnd(Vector3 aPos, Vector3 aDirection, Color aColor, float aDuration, bool aDepthTest, float arrowHeadLength=0.5f, float arrowHeadAngle=20f) 
	{
        // LookRotation points forward along aDirection, and the tilt plus Vector3.back gives a
        // unit vector pointing back along the shaft, off by arrowHeadAngle. The x tilts make the
        // right/left pair and the y tilts the up/down pair.
        Vector3 right = Quaternion.LookRotation(aDirection) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;
        Vector3 left = Quaternion.LookRotation(aDirection) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;
        Vector3 up = Quaternion.LookRotation(aDirection) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;
        Vector3 down = Quaternion.LookRotation(aDirection) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;
        // Barbs start at the tip aPos+aDirection; with length 0.5 and angle 20, each reaches about
        // 0.47 back along the shaft and 0.17 sideways.
        DrawRay(aPos + aDirection, right * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, left * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, up * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, down * arrowHeadLength, aColor, aDuration, aDepthTest);
    }
}
