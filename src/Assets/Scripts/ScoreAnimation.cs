/*
 * Counts a text up from one score to a higher one, one number per wait; a new call stops any count
 * still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreAnimation : MonoBehaviour {
    private float minDelay = 0.03f;
    private float timeDist;
    private float timeDelay = 0.05f;

    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Animation anim;

    private Coroutine increaseAnimation;

    private void Awake() {
        timeDist = timeDelay - minDelay;
    }

    public void IncreaseScore(int _from, int _to) {
        // An equal or lower target is ignored and the text is left as it is.
        if (_from < _to) {
            if (increaseAnimation != null) StopCoroutine(increaseAnimation);
            increaseAnimation = StartCoroutine(StartIncreaseAnimation(_from, _to));
        }
    }

    private IEnumerator StartIncreaseAnimation(int _from, int _to) {
        float _currentTime = minDelay;
        float _difference = _to - _from;
        for (int i = _from; i <= _to; i++) {
            // The wait grows linearly from 0 to 0.05 s. From 0 to 10, i 0 waits 0, i 5 waits 0.025
            // and i 10 waits 0.05.
            _currentTime = timeDelay - ((_to - i) / _difference * (timeDist + minDelay));
            scoreText.text = i.ToString();
            yield return new WaitForSeconds(_currentTime);
        }
    }
}
