/*
 * Animates one slot column. While canSpin is set it scrolls the view each frame, and otherwise it
 * keeps recentering on a child so the column rests on one symbol for SlotCenterItem to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotColumn : MonoBehaviour
{
    public UIScrollView scrollView;
    public UICenterOnChild uiCenterOnChild;
    public List<SlotItem> slotItems = new List<SlotItem>();

    public SlotCenterItem slotCenterItem;

    [HideInInspector]
    public bool canSpin = false;

    // Use this for initialization
    void Start()
    {
        canSpin = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (canSpin)
        {
            scrollView.Scroll(1.0f);
        }
        else
        {
            uiCenterOnChild.Recenter();
        }
    }
}
