using UnityEngine;
using UnityEngine.UI;
using Unity.Entities;
using TMPro;

public class ScoreUpdateSystem : ComponentSystem
{
    private struct Filter
    {
       public readonly int Length;
       public ComponentArray<TextMeshProUGUI> Texts;
       public ComponentArray<ScoreComponent> ScoreComponents;
    }

    [Inject] private Filter text;

    protected override void OnUpdate()
    {
        for (int i = 0; i < text.Length; i++)
        {
            // Each text shows the score component on the same entity.
            text.Texts[i].text = text.ScoreComponents[i].Score.ToString();
        }
    }
}
