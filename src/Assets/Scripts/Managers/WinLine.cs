/*
 * Holds a line's ordinal and its UI images; a non-zero count only reserves list capacity, and the
 * list itself starts empty.
 */
namespace Assets.Scripts.Managers {
        using System.Collections.Generic;
        using UnityEngine.UI;

        public class WinLine {
                public WinLine(int imagesCount = 0) {
                        this.Images = imagesCount != 0 ? new List<Image>(imagesCount) : new List<Image>();
                }

                public int Ordinal {get; set;}

                public List<Image> Images {get; set;}
        }
}
