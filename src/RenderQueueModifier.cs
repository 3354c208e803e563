/*
 * Each physics step, copies the target widget's draw-call render queue onto every child renderer's
 * material, offset so they draw just after (FRONT) or just before (BACK) the widget.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour {
  public enum RenderType {
    FRONT,
    BACK,
  }
  public UIWidget TargetWidget;
  public RenderType RType;

  int lastqueue;

	void FixedUpdate () {
    Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
    if (TargetWidget == null || TargetWidget.drawCall == null || renderers == null)
      return;

    int queue = TargetWidget.drawCall.renderQueue;

    // 値のモジュレーション
    queue = queue + ((RType == RenderType.FRONT) ? 1 : -1);
      lastqueue = queue;
    // 値の適用
    foreach (Renderer r in renderers) {
      r.material.renderQueue = lastqueue;
    }
	}
}
