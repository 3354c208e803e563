/*
 * Shows a BaseMigy's attack style name, fight point and type sprites on NGUI widgets, with an
 * outline toggled for selection.
 */
using System;
using UnityEngine;

public class MigyType : MonoBehaviour {
  public UISprite MigyImage;
  public UISprite MigyTypeImage;
  public UISprite Outer;
  public UILabel FightPointLabel;
  public UILabel TypeLabel;

  public Action Selected;

  private BaseMigy migy;
  /// <summary>
  /// プロパティ BaseMigy型 migy
  /// </summary>
  public BaseMigy Migy
  {
    get
    {
      return migy;
    }
    set
    {
      migy = value;
      TypeLabel.text = migy.GetAttackStyleName();
      FightPointLabel.text = migy.GetFightPoint().ToString ();
      // AttackStyle 0 gives the sprites "type01" and "type01_txt"; D2 pads the one-based number to
      // two digits.
      MigyImage.spriteName = string.Format("type{0:D2}", (int)migy.AttackStyle + 1);
      MigyTypeImage.spriteName = string.Format("type{0:D2}{1}", (int)migy.AttackStyle + 1, "_txt");
    }
  }

  /// <summary>
  /// プロパティ bool型 isSelected
  /// </summary>
  public bool IsSelected
  {
    set
    {
      // Write-only; true shows the outline.
      Outer.gameObject.SetActive(value);
    }
  }

  void OnClick() {
  }

  // Use this for initialization
  void Start () {
	
	}

  void OnDestroy() {
  }
}
