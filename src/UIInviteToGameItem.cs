/*
 * Represents one friend row in the game-invite list, with InviteToGameItem carrying the friend's
 * Facebook and PlayFab IDs. On enable the row fetches the friend's profile picture and name from
 * Facebook. Init, called once the IDs are set, looks up the friend's stored push ID in PlayFab
 * user data. Invite sends a room invite to that push ID and shows the outcome on the button label.
 */
using UnityEngine;
using System;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

[System.Serializable]
public class InviteToGameItem{
    public string facebookUserID;
    public string playFabID;

    public InviteToGameItem(string facebookUserID, string playFabID){
        this.facebookUserID = facebookUserID;
        this.playFabID = playFabID;
    }
}

public class UIInviteToGameItem : MonoBehaviour
{
    public UITexture profileSprite;
    public GameObject loader;
    public UILabel nameLabel;
    public UILabel buttonLabel;

    [HideInInspector]
    public InviteToGameItem inviteToGameItem;

    /// <summary>
    /// Set only when the picture arrives; until then, each enable requests the picture and name
    /// again.
    /// </summary>
    bool dataLoaded;
    string oneSignalPushID;
    string userName;
    bool invited;



    void OnEnable()
    {
        if (!dataLoaded)
        {
            var url = "https://graph.facebook.com/" + inviteToGameItem.facebookUserID + "/picture?width=50&height=50";

            StartCoroutine(FacebookManager.instance.LoadImage(url, LoadPictureCallback));

            loader.SetActive(true);
            nameLabel.text = "Please Wait";
            GetUserNameFromID();
        }

        buttonLabel.text = "Invite";
        // Re-enabling the row resets it, so the friend can be invited again.
        invited = false;
    }

    public void Init()
    {
        GetOneSignalIDFromPlayFabID(inviteToGameItem.playFabID);
    }

    void LoadPictureCallback(Texture2D texture)
    {
        loader.SetActive(false);
        profileSprite.mainTexture = texture;
        dataLoaded = true;
    }

    void GetUserNameFromID()
    {
        FacebookManager.instance.GetUserNameFromID(inviteToGameItem.facebookUserID, GetUserNameFromIDCallBack);
    }

    void GetUserNameFromIDCallBack(IGraphResult result){
        // On an error or cancel, the name label keeps showing Please Wait.
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            string facebookName = "";
            Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out facebookName);

            nameLabel.text = facebookName;
            userName = facebookName;
        }
    }

    public void Invite()
    {
        string authenticatedPlayerNameArtitle = "Your friend is";

        // Facebook logins put the player's own name in the message; other logins keep the generic
        // wording.
        if (Game.GetLoginTypeFromString(PreferenceManager.loginType) == LoginType.Facebook)
        {
            authenticatedPlayerNameArtitle = PlayFabManager.LoggedInUserInfo.FacebookInfo.FullName + " is";
        }

        // Sends at most once per enable. A missing push ID or a repeat tap shows Invite Failed.
        if (!string.IsNullOrEmpty(oneSignalPushID) && !invited)
        {
            invited = true;

            PushNotificationManager.instance.SendJoinRoomInvite(oneSignalPushID, authenticatedPlayerNameArtitle + " inviting you to play Poker", Game.roomName);
            buttonLabel.text = "Invited";
        }
        else
        {
            buttonLabel.text = "Invite Failed";
        }
    }

    public void GetOneSignalIDFromPlayFabID(string otherUserPlayFabID)
    {
        GetUserDataRequest request = new GetUserDataRequest()
        {
            PlayFabId = otherUserPlayFabID,
            Keys = new System.Collections.Generic.List<string>()
            {
                "oneSignalPushID"
            }
        };

        // The lookup is asynchronous, so until it returns oneSignalPushID is null and Invite
        // fails.
        PlayFabClientAPI.GetUserData(request, (result) => {
            if (result.Data == null || result.Data.Count == 0)
            {
                Debug.Log("No user data available");
            }
            else
            {
                UserDataRecord oneSignalIDData;
                result.Data.TryGetValue("oneSignalPushID", out oneSignalIDData);
                oneSignalPushID = oneSignalIDData.Value;
            }
        }, (error) => {
            Debug.Log("Got error retrieving user data:");
            Debug.Log(error.ErrorMessage);
        });
    }
}
