using UnityEngine;

namespace Common
{
	/// <summary>
	/// プレファブをインスタンス化した時のポジションをコントロール
	/// とか
	/// </summary>
	public static class PrefabController
	{
		/// <summary>
		/// プレハブのインスタンスに親を設定し、
		/// 親プレハブからのポジションを保持したまま設定する
		/// です
		/// </summary>
		/// <param name="prefabObject"></param>
		/// <param name="parentObject"></param>
		public static void SetParent(GameObject prefabObject, GameObject parentObject)
		{
			// Copy
			Vector3 localPosition = prefabObject.transform.localPosition;
			// Assigning transform.parent keeps world position, which would change the local
			// values. Saving and restoring them keeps the prefab's authored layout.
			Quaternion localRotation = prefabObject.transform.localRotation;
			Vector3 localScale = prefabObject.transform.localScale;

			// SetParent
			prefabObject.transform.parent = parentObject.transform;

			// Paste
			prefabObject.transform.localPosition = localPosition;
			prefabObject.transform.localRotation = localRotation;
			prefabObject.transform.localScale = localScale;
		}
	}
}
