/*
 * Pairs a Control sequence with a CodeIndex position that starts at zero.
 */
using static IronAxe.Scenes.Title;

namespace IronAxe
{
    public class Cheat
    {
        public Control[] Code;
        public int CodeIndex = 0;
        public Cheat(Control[] code)
        {
            this.Code = code;
        }
    }
}
