// Stand-in for Unity's UI (UnityEngine.UI): the members that the game's scripts call; nothing is
// drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
