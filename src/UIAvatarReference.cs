/*
 * Picks a random guest avatar texture from a list filled in the inspector. The list must hold at
 * least one texture.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class UIAvatarReference : MonoBehaviour
{
    public List<Texture2D> guestAvatars = new List<Texture2D>();

    public Texture2D GetRandomAvatar()
    {
        var index = Random.Range(0, guestAvatars.Count);
        Texture2D avatar = guestAvatars[index];
        return avatar;
    }
}
