/*
 * Each LateUpdate places this renderer's object at a viewport point ZPos units in front of a
 * camera and lifts it as the camera rises. It scales the object so its height covers ScreenRatio
 * of the visible view, with width set by the texture's aspect, and turns it to face the way the
 * camera faces. Start caches the transforms, and the first LateUpdate only finds the camera's
 * CameraFollowRunner, so placement begins on the next frame.
 */
using UnityEngine;

/**
 * 画像サイズをカメラの視野と比率を調整する
 */
#region Sample
/**
 * 変数の設定方法
 * ZPos カメラからの距離を示す
 * ViewportPos カメラのViewポートの原点は(0,0)から(1,1)の範囲
 * ScreenRatio 対象物の大きさがスクリーンの何割になるかを示す
 * PosOffset 補正するための座標
 * RotationOffset 補正するための回転角度
 * ScaleFactor 補正するためのスケーラー
*/
#endregion

public class ResizeToScreen : MonoBehaviour
{
    #region const/variable

    public Camera Camera = null;
    /// <summary>
    /// Units the object rises per unit the camera climbs above CameraFollowRunner.MinYOffset.
    /// </summary>
    public float CameraPosFactor;

    private bool isInit;
    private Transform localTransform;
    private Transform CameraTransform;
    private CameraFollowRunner CameraRunner;
    /// <summary>
    /// When set, UpdateY switches off after the first placement, so Y is frozen from then on.
    /// </summary>
    public bool autoDeactivateYUpdate;

    public Vector3 RotationOffset = Vector3.zero;
    /// <summary>
    /// Distance from the camera along its view; kept at least 0.01 past the near clip plane.
    /// </summary>
    public float ZPos = 1;
    /// <summary>
    /// Viewport space runs from (0, 0) at the bottom left to (1, 1) at the top right.
    /// </summary>
    public Vector2 ViewportPos = Vector2.zero;
    public float ScreenRatio = 0.4f;//陸写のサイズはスクリーンの長さの40%にする
    public float ScaleFactor = 1;

    private Renderer localRenderer;
    private float usingRatio = 1;

    public Vector3 PosOffset = Vector3.zero;
    public bool UpdateY = true;
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        if (Camera == null)
        {
            Camera = Camera.main;
        }

        CameraTransform = Camera.transform;
        localRenderer = renderer;
        localTransform = transform;
        usingRatio = ScreenRatio;
    }

    private void init()
    {
        // isInit is set only once a camera exists, so LateUpdate keeps retrying until one does.
        if (Camera == null)
        {
            Camera = Camera.main;
        }
        else
        {
            if(Camera)
            {
                CameraRunner = Camera.GetComponent<CameraFollowRunner>();
                isInit = true;
            }
        }
    }

    /**
     * 位置とスケールの更新はLateUpdateで行う
     */
    private void LateUpdate()
    {
        // The frame that initializes does no placement.
        if (isInit == false)
        {
            init();
            return;
        }

        // 描画していなければ処理しない
        if (localRenderer.enabled == false)
        {
            return;
        }

        usingRatio = ScreenRatio;
        // Width over height of the main texture; a 512 by 256 texture gives 2, so the object is
        // twice as wide as tall.
        float aspect = (float)localRenderer.material.mainTexture.width / (float)localRenderer.material.mainTexture.height;

        //Mathf.Maxは渡された変数リストからの最大値を算出する
        ZPos = Mathf.Max(ZPos, Camera.nearClipPlane + 0.01f);
        // Uses the ZPos clamped just above, so the point never falls inside the near clip plane.
        Vector3 pos = Camera.ViewportToWorldPoint(new Vector3(ViewportPos.x, ViewportPos.y, ZPos));

        //Offsetを加えて位置を決める
        Vector3 newPos = pos + PosOffset;
        // With UpdateY off the object keeps its current world Y instead of following the viewport
        // point.
        newPos.y = (UpdateY) ? newPos.y : localTransform.position.y;

        // Lifts the image by CameraPosFactor per unit the camera rises above MinYOffset; a camera
        // below that gives no shift, and a height kept fixed (UpdateY off) is not lifted again.
        float camOffset = CameraTransform.position.y - CameraRunner.MinYOffset;
        camOffset = Mathf.Max(0, camOffset);
        // For example, a camera 2 units above MinYOffset with CameraPosFactor 0.5 lifts the object
        // by 1.
        newPos.y += (UpdateY) ? camOffset * CameraPosFactor : 0;

        localTransform.position = newPos;

        //視野に合わせたスケーラーの取得
        float xScale = 0;
        if (!Camera.isOrthoGraphic)
        {
            // Visible height at distance ZPos is 2·ZPos·tan(fov/2); a 60-degree view at ZPos 1
            // with ratio 0.4 gives about 0.46.
            xScale = Mathf.Tan(Camera.fieldOfView * Mathf.Deg2Rad * 0.5f) * ZPos * 2 * usingRatio;
        }
        else
        {
            // An orthographic view is 2·orthographicSize high at any distance, so ZPos plays no
            // part here.
            xScale = Camera.orthographicSize * 2 * usingRatio;
        }

        //scaleを縦横に変化させるスケーラー
        localTransform.localScale = new Vector3(xScale * aspect, xScale, xScale) * ScaleFactor;

        //カメラの向きを向く
        localTransform.forward = CameraTransform.forward;
        // Applied after facing the camera, as a rotation in the object's own axes.
        localTransform.Rotate(RotationOffset);

        //not update
        if(autoDeactivateYUpdate)
        {
            // Cleared only after this frame has placed the object with UpdateY still on.
            UpdateY = false;
        }
    }
    #endregion
}
