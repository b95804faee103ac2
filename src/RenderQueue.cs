/*
 * Sets this sprite's material render queue to renderOrder once, at Start.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class RenderQueue : MonoBehaviour
{
    public int renderOrder = 1000;
    void Start()
    {
        GetComponent<SpriteRenderer>().material.renderQueue = renderOrder;
    }
}
