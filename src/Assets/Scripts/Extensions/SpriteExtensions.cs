/*
 * Builds a Sprite covering a whole Texture2D with its pivot at the bottom-left corner; the
 * extended sprite instance itself is not read.
 */
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class SpriteExtensions
    {
        /// <summary>
        /// Converts Texture2D to Sprite
        /// </summary>
        public static Sprite CreateFromTexture(this Sprite sprite, Texture2D texture)
        {
            var rect = new Rect(0, 0, texture.width, texture.height);
            return Sprite.Create(texture, rect, Vector2.zero);
        }
    }
}
