/*
 * Button that shows a card view type's name and reports that type when clicked.
 */
using UnityEngine;

public class ViewButton : MonoBehaviour {
    private CardViewType vtype;

    public UILabel NameLabel;

    public CardViewType ViewType {
        set {
            vtype = value;
            NameLabel.text = BaseCard.GetViewTypeName(vtype) + Localization.instance.Get("VIEW_ORDER_SUFFIX");
        }
    }

    void OnClick() {
        // Looks up the nearest ChangeCardViewDialog among its parents on each click.
        GetComponentInParent<ChangeCardViewDialog>().ClickViewButton(vtype);
    }
	
}
