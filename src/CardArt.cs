/*
 * Holds the sprite renderers and top value text that Card fills in for one face.
 */
using UnityEngine;

public class CardArt : MonoBehaviour {
    public SpriteRenderer cardFaceSprite;
    public SpriteRenderer cardTypeSprite;
    public SpriteRenderer cardTypeSmallSprite1;
    public SpriteRenderer cardTypeSmallSprite2;
    public SpriteRenderer cardTypeSmallSprite3;
    [Space(10)]
    public DynamicText cardValueTop;
}
