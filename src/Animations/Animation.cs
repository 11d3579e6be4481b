/*
 * Steps a sprite-sheet frame on a timer. While enabled, Update adds the elapsed milliseconds and,
 * once the total passes ElapsedFrameTime, resets it, raises the caller's frame counter and moves
 * the caller's source rectangle one frame right, wrapping to the next row at the texture's edge.
 * Begin turns it on and restarts the timer, and End only turns it off, leaving the frame where it
 * is.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Animations
{
    public class Animation
    {
        /// <summary>
        /// Milliseconds gathered since the last frame step.
        /// </summary>
        public double FrameTime = 0;

        public int StartFrame = 0;
        public int EndFrame = 0;


        public bool Enable = false;

        /// <summary>
        /// Milliseconds to wait per frame; the step happens only once FrameTime is strictly greater
        /// than this.
        /// </summary>
        public double ElapsedFrameTime = 0;

        public bool Activate = true;

        public Animation()
        { }

        public Animation(int startFrame, int endFrame, double elapsedFrameTime)
        {
            StartFrame = startFrame;
            EndFrame = endFrame;
            ElapsedFrameTime = elapsedFrameTime;
        }

        public void Begin()
        {
            FrameTime = 0;
            Enable = true;
        }

        public void End()
        {
            Enable = false;
        }

        public virtual void Update(GameTime gameTime, ref int currentFrame, ref Rectangle sourceRectangle, Texture2D texture2D, int frameWidth, int frameHeight, int frameOffset)
        {
            if (Enable)
            {
                FrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (FrameTime > ElapsedFrameTime)
                {
                    FrameTime = 0;

                    // The counter rises on every step, but the rectangle only moves while the new
                    // value is within EndFrame + frameOffset. With EndFrame 4 and offset 0, steps
                    // to 1 through 4 move it, and later steps only raise the counter.
                    if (++currentFrame <= EndFrame + frameOffset)
                    {
                        sourceRectangle.X += frameWidth;
                        // Wrap example: texture width 300, frameWidth 100. X goes 0, 100, 200,
                        // then reaches 300 and resets to 0 while Y moves down one frameHeight.
                        if (sourceRectangle.X >= texture2D.Width)
                        {
                            sourceRectangle.X = 0;
                            sourceRectangle.Y += frameHeight;
                        }
                    }
                }
            }
        }
    }
}
