/*
 * Writes the five best stats of a BaseRank into their labels when Rank is assigned. A null value
 * is stored but leaves the labels as they were. There is no getter, so the stored value is read
 * only inside the setter.
 */
using UnityEngine;

public class RankUserInfo : MonoBehaviour {
    public UILabel weeklyBestLabel;
    public UILabel DeleteEnemyLabel;
    public UILabel ComboLabel;
    public UILabel DistanceLabel;
    public UILabel CardLabel;


    private BaseRank rank;

    public BaseRank Rank
    {
        set
        {
            rank = value;
            
            if (rank != null){
                weeklyBestLabel.text = rank.weeklyScore.ToString();
                DeleteEnemyLabel.text = rank.deleteEnemy.ToString();
                ComboLabel.text = rank.bestCombo.ToString();
                DistanceLabel.text = rank.bestDistance.ToString();
                CardLabel.text = rank.cardNum.ToString();
            }
           
        }
    }
}
