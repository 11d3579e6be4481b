/*
 * Holds a weapon's hit box, an offset rectangle that subclasses add to the hit box's position and
 * size, and an on/off flag.
 */
using Microsoft.Xna.Framework;

namespace IronAxe.Objects
{
    public class Weapon
    {
        public Rectangle CollisionRectangle = new Rectangle();
        public Rectangle OffsetRectangle = new Rectangle();
        public int ReversalOffset = 0;

        public bool Enable = false;

        public Weapon() { }
        public Weapon(Rectangle collisionRectangle)
        {
            CollisionRectangle = collisionRectangle;
        }
    }
}
