/*
 * Holds a store item's name, id, price and level requirement, plus its color, sprite, texture and
 * prefab, and can be serialized by Unity.
 */
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [Serializable]
    public class ItemData
    {
        public string Name;
        public int ID;
        public int Price;
        public int LevelReq;

        public Color Color;
        public Sprite Sprite;
        public Texture2D Texture;
        public GameObject Prefab;
    }
}
