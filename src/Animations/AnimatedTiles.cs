/*
 * Holds a public list of AnimatedTile entries as a container.
 */
using System.Collections.Generic;

namespace IronAxe.Animations
{
    public class AnimatedTiles
    {
        public List<AnimatedTile> Tiles = new List<AnimatedTile>();
    }
}
