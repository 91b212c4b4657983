/*
 * Fades the top and bottom "more content" indicators of a vertical scroll view. Awake makes every
 * graphic under both indicators transparent. Each GUI call then sets their alpha from the scroll
 * position, and both stay hidden when the content fits the viewport or has no children.
 */
using UnityEngine;
using UnityEngine.UI;


public class ScrollViewIndicator : MonoBehaviour
{
    [SerializeField] ScrollRect scroll;
    [SerializeField] GameObject topBounce;
    [SerializeField] GameObject bottomBounce;

    private MaskableGraphic[] topGraphics;
    private MaskableGraphic[] botGraphics;

    void Awake()
    {
        topGraphics = topBounce.GetComponentsInChildren<MaskableGraphic>();
        botGraphics = bottomBounce.GetComponentsInChildren<MaskableGraphic>();

        // Iterate them all and turn off alpha
        for (int i = 0; i < topGraphics.Length; i++)
        {
            var graph = topGraphics[i];
            var col = graph.color;
            col.a = 0f;
            graph.color = col;
        }
        for (int i = 0; i < botGraphics.Length; i++)
        {
            var graph = botGraphics[i];
            var col = graph.color;
            col.a = 0f;
            graph.color = col;
        }
    }

    void OnGUI()
    {
        float topNum;
        float bottomNum;
        
        // verticalNormalizedPosition is 1 at the top and 0 at the bottom; at 0.25 topNum is 0.25
        // and bottomNum 0.75.
        topNum = scroll.verticalNormalizedPosition;
        bottomNum = 1f - scroll.verticalNormalizedPosition;

        // No scrolling is possible when the content is no taller than the viewport, so both
        // indicators are hidden.
        if(scroll.content.sizeDelta.y <= scroll.viewport.rect.height
            || scroll.content.childCount == 0)
        {
            topNum = 0f;
            bottomNum = 0f;
        }

        // The values are crossed on purpose: the top indicator uses bottomNum, so at the very top
        // (position 1) it is invisible and the bottom one is fully shown.
        for (int i = 0; i < topGraphics.Length; i++)
        {
            var graph = topGraphics[i];
            var col = graph.color;
            col.a = bottomNum;
            graph.color = col;
        }
        for (int i = 0; i < botGraphics.Length; i++)
        {
            var graph = botGraphics[i];
            var col = graph.color;
            col.a = topNum;
            graph.color = col;
        }
    }
}
