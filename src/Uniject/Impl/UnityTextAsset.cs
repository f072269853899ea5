/*
 * Wraps a Unity TextAsset that may be null. A missing asset reads as null bytes and empty text, so
 * loading a missing path through the resource loader yields empty text rather than an exception.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityTextAsset : ITextAsset
    {
        private readonly TextAsset _textAsset;

        public UnityTextAsset(TextAsset textAsset)
        {
            _textAsset = textAsset;
        }
        
        public byte[] Bytes 
        { 
            get { return _textAsset != null ? _textAsset.bytes : null; }
        }

        public string Text
        {
            get { return _textAsset != null ? _textAsset.text : string.Empty; }
        }
    }
}
