/*
 * Defines a serializable value type holding fifteen public integer fields, with no methods or
 * logic of its own.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Dragonflamehighschool
{
    [Serializable]
    public struct GameData
    {
        public int langmax;
        public int highstagemax;
        public int goldmax;
        public int mhpmax;
        public int apmax;
        public int dpmax;
        public int skill1max;
        public int skill2max;
        public int skill3max;
        public int skill4max;
        public int skill5max;
        public int skill6max;
        public int skill7max;
        public int skill8max;
        public int bearmax;
    }
}
