/*
 * Builds the invite list with one row per Facebook friend entry held by PlayFabManager. Each row
 * is given that friend's IDs and started through Init. The panel starts hidden and is toggled by
 * ShowInvitePanel and HideInvitePanel.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class UIInviteToGamePanel : MonoBehaviour
{
    public GameObject invitePanel;
    public GameObject inviteItemPrefab;
    public UIScrollView scrollView;
    public UIGrid grid;

    List<UIInviteToGameItem> inviteItems = new List<UIInviteToGameItem>();

    void Awake()
    {
        HideInvitePanel();
    }

    public void ShowInvitePanel()
    {
        invitePanel.SetActive(true);
    }

    public void HideInvitePanel()
    {
        invitePanel.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        //Init Ui
        for (int i = 0; i < PlayFabManager.instance.facebookFriendsData.Count; i++)
        {
            // All rows are created first so the grid can lay them out in one pass.
            GameObject go = NGUITools.AddChild(grid.gameObject, inviteItemPrefab);
            inviteItems.Add(go.GetComponent<UIInviteToGameItem>());
        }

        grid.Reposition();

        //Populate data
        var itemNum = 0;
        foreach (KeyValuePair<string, string> entry in PlayFabManager.instance.facebookFriendsData)
        {
            // Rows are filled in the dictionary's enumeration order; the key is the Facebook ID
            // and the value the PlayFab ID.
            inviteItems[itemNum].inviteToGameItem = new InviteToGameItem(entry.Key, entry.Value);
            inviteItems[itemNum].Init();
            itemNum++;
        }
    }
}
