/*
 * Holds a list of machine info sprites, a background and reel symbol sprites. GetSymbolSprite
 * returns the first symbol sprite whose name matches exactly, or null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{ 
    public class MachineVisualDataFromJson
    {
        public List<Sprite> MachineInfoSprites;
        public Sprite MachineBackground;
        public List<Sprite> Symbols;

        public Sprite GetSymbolSprite(string symbolName)
        {
            foreach (var sprite in Symbols)
            {
                if (sprite.name == symbolName)
                {
                    return sprite;
                }
            }
            return null;
        }
    }
}
