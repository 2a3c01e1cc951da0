/*
 * Picks the largest size from a fixed descending list at which the content fits inside the rect
 * less its padding, and leaves style.fontSize set to that size.
 */
namespace Airport2015
{
	public class B2Font
	{
		private static int[] sizes = new int[]
		{
			72,
			64,
			48,
			32,
			24,
			20,
			18,
			16,
			14,
			12,
			8,
			6,
			4,
			2,
		};

		public static int Resize(UnityEngine.Rect rect, UnityEngine.GUIContent content, UnityEngine.GUIStyle style, UnityEngine.RectOffset padding = null)
		{
			int index = -1;
			bool isExceed = false;

			padding = (padding == null) ? new UnityEngine.RectOffset() : padding;
			rect.width  -= (padding.left + padding.right);
			rect.height -= (padding.top + padding.bottom);

			// With word wrap, only the wrapped height is tested against the rect; otherwise both
			// the unwrapped width and height must fit. If nothing fits, the loop stops at the last
			// entry, 2, and returns it.
			if (style.wordWrap)
			{
				do
				{
					index++;
					style.fontSize = sizes[index];

					isExceed = (style.CalcHeight(content, rect.width) > rect.height);
				} while (index < sizes.Length - 1 && isExceed);
			} else {
				do
				{
					index++;
					style.fontSize = sizes[index];

					isExceed = (style.CalcSize(content).x > rect.width || style.CalcSize(content).y > rect.height);
				}
				while (index < sizes.Length - 1 && isExceed);
			}
			
			return sizes[index];
		}
	}
}
