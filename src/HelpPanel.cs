/*
 * Fills the educate help dialog's four tip and four description labels from localized keys, then
 * runs the base dialog start; Close goes through the cancel path.
 */
using UnityEngine;

public class HelpPanel :BaseDialog {
       public      UILabel  Tip1;
       public      UILabel  Tip2;
       public      UILabel  Tip3;
       public      UILabel  Tip4;

       public UILabel  Desc1;
       public UILabel  Desc2;
       public UILabel  Desc3;
       public UILabel  Desc4;
      
    protected override void Start(){
        Tip1.text = Localization.instance.Get("EDUCATE_HELP_LABEL_1");
        Tip2.text = Localization.instance.Get("EDUCATE_HELP_LABEL_2");
        Tip3.text = Localization.instance.Get("EDUCATE_HELP_LABEL_3");
        Tip4.text = Localization.instance.Get("EDUCATE_HELP_LABEL_4");
        Desc1.text = Localization.instance.Get("EDUCATE_HELP_DESC_1");
        Desc2.text = Localization.instance.Get("EDUCATE_HELP_DESC_2");
        Desc3.text = Localization.instance.Get("EDUCATE_HELP_DESC_3");
        Desc4.text = Localization.instance.Get("EDUCATE_HELP_DESC_4");

        // Base setup runs only after all eight labels are filled.
        base.Start();
    }

    public void Close() {
        // Closing reuses the dialog's cancel handling.
        CancelClicked();
    }
}
