/*
 * Keeps one shared dialog window in a static field. The first ActivateDialog call loads the prefab
 * and parents it under the UI camera; later calls reuse and re-show it, and the OK button hides
 * it. OnDestroy clears the field so the next call creates a fresh window.
 */
using UnityEngine;

public class GenericDialogWindow : MonoBehaviour
{

    public UILabel TextLabel;

    static GameObject dialogObj = null;

    private void OnDestroy()
    {
        dialogObj = null;
    }

    public static void ActivateDialog(string text)
    {
        if (dialogObj == null)
        {
            dialogObj = Instantiate(AssetLoader.LoadAsset("Prefabs/GenericDialogWindow", true)) as GameObject;
            dialogObj.transform.parent = UICamera.mainCamera.transform;
            // The scale is reset after reparenting under the camera so the window keeps its prefab
            // size.
            dialogObj.transform.localScale = Vector3.one;
        }

        if (dialogObj != null)
        {
            dialogObj.SetActive(true);
            dialogObj.GetComponent<GenericDialogWindow>().TextLabel.text = text;
        }
    }

    public static void DeactivateDialog()
    {
        if (dialogObj != null)
        {
            dialogObj.SetActive(false);
        }
    }

    public void OnOKButtonClicked()
    {
        // A window not created through ActivateDialog adopts itself here, so DeactivateDialog can
        // hide it.
        if (dialogObj == null)
        {
            dialogObj = gameObject;
        }
        DeactivateDialog();
    }

} //GenericDialogWindow
