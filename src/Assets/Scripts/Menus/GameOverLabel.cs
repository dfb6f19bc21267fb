using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

#if UNITY_ADS
using UnityEngine.Advertisements;
#endif

public class GameOverLabel : MonoBehaviour
{
    [SerializeField] private float TimeToChange = 0.7f;

    public int PriorityLevel;
    public Animation anim;
    [SerializeField]
    private Image uiImage;
    [SerializeField] private Image uiBackgroundImage;
    [SerializeField] private Text uiText;
    protected bool init;

    [SerializeField] private Color ActiveColor;
    [SerializeField] private Color InactiveColor;

    private bool active;
    private float timer;

    void Update ()
    {
        if (uiBackgroundImage != null)
        {
            if (timer <= Time.time)
            {
                AnimateButton (active);
                timer = Time.time + TimeToChange;
            }
        }
    }

    public virtual void AnimateButton (bool _active)
    {
        if (_active)
        {
            uiBackgroundImage.color = ActiveColor;
        }
        else
        {
            uiBackgroundImage.color = InactiveColor;
        }

        active = !_active;
    }

    public void Animate (bool _instant)
    {
        if (anim != null)
        {
            if (_instant)
                anim.Play ("LabelAnimation");
            else
                anim.Play ("LabelAnimationDelayed");
        }
    }

    public virtual void Init ()
    {

    }

    public virtual void Activate ()
    {
    }

    public virtual void OnButton ()
    {
        gameObject.SetActive (false);

        string logString = "about5.LabelPressed";
        Dictionary<string, object> logData = new Dictionary<string, object>
        {
            {"LabelName", uiText.text },
            {"GameMode", GameManager.Instance.currentLevel.currentGameplay.ToString("g") },
            {"Endless", GameManager.Instance.currentLevel.isendless },
            {"TotalCoins", GameManager.Instance.TotalCoins },
            {"PlayedGames", GameManager.Instance.PlayedGames },
            {"CurrentSessionScore", GameManager.Instance.ActualScore }
        };

        Analytics.CustomEvent(logString, logData);
    }

    public virtual bool IsAvailable ()
    {
        return false;
    }

    public virtual void Reset ()
    {

    }
}
