/*
 * Defines a string element and an array element for a nested element tree. AddArray and AddDict
 * append a new empty child and return it, so callers fill nested containers in place.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace GooglePlayGames.xcode
{
    class PBXElementString : PBXElement
    {
        public String value;

        public PBXElementString(String v)
        {
            value = v;
        }
    }

    class PBXElementArray : PBXElement
    {
        public List<PBXElement> values = new List<PBXElement>();

        public PBXElementArray()
        {
        }

        public void AddString(string val)
        {
            values.Add(new PBXElementString(val));
        }

        public PBXElementArray AddArray()
        {
            var v = new PBXElementArray();
            values.Add(v);
            return v;
        }

        public PBXElementDict AddDict()
        {
            var v = new PBXElementDict();
            values.Add(v);
            return v;
        }
    }
}
