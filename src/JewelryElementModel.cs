/*
 * An immutable record of one owned jewel stack, holding its type, material class and count. The
 * values are set once in the constructor and are read-only afterwards.
 */
using System;

    public class JewelryElementModel
    {
        public MaterialClassType Class
        {
            get; private set;
        }

        public int Type
        {
            get; private set;
        }

        public int Count
        {
            get; private set;
        }

        public JewelryElementModel(int type, MaterialClassType classType, int count)
        {
            Type = type;
            Class = classType;
            Count = count;
        }
    }
