/*
 * Wraps a float, an int and a byte each in a class with one public, writable Value field, so a
 * holder can be shared and its number changed in place.
 */
using System;

namespace zaldaria
{
    public class Double
    {
        public float Value;
        
        public Double(float d)
        {
            Value = d;
        }
    }
    public class Integer
    {
        public int Value;

        public Integer(int v)
        {
            Value = v;
        }
    }
    public class Byte
    {
        public byte Value;

        public Byte(byte v)
        {
            Value = v;
        }
    }
}
