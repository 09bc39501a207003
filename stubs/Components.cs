// Stand-in for Unity's camera, input, cursor and renderer components, written for this project;
// plain holders of what is set. Nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>
        /// World and screen share one plane here, so a point keeps its coordinates.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host as the pointer moves.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public enum CursorMode
    {
        Auto
    }

    public static class Cursor
    {
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }

        public static void SetCursor(Texture2D cursorTexture, Vector2 cursorHotspot, CursorMode cursorMode)
        {
            texture = cursorTexture;
            hotspot = cursorHotspot;
        }

        internal static void Reset()
        {
            texture = null;
            hotspot = Vector2.zero;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}
