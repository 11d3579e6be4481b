/*
 * Stores a tile animation's first and last frame numbers and its length, with no behaviour of its
 * own.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IronAxe.Animations
{
    public class AnimatedTile
    {
        public int StartFrame, EndFrame;
        /// <summary>
        /// The only constructor always overwrites this 1000 default.
        /// </summary>
        public double AnimationLength = 1000;

        public AnimatedTile(int startFrame, int endFrame, double animationLength)
        {
            StartFrame = startFrame;
            EndFrame = endFrame;
            AnimationLength = animationLength;
        }
    }
}
