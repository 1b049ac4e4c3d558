/*
 * Sets up one stage button in the menu and takes its stage number from the GameObject name, such
 * as "Stage3". A stage opens only when the previous stage's score is above zero, and then its own
 * best score is shown as filled stars. If stage mode is off, the whole object is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageStatusController : MonoBehaviour
{
    public GameObject starObject;
    public Sprite[] starImages;
    private void Start()
    {
        if (GameManager.manager.config.isStgOn)
        {
            ShowButtons();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void ShowButtons()
    {
        Button b = gameObject.GetComponentInChildren<Button>();
        // The name must be "Stage" followed by a number from 1 to 6; other names make int.Parse or
        // the score lookup throw. Stage1 depends on slot 0.
        int s = int.Parse(gameObject.name.Replace("Stage", ""));

        if (GameManager.manager.GetScore(s - 1) > 0)
        {
            b.interactable = true;
            int score = GameManager.manager.GetScore(s);
            ShowStars(score);
        }
        else
        {
            b.interactable = false;
        }
    }
    
    private void ShowStars(int score)
    {
        foreach (Image i in starObject.GetComponentsInChildren<Image>(true))
        {
            // Images named Star1, Star2 and so on are lit when their number is at most the score;
            // for example, score 2 lights Star1 and Star2 and leaves Star3 empty. starImages[0] is
            // the empty sprite and starImages[1] the filled one.
            if (int.Parse(i.name.Replace("Star", "")) <= score)
            {
                i.sprite = starImages[1];
            }
            else
            {
                i.sprite = starImages[0];
            }
        }

        starObject.SetActive(true);
    }
}
