/*
 * Serves as a scene-wide store of card sprites that are assigned in the inspector and read through
 * get-only properties. Card looks it up through the static instance to choose suit and face
 * sprites. Because of ExecuteInEditMode, OnEnable also runs in the editor, so the instance can be
 * set outside play mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CardAssetReference : MonoBehaviour {
    protected CardAssetReference() { }
    public static CardAssetReference instance = null;

    //Card Back Art
    [SerializeField]
    private Sprite cardBackType1;
    [SerializeField]
    private Sprite cardBackType2;

    //Card front, type and values
    [SerializeField]
    private Sprite cardFace;
    [SerializeField]
    private Sprite club;
    [SerializeField]
    private Sprite diamond;
    [SerializeField]
    private Sprite heart;
    [SerializeField]
    private Sprite spade;

    // isPhysical Card
    [SerializeField]
    private Sprite jack;
    [SerializeField]
    private Sprite queen;
    [SerializeField]
    private Sprite king;

    void OnEnable() {
        // Only the first enabled object is registered. Later ones leave instance unchanged, and
        // instance is not cleared here when that object goes away.
        if (CardAssetReference.instance == null) {
            Debug.Log("Creating CardAssetReference instance");
            CardAssetReference.instance = this;
        }
    }
   

    // getter method
    public Sprite GetCardBackType1 { get {
            return this.cardBackType1;
        }
    }
    public Sprite GetCardBackType2 {
        get {
            return this.cardBackType2;
        }
    }
    public Sprite GetCardFace {
        get {
            return this.cardFace;
        }
    }
    public Sprite GetClub {
        get {
            return this.club;
        }
    }
    public Sprite GetDiamond {
        get {
            return this.diamond;
        }
    }
    public Sprite GetHeart {
        get {
            return this.heart;
        }
    }
    public Sprite GetSpade {
        get {
            return this.spade;
        }
    }
    public Sprite GetJack {
        get {
            return this.jack;
        }
    }
    public Sprite GetQueen {
        get {
            return this.queen;
        }
    }
    public Sprite GetKing {
        get {
            return this.king;
        }
    }
}
