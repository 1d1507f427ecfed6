/*
 * Bundles a font, two colours and a rectangle into one value that is copied as a whole.
 */
using System.Drawing;

namespace DrateVex.Model
{
	public struct ControlInfo
	{
		internal ControlInfo(Font f, Color back, Color front, RectangleF rect)
		{
			Font = f;
			Back = back;
			Front = front;
			Rect = rect;
		}
		internal Color Back;
		internal Font Font;
		internal Color Front;
		internal RectangleF Rect;
	}
}
