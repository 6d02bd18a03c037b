/*
 * Serializable record of a sprite packing action: whether a sprite is added or removed, plus its
 * source resource and sprite info.
 */
using UnityEngine;
using System;

namespace SimpleSpritePacker
{
    [Serializable]
    public class SPAction
    {

        public enum ActionType
        {
            Sprite_Add,
            Sprite_Remove,
        }

        public ActionType actionType;
        public UnityEngine.Object resource;

        public SPSpriteInfo spriteInfo;

    }
}
