using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A spawn slot. Pressing it starts dragging the piece it holds.
/// </summary>
public class ButtonSpawn : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (GameManager.Ins.GetGameState() == GameState.Play && transform.childCount != 0)
        {
            GameManager.Ins.StartMovingBlock(transform.GetChild(0));
        }
    }
}
