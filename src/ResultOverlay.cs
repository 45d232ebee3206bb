using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultOverlay : GameOverlay
{
    [SerializeField]
    private GameObject newHighScoreBadge;

    // SCORE
    [SerializeField]
    private TextMeshProUGUI scoreAmount;
    [SerializeField]
    private TextMeshProUGUI bestScoreAmount;

    [SerializeField]
    private Button homeButton;
    [SerializeField]
    private Button characterSelectButton;
    [SerializeField]
    private Button restartButton;

    private void Start()
    {
        // The badge starts hidden; ShowResults shows it for a new best.
        newHighScoreBadge.SetActive(false);
        restartButton.onClick.AddListener(() =>
        {
            BAudioManager.Instance.CreateAndPlayAudio(GameManager.Instance.ButtonForwardClip);
            GameManager.Instance.Restart();
        });
        homeButton.onClick.AddListener(GameManager.Instance.ReturnToTitle);
        characterSelectButton.onClick.AddListener(GameManager.Instance.CharacterSelect);
        setInitialPositions();
    }

    public void ShowResults(int _score, int _bestScore)
    {
        // The overlay is activated before the labels are written.
        SetActive(true);
        scoreAmount.text = GameManager.FormatScore(_score);
        // Shown as "Best: " followed by the value from GameManager.FormatScore.
        bestScoreAmount.text = "Best: " + GameManager.FormatScore(_bestScore);
        // GameManager saves a new best before this call, so the score then equals the best.
        newHighScoreBadge.SetActive(_score > 0 && _score == _bestScore);
    }
}
