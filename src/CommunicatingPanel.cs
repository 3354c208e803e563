/*
 * Lazily creates a single shared communicating overlay and parents it under the UI camera, or
 * under the first UIRoot if there is no camera. It tints the overlay's click-blocking child with
 * the chosen alpha. Deactivating destroys the overlay, so the next activation builds a fresh one.
 */
using UnityEngine;

public static class CommunicatingPanel {

	public enum ALPHA_MODE { ALPHA_NONE = 0, ALPHA_DEFAULT = 178, ALPHA_BLACK = 255, ALPHA_178 = ALPHA_DEFAULT, ALPHA_255 = ALPHA_BLACK, };
	static GameObject panel = null;

	public static ALPHA_MODE CurrentAlphaMode {
		get; private set;
	}

	public static bool IsActive () {
		if (panel == null) {
			return false;
		}

		return panel.activeSelf;
	}

	public static void SetPanelActive(bool active, ALPHA_MODE alpha=ALPHA_MODE.ALPHA_DEFAULT) {
		DebugHelper.Log ("SetPanelActive " + active);

		// While a confirm dialog is open, every call is ignored, deactivation included.
		if (KjConfirmDialog.DialogOpend) return;

		if (active && panel == null) {

			panel = (GameObject)GameObject.Instantiate (AssetLoader.LoadAsset("Prefabs/NowCommunicatingPanel", true));

			Transform uiCameraTransform = UICamera.mainCamera != null ? UICamera.mainCamera.transform : null;
			if (uiCameraTransform == null ) {
				uiCameraTransform = UIRoot.list.Count > 0 ? UIRoot.list[0].transform : null;
			}

			if (uiCameraTransform != null) {
				panel.transform.parent = uiCameraTransform;
				panel.transform.localScale = Vector3.one;
			}
		}

		if (panel != null) {
			panel.SetActive(active);

			CurrentAlphaMode = alpha;
			// The enum value is an 8-bit alpha, so ALPHA_DEFAULT gives 178/255, about 0.70
			// opacity.
			panel.transform.FindChild("ClickCache").GetComponent<UIWidget>().color = new Color(0, 0, 0, ((int)alpha)/255f);

			if (!active) {
				GameObject.Destroy(panel);
				panel = null;
			}
		}
	}
}
