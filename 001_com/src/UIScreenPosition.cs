/*
 * Converts a world position to UI coordinates centred on the screen middle, scaled so the height
 * matches the UI root's manual height.
 */
using UnityEngine;

public static class UIScreenPosition {
	
	public static Vector3 GetScreenPosition(UIRoot aUIRoot, Vector3 aPosition) {
		Vector3 pos = Camera.main.WorldToScreenPoint(aPosition);
		int realWidth = Camera.main.pixelWidth;
		int realHeight = Camera.main.pixelHeight;
		
		float realRatio = (float)realWidth / realHeight;
		int h = aUIRoot.manualHeight;
		int w = (int)(h * realRatio);
		int hW = w/2;
		int hH = h/2;
		// Integer arithmetic throughout; for example, x=960 of 1920 with w=1422 gives 711-711=0,
		// the centre.
		int currentX = (int)pos.x*w/realWidth - hW;
		int currentY = (int)pos.y*h/realHeight - hH;

		return new Vector3(currentX, currentY, 0);
	}
	
}
