/*
 * Serializable group of an icon, a material and front and back sprite renderers.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonSwapData
{
    public Sprite icon;
    public Material material;
    public SpriteRenderer frontRenderer;
    public SpriteRenderer backRenderer;
}
