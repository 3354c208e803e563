using UnityEngine;

/// <summary>
/// 合成月間メニューアイテムの管理クラス
/// </summary>
public class FuseMenuItem : MonoBehaviour
{
}
