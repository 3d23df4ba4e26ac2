/*
 * Each frame copies the ScoreComponent value into the TextMeshPro text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using Unity.Entities;
using TMPro;

public class ScoreUpdateSystem : ComponentSystem
{
    private struct ScoreTexts
    {
       public readonly int Length;
       public ComponentArray<TextMeshProUGUI> Texts;
       public ComponentArray<ScoreComponent> ScoreComponents;
    }

    [Inject] private ScoreTexts scoreTexts;

    protected override void OnUpdate()
    {
        for (int i = 0; i < scoreTexts.Length; i++)
        {
            // Only objects carrying both components are included, so a score on an object without
            // a text is not shown here.
            scoreTexts.Texts[i].text = scoreTexts.ScoreComponents[i].Score.ToString();
        }
    }
}
