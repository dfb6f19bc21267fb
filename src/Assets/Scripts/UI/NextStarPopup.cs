/*
 * Shows a popup with the player's current star count, an animation for that star, and the score
 * needed for the next one. ModData opens it after a new endless best, passing the saved stars, the
 * best score and the next limit.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextStarPopup : MenuPopup
{
    [SerializeField]
    Text title;
    [SerializeField]
    Text info;

    [SerializeField]
    Text currentScoreText;
    [SerializeField]
    Text nextScoreText;
    

    [SerializeField]
    GameObject oneStar;
    [SerializeField]
    GameObject secondStar;
    [SerializeField]
    GameObject thridStar;
    [SerializeField]
    GameObject thirdStarContainer;

    [SerializeField]
    Animation firstStarAnimation;
    [SerializeField]
    Animation secondStarAnimation;
    [SerializeField]
    Animation thirdStartAnimation;

    bool waitAnimStarted;
    

    public void OpenPopup(int currentStars,int _currentPoints,int _nextPoints)
    {
        // Set before the switch; with three stars the text is hidden, so the Int32.MaxValue passed
        // for that case is never seen.
        nextScoreText.text = "NEXT STAR AT SCORE " + _nextPoints;
        GameManager.Instance.audioManager.PlayNextStarPopupSound();
        Debug.Log(currentStars);

        // One to three stars each show one icon and play its animation; three stars also hides the
        // next-score line and shows the third-star container.
        switch (currentStars)
        {
            case 1:
                nextScoreText.gameObject.SetActive(true);
                thirdStarContainer.SetActive(false);
                oneStar.SetActive(true);
                secondStar.SetActive(false);
                thridStar.SetActive(false);
                firstStarAnimation.Play();
                break;
            case 2:
                nextScoreText.gameObject.SetActive(true);
                thirdStarContainer.SetActive(false);
                oneStar.SetActive(false);
                secondStar.SetActive(true);
                thridStar.SetActive(false);
                secondStarAnimation.Play();
                break;
            case 3:
                nextScoreText.gameObject.SetActive(false);
                thirdStarContainer.SetActive(true);
                oneStar.SetActive(false);
                secondStar.SetActive(false);
                thridStar.SetActive(true);
                thirdStartAnimation.Play();
                break;
            // Any other count hides the icons only, leaving the next-score line and container as
            // they were and playing no animation.
            default: oneStar.SetActive(false);
                secondStar.SetActive(false);
                thridStar.SetActive(false);
                break;
        }

        Open();      
    }

    public void ClosePopup()
    {
        Close();
    }

    public void PlaySound()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
