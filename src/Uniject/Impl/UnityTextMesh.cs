/*
 * Adapts a Unity TextMesh to the engine's text interface, adding the component to the game object
 * when it lacks one. Most properties pass straight through to the component. The font and renderer
 * wrappers are created on first use and disposed together with the text mesh component.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityTextMesh : ComponentBase, ITextMesh
    {
        /// <summary>
        /// Kept so the lazily built renderer wrapper can use the same parent as this component.
        /// </summary>
        private readonly GameObjectBase _parent;
        private readonly TextMesh _textMesh;
        private UnityFont _font;
        private UnityRenderer _renderer;

        public UnityTextMesh(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            _parent = parent;
            _textMesh = gameObject.GetComponent<TextMesh>();
            // Reuses an existing TextMesh, so this wrapper does not add a second one.
            if (_textMesh == null)
                _textMesh = gameObject.AddComponent<TextMesh>();
        }

        public string Text
        {
            // Text is the only property that checks for a missing component; the others
            // dereference it directly.
            get { return _textMesh == null ? null : _textMesh.text; }
            set { if (_textMesh != null) _textMesh.text = value; }
        }

        public float OffsetZ
        {
            get { return _textMesh.offsetZ; }
            set { _textMesh.offsetZ = value; }
        }

        public float CharacterSize
        {
            get { return _textMesh.characterSize; }
            set { _textMesh.characterSize = value; }
        }

        public float LineSpacing
        {
            get { return _textMesh.lineSpacing; }
            set { _textMesh.lineSpacing = value; }
        }

        public TextAnchor Anchor
        {
            get { return _textMesh.anchor; }
            set { _textMesh.anchor = value; }
        }

        public TextAlignment Alignment
        {
            get { return _textMesh.alignment; }
            set { _textMesh.alignment = value; }
        }

        public float TabSize
        {
            get { return _textMesh.tabSize; }
            set { _textMesh.tabSize = value; }
        }

        public int FontSize
        {
            get { return _textMesh.fontSize; }
            set { _textMesh.fontSize = value; }
        }

        public FontStyle FontStyle
        {
            get { return _textMesh.fontStyle; }
            set { _textMesh.fontStyle = value; }
        }

        public bool RichText
        {
            get { return _textMesh.richText; }
            set { _textMesh.richText = value; }
        }

        public IFont Font
        {
            get
            {
                if (_font == null)
                {
                    // Wraps whatever font the component has on first read and caches that wrapper.
                    _font = new UnityFont(_textMesh.font);
                }

                return _font;
            }
            set
            {
                // Only UnityFont values are accepted; the cast throws for other IFont
                // implementations.
                _font = (UnityFont) value;
                _textMesh.font = _font.InternalUnityObject;
            }
        }

        public IRenderer Renderer
        {
            get {
                if (_renderer == null)
                    _renderer = new UnityRenderer(_parent, _textMesh.gameObject);
                return _renderer;
            }
        }
        
        public override void Dispose()
        {
            // Destroys only the TextMesh component, not its game object, and then disposes the
            // wrappers.
            if (_textMesh != null)
                Object.Destroy(_textMesh);
            if (_renderer != null)
                _renderer.Dispose();
            if (_font != null)
                _font.Dispose();
        }
    }
}
