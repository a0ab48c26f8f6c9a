/*
 * The floor feedback panel. ShowRatings fills its text with the four questions, named after the
 * FloorFeedbackStat fields they fill, each with its current rating, the selected one marked.
 */
using _DataPersistance;
using UnityEngine.UI;

public class FeedbackSubmissionUiController : UiController<FeedbackSubmissionUiController>
{
    static readonly string[] Questions =
    {
        nameof(FloorFeedbackStat.OverallChallenge), nameof(FloorFeedbackStat.LayoutImpression),
        nameof(FloorFeedbackStat.EnemyChallege), nameof(FloorFeedbackStat.Fairness)
    };

    public Text RatingsText;

    public void ShowRatings(int[] ratings, int selected)
    {
        var lines = new string[ratings.Length];
        for (int i = 0; i < ratings.Length; i++)
            lines[i] = (i == selected ? "> " : "  ") + Questions[i] + ": " + ratings[i];
        RatingsText.text = string.Join("\n", lines);
    }
}
