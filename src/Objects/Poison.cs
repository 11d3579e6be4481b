/*
 * Places a poison sprite next to an enemy and lets it follow the enemy until it is locked in
 * place. It locks when the enemy faces flipped and the controlled sprite's X is at least the
 * enemy's X minus 200. A timer then runs while the poison is locked or the enemy's death animation
 * is on, and after 3000 ms the enemy's poison is turned off.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IronAxe.Objects
{
    public class Poison : Sprite
    {
        public bool SetPosition = false;

        public double SetTimer = 0;

        public bool Active = true;

        public Poison()
        {
        }

        public Poison(Texture2D texture2D, int dimensionsX, int dimensionsY, int frames, float scale)
            : base(texture2D, dimensionsX, dimensionsY, frames, scale)
        {
        }

        /// <summary>
        /// The position is set on this object, but the lock, the timer and the switch-off are done
        /// on enemy.Poison, so the two should be the same instance.
        /// </summary>
        public void Update(GameTime gameTime, Enemy enemy, Sprite controlSprite)
        {
            if (Active)
            {
                if (!SetPosition)
                {
                    // Until it is locked, the sprite is moved every update to 20 pixels right of
                    // the enemy.
                    Position.X = enemy.Position.X + 20;
                    Position.Y = enemy.Position.Y;

                    if (controlSprite.Position.X >= enemy.Position.X - 200)
                    {
                        if (enemy.SpriteEffects == SpriteEffects.FlipHorizontally)
                        {
                            // At the lock the sprite is shifted 100 pixels left. It stays there
                            // because later updates skip this block.
                            enemy.Poison.Position.X -= 100;
                            enemy.Poison.SetPosition = true;
                        }
                    }
                }
            }

            // The timer also runs during the enemy's death animation, even when the poison was
            // never locked.
            if ((Active && SetPosition) || enemy.DeadAnimation.Enable)
                enemy.Poison.SetTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

            // After more than 3000 ms have gathered, Active becomes false. This stops the follow
            // block; the timer keeps running only while the death animation is on.
            if (enemy.Poison.SetTimer > 3000)
            {
                enemy.Poison.Active = false;
            }
        }
    }
}
