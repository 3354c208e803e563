/*
 * Builds the player's 3D model under this object in Awake. It loads a prefab from
 * Prefabs/Models/Player/ named by ModelName, or by the current quest's character model when that
 * is set. It then spawns the prefab as a child with identity local position, rotation and scale,
 * and points every IK animator's right hand at IKTarget.
 */
using UnityEngine;

/// <summary>
/// タイトルとバトルで生成。3D部分を集約する。
/// </summary>
public class PlayerModelGenerator : MonoBehaviour
{
    public TweenMeshAlpha ShortRangeWeapon;
    public RopeRendererController RopeRenderer;
    public string ModelName=string.Empty;

    public Transform IKTarget;
    public ModelHelper ModelHelper { get; private set; }

    public GameObject Model
    {
        get;
        private set;
    }

    void Awake()
    {
        string path = "Prefabs/Models/Player/" + ModelName;

        //特殊モデルが割り当てられている場合その分かえる
        string specialModel = KjUser.CurrentQuest.characterModel;
        if (!string.IsNullOrEmpty(specialModel))
        {
            ModelName = specialModel;
            path = "Prefabs/Models/Player/" + ModelName;
        }

        GameObject model = AssetLoader.LoadAsset<GameObject>(path, true);
        // If loading fails, Model and ModelHelper stay null.
        if (model != null)
        {
            Model = Instantiate(model) as GameObject;
            Model.transform.parent = transform;

            Model.transform.localPosition = Vector3.zero;
            Model.transform.localRotation = Quaternion.identity;
            Model.transform.localScale = Vector3.one;
            ModelHelper = Model.GetComponent<ModelHelper>();

            foreach (IKAnimator IK in ModelHelper.IKAnimators)
            {
                IK.rightHandObj = IKTarget;
            }
        }
    }
}
