/*
 * Turns the mouse position into a normalized pointer offset and an on-screen rect. Init has to run
 * first, because it sets the half-screen sizes and their reciprocals. SetMouseXPos anchors x, and
 * UpdateOffset measures horizontal drag from that anchor.
 */
using UnityEngine;

public struct PointerBehavior
{
	public void Init()
	{		 
		percWidth = 0.5f;
		percHeight = 0.5f;
		initMouseXPos = 0.0f;	
		screenWidth = 0.0f;
		screenHeigth = 0.0f;
		oneOverScreenWidth = 0.0f;
		oneOverScreenHeigth = 0.0f;
		xDiffPos = 0.0f;
		
		screenWidth = Screen.width * percWidth;  
		screenHeigth = Screen.height * percHeight;  
		
		oneOverScreenWidth = 1f / screenWidth;  
		oneOverScreenHeigth = 1f / screenHeigth;  
	}
	
	public float percWidth; 
	public float percHeight;
	
	private float initMouseXPos;		
	private float screenWidth; 
	private float screenHeigth;

	private float oneOverScreenWidth;
	private float oneOverScreenHeigth;
	
	public void SetMouseXPos(Vector2 mousePosition)
	{
		float mousePercXPos = mousePosition.x / Screen.width;
		float xPosInWidthSpace = mousePercXPos * Screen.width;
		// Example: Screen.width 1000 and mouse x 1000 give screenWidth 500, a correction of 250,
		// and an anchor of 750.
		float widthOffsetCorrection = screenWidth * mousePercXPos - screenWidth * 0.5f;
		initMouseXPos = xPosInWidthSpace - widthOffsetCorrection;
	}
	
	private float xDiffPos;	
	
	const float xPercLimit = 0.6f;

	private Rect rectPointer;
	private Vector2 rectPointerSize;
	public Rect UpdatePointerRect(Vector2 offset, float tensePerc)
	{		
		// Tension shrinks the rect from 250 px at 0 to 100 px at 1.
		float size = 250f - 150f * tensePerc;
		rectPointerSize = new Vector2(size, size);
		float x = offset.x * (Screen.width+100f) - 100f;
		float y = offset.y * Screen.height - rectPointerSize.y * 0.5f;
		return new Rect(x, y, rectPointerSize.x, rectPointerSize.y );
	}	
	
	public Vector2 UpdateOffset(Vector3 mousePosition, Vector2 offsetPointer)
	{	
		xDiffPos = mousePosition.x - initMouseXPos;
		float signXDiffPos = Mathf.Sign(xDiffPos);
		float xPerc = signXDiffPos * (Mathf.Abs(xDiffPos) * oneOverScreenWidth);
		// Example: with screenWidth 500, a drag of 400 px gives xPerc 0.8. The anchor then moves
		// 100 px, so the offset holds at 0.6.
		if( xPerc > xPercLimit) {
			float increment = (xPerc - xPercLimit) * screenWidth;
			initMouseXPos += increment;
			xPerc = xPercLimit;
		} 
		else if (xPerc < -xPercLimit) { 
			float decrement = ( -xPercLimit - xPerc) * screenWidth;			
			initMouseXPos -= decrement;
			xPerc = -xPercLimit;
		}
		
		float yPerc = Mathf.Clamp( 1f - mousePosition.y * oneOverScreenHeigth, -0.1f, 1.1f );
		Vector2 tempVector2 = new Vector2( (xPerc + 0.5f) , yPerc );
		return Vector2.Lerp(offsetPointer,tempVector2, Time.deltaTime * 10f );	
	}	
}
