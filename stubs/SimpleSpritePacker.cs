// Stand-in for Simple Sprite Packer: the SPSpriteInfo type that SPAction holds.
using System;

namespace SimpleSpritePacker
{
    [Serializable]
    public class SPSpriteInfo
    {
    }
}
