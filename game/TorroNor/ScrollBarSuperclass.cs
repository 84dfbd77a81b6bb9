using UnityEngine;

namespace TorroNor
{
	/// <summary>
	/// A vertical scroll bar drawn by its ComponentGroup or AnimatedComponentGroup, which reads these
	/// values and stores the scrolled value back.
	/// </summary>
	public class ScrollBarSuperclass : TreeItem
	{
		public float scrollBarValue;
		public float size;
		public float topValue;
		public float bottomValue;

		public Rect containingBox
		{
			get { return getItem("rect", TreeItem.CreationMode.CreateIfNotExist).Value.Rect; }
		}
	}
}
