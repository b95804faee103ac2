/*
 * Shows a seat's last table action as a badge. UpdateAction fills in the label, price and colour
 * from the matching preset, CollapseGameAction shrinks the badge to its icon, and ResetOnRestart
 * returns it to its cached position and hides it.
 */
using UnityEngine;

[System.Serializable]
public class PlayerAction
{
    public UILabel actionLabel;
    public UILabel priceLabel;
    public UI2DSprite sprite;
    public UI2DSprite spriteBg;
}

public class PlayerGameAction : MonoBehaviour
{
    public PlayerAction playerAction;
    private Vector3 initPos;

    void Start()
    {
        // Needs at least four presets, because the label starts with the text of the preset at
        // index 3.
        playerAction.actionLabel.text = GameManager.instance.playerActionsPreset.actionPresets[3].actionText;
    }

    public void UpdateAction(PhotonPlayerMove move)
    {
        ActionPreset preset = GameManager.instance.playerActionsPreset.GetActionData(move.actionType);
        Debug.Log("Showing Action : " + preset.actionType);
        // Fold and Check always show $ 0, whatever chips the move carries.
        if (Game.GetPlayerActionFromString(move.actionType) == PlayerActions.Fold || Game.GetPlayerActionFromString(move.actionType) == PlayerActions.Check)
        {
            playerAction.priceLabel.text = "$ " + 0; 
        }
        else
        {
            playerAction.priceLabel.text = "$ " + move.chips;
        }

        playerAction.actionLabel.text = preset.actionText;
        playerAction.sprite.color = preset.actionColor;
        // The background spans the price label's width plus 100 units of padding.
        playerAction.spriteBg.width = playerAction.priceLabel.width + 100; 
    }

    public void CollapseGameAction()
    {
        playerAction.spriteBg.width = playerAction.sprite.width;
        playerAction.priceLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stores only the local position, which ResetPosAndScale and ResetOnRestart return to. If this
    /// is never called, they return to the origin.
    /// </summary>
    public void CachePosAndScale()
    {
        initPos = transform.localPosition;
    }

    public void ResetPosAndScale()
    {
        transform.localPosition = initPos;
    }

    public void ResetOnRestart()
    {
        transform.localPosition = initPos;
        gameObject.SetActive(false);
    }
}
