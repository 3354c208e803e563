/*
 * Shows the free-run quest's stamina cost and can load the Ranking scene, first storing the
 * current scene in RankingInitializer.LastScene.
 */
using UnityEngine;

public class FreeRunPanel : MonoBehaviour
{
	public UISprite ToButton;

	public UILabel StaminaLabel;

	private void Start()
	{
		StaminaLabel.text = KjUser.FreeRunQuest.required_stamina.ToString();
	}

	private void OpenRanking()
	{
		RankingInitializer.LastScene = Application.loadedLevelName;
		ScreenTransition.LoadLevel("Ranking");
	}
}
