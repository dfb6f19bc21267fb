using UnityEngine;

// The ball dropping through the basket scores once: a perfect when the rim was not touched first.
public class BasketScript : MonoBehaviour
{
    private bool rimTouched;
    private bool scored;

    public void OnRimTouch(GameObject _ball)
    {
        rimTouched = true;
    }

    private void OnTriggerEnter2D(Collider2D _other)
    {
        PlayerManager _players = GameManager.Instance != null ? GameManager.Instance.playerManager : null;
        DefaultPlayer _shooter = _players != null ? _players.currentPlayer as DefaultPlayer : null;

        // A shot tapped from inside the three-point zone doesn't count.
        if (scored || _other.tag != "ball" || (_shooter != null && !_shooter.canScore))
        {
            return;
        }

        scored = true;
        bool _perfect = !rimTouched;
        EventManager.Instance.SendPlayerPerfect(_perfect);

        if (_perfect && _players != null)
        {
            GameManager.Instance.audioManager.PlayPerfectShot();
            EventManager.Instance.SendOnRimExplode(transform.position, _players.GetPlayerSkin(_players.currentSkin).rimExplosionTexture);
        }

        EventManager.Instance.SendPlayerCoinEvent(_players != null ? _players.coinMultiplier : 1);
    }
}
