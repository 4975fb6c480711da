/*
 * Holds one map material's position and image path read from a JSON node, adding ".png" to the
 * path, so "a/b" becomes "a/b.png". RequestSprite passes its waiter to the sprite bundle loader.
 */
using System;
using UnityEngine;

public class CitySkinMaterial
{
    public CitySkinMaterial(CitySkin skin, SimpleJson.JSONNode data)
    {
        X = data["x"].AsInt;
        Y = data["y"].AsInt;
        Path = data["path"].Value + ".png";
    }

    public int X { get; private set; }
    public int Y { get; private set; }
    public String Path { get; private set; }

    public void RequestSprite(LoadWaiter<Sprite> waiter)
    {
        Bundles.Sprites.Load(waiter, Path.Replace(".png", ".unity3d"));
    }
}
