/*
 * Runs an attack animation that first fast-forwards the current frame to the attack's start frame
 * plus an offset, then hands off to the base Animation update for normal timed playback.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Animations
{
    public class AttackAnimation : Animation
    {
        public AttackAnimation(int startFrame, int endFrame, double elapsedFrameTime) : base(startFrame, endFrame, elapsedFrameTime)
        {
        }

        public override void Update(GameTime gameTime,ref int currentFrame, ref Rectangle sourceRectangle, Texture2D texture2D, int frameWidth, int frameHeight, int frameOffset)
        {
            if(currentFrame < StartFrame+frameOffset)
            {
                // Each catch-up step moves one cell right and wraps to the next row at the
                // texture's right edge; e.g. width 64 on a 256-wide sheet wraps once X reaches
                // 256.
                while (currentFrame < StartFrame+frameOffset)
                {
                    currentFrame++;
                    sourceRectangle.X += frameWidth;
                    if (sourceRectangle.X >= texture2D.Width)
                    {
                        sourceRectangle.X = 0;
                        sourceRectangle.Y += frameHeight;
                    }
                }
            }
            base.Update(gameTime, ref currentFrame, ref sourceRectangle, texture2D, frameWidth, frameHeight, frameOffset);
        }
    }
}
