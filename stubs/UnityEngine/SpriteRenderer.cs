// Stand-in for UnityEngine.SpriteRenderer (Unity engine, not available here): keeps the sprite and colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
