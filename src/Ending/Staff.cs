/*
 * Holds one staff entry: name, font size, interval, font number and colour text.
 */
namespace Ending
{
	/// <summary>
	/// Staff
	/// </summary>
	public struct Staff
	{
		public string name;
		public float fontSize;
		public float interval;
		public int fontNo;
		public string fontColor;
	}
}
