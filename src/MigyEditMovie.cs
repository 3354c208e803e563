using UnityEngine;

/// <summary>
/// The educate result: the cards that were fed, Migi's ability levels before, the level-up notice
/// when any level rose (its end calls SetState(30)), then the levels after and the back button to
/// the educate screen.
/// </summary>
public class MigyEditMovie : MonoBehaviour
{
	// Strength, vitality, agility, dexterity, intelligence, luck.
	public UILabel[] LvLabels;
	public UserCard[] Cards;
	public GameObject LevelUp;
	public GameObject BackButton;
	// How long the levels before are shown.
	public float ShowTime = 1f;

	int state;
	float stateTime;

	public void SetState(int newState)
	{
		state = newState;
		stateTime = 0f;
	}

	void Start()
	{
		for (int i = 0; i < Cards.Length; i++)
		{
			Cards[i].Card = i < EducateInitializer.FuseCards.Count ? EducateInitializer.FuseCards[i] : null;
		}
		ShowLevels(EducateInitializer.OriginMigi);
		LevelUp.SetActive(false);
		BackButton.SetActive(false);
		SetState(10);
	}

	void Update()
	{
		stateTime += Time.deltaTime;
		switch (state)
		{
		case 10:
			if (stateTime >= ShowTime)
			{
				if (LevelRose(EducateInitializer.OriginMigi, KjUser.User.Migy))
				{
					KjSoundMaster.GameClear();
					LevelUp.SetActive(true);
					SetState(20);
				}
				else
				{
					SetState(30);
				}
			}
			break;
		case 30:
			ShowLevels(KjUser.User.Migy);
			BackButton.SetActive(true);
			SetState(40);
			break;
		}
	}

	static bool LevelRose(BaseMigy before, BaseMigy after)
	{
		int[] from = before.Levels;
		int[] to = after.Levels;
		for (int i = 0; i < from.Length; i++)
		{
			if (to[i] > from[i])
			{
				return true;
			}
		}
		return false;
	}

	void ShowLevels(BaseMigy migy)
	{
		int[] levels = migy.Levels;
		for (int i = 0; i < LvLabels.Length; i++)
		{
			LvLabels[i].text = levels[i].ToString();
		}
	}

	// NGUI handler.
	void BackButtonClick()
	{
		KjSoundMaster.CloseMenu();
		ScreenTransition.LoadLevel("Educate", 0.5f);
	}
}
