/*
 * Anchors this object's UIPanel with the four margins to Target, or else to the nearest parent
 * panel, then resets the scroll view and disables itself.
 */
using UnityEngine;

namespace Common
{
	/// <summary>
	/// ScrollViewをリサイズするときにくっつくようになります
	/// Execute関数を呼ぶと強制的にくっつく
	/// </summary>
	public class ScrollViewAnchorHelper : MonoBehaviour
	{
		public int Left = 0;
		public int Right = 0;
		public int Bottom = 0;
		public int Top = 0;

		public GameObject Target;

		void Start()
		{
			Execute();
		}

		[ContextMenu("Execute")]
		public void Execute()
		{
			// リサイズしたいオブジェクトがあれば
			// くっつくぞ
			if (Target)
			{
				GetComponent<UIPanel>().SetAnchor(Target, Left, Bottom, Right, Top);
			}
			// 無ければ親について
			else
			{
				// Index 0 is this object's own panel, so index 1 is the closest ancestor panel;
				// one must exist.
				var parents = this.gameObject.GetComponentsInParent<UIPanel>();
				GetComponent<UIPanel>().SetAnchor(
					parents[1].gameObject,
					Left,
					Bottom,
					Right,
					Top);
			}

			gameObject.GetComponent<UIScrollView>().ResetPosition();

			enabled = false;
		}
	}
}
