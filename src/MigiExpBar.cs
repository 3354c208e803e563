/*
 * Shows a Migy's name, level, experience bar and a preview of gained experience, tinting gains red
 * with NGUI color tags. SetExp fills everything in one call and records the two levels that IsLvUp
 * compares.
 */
using UnityEngine;

public class MigiExpBar : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel LvLabel;
    public UILabel ExpLabel;
    public UILabel GainedExpContent;
    public UILabel LvIsMaxLabel;

    public UISlider ExpBar;
    public UISlider ExpPlusBar;
    public UILabel NoLabel;

    private int _lv;

    private int lvplus;

    //対象かどうか
    public bool IsLvUp()
    {
        // Both levels are 0 before any SetExp call, so it returns false then.
        return lvplus > _lv;
    }

    public void SetExp(string proname, int lv, int exp, int expplus, string no)
    {
        _lv = lv;
        //名前
        NameLabel.text = proname;

        //レベル
        LvLabel.text = lv.ToString();

        //MAXならLv→レベルがMAX表記にする。
        if (exp >= KjUser.GetMigiExpLimit())
        {
            LvLabel.gameObject.SetActive(false);
            LvIsMaxLabel.gameObject.SetActive(true);
        }
        else
        {
            LvLabel.gameObject.SetActive(true);
            LvIsMaxLabel.gameObject.SetActive(false);
        }

        //バー
        ExpBar.value = KjUser.GetMigiExpPercent(lv, exp);

        //アニメーションで無いようなら、最初からセットしてしまう
        if (ExpPlusBar)
            ExpPlusBar.value = KjUser.GetMigiExpPercent(lv, exp + expplus);

        if (GainedExpContent)
        {
            GainedExpContent.text = "[FFFFFF]+" + expplus;
            GainedExpContent.gameObject.SetActive(expplus > 0);
        }

        // Level after adding the gained experience to the current one.
        lvplus = KjUser.GetMigiLvFromExp(lv, exp + expplus);

        //レベル
        if (LvLabel)
        {
            //+の部分の色を変えておく
            LvLabel.text = lvplus > lv ? "[EA1742]" + lv + (string.Format("+{0}", lvplus - lv)) : "[FFFFFF]" + lv;
        }

        //Noの更新
        if (NoLabel)
        {
            //+の部分の色を変えておく
            NoLabel.text = lvplus > lv ? "[EA1742]" + no : "[FFFFFF]" + no;
        }

        //経験値
        if (ExpLabel)
            ExpLabel.text = string.Format("{0}/{1}", KjUser.GetMigiExp(lv, exp), KjUser.GetMigiExpMax(lv));
    }
}
