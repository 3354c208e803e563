/*
 * Runs a 3-2-1 countdown on a label before unpausing. LaunchResume shows 3 and plays the label's
 * tween. Each time the tween finishes, OnTweenFinished lowers the count and replays the tween.
 */
using UnityEngine;

public class ResumeGameController : MonoBehaviour {

    public UILabel ResumeLabel;

    float timer = 0.0f;
    public float TimeBeforeResume = 3.0f;
    int currentTime = 3;

	// Use this for initialization
	public void LaunchResume() 
    {

        currentTime = 3;
        ResumeLabel.text = currentTime.ToString();
        ResumeLabel.GetComponent<Collider>().enabled = true;
        gameObject.SetActive(true);
        ResumeLabel.GetComponent<UITweener>().ResetToBeginning();
        ResumeLabel.GetComponent<UITweener>().PlayForward();
	}

    void ResumeGame()
    {
        PauseManager.GetInstance.ResumeGame();
    }

    /// <summary>
    /// Expects three tween completions: 3 becomes 2, then 1, then 0. At 0 the game resumes, this
    /// object hides and the go animation starts.
    /// </summary>
    public void OnTweenFinished()
    {
        if (currentTime == 0)
        {
            gameObject.SetActive(false);
        }

        currentTime--;
        ResumeLabel.text = currentTime.ToString();
        if (currentTime == 0)
        {
            ResumeGame();
            gameObject.SetActive(false);
            UIManager.GetInstance.GoAnimUI.LaunchAnim();
        }
        else
        {
            ResumeLabel.GetComponent<UITweener>().ResetToBeginning();
            ResumeLabel.GetComponent<UITweener>().PlayForward();
        }
    }
}
