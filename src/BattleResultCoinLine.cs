/*
 * Holds label and icon references for one coin line.
 */
using UnityEngine;

public class BattleResultCoinLine : MonoBehaviour
{
    public UILabel NameLabel, ValueLabel;
    public UISprite IconSprite;
}
