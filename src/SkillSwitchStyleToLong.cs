/*
 * Switches the player's attack style to SEPARATED while the skill runs, then puts the earlier
 * style back.
 */
using UnityEngine;

public class SkillSwitchStyleToLong : ASkill
{	
	private AttackController.AttackStyle	savedStyle;

	public SkillSwitchStyleToLong(BaseCard cardInfo) : base(cardInfo)
	{
	}

	protected override void OnLaunchSkill(GameObject playerObject)
	{
		// Stored so OnStopSkill can restore it; stopping without a prior launch restores the
		// enum's default value.
		this.savedStyle = playerObject.GetComponent<AttackController>().CurrentStyle;
		playerObject.GetComponent<AttackController>().SetStyle(AttackController.AttackStyle.SEPARATED);
	}

	protected override void OnStopSkill(GameObject playerObject)
	{
		playerObject.GetComponent<AttackController>().SetStyle(this.savedStyle);
	}
}
