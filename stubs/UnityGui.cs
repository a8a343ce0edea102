// Stand-in for the game engine's immediate-mode GUI (UnityEngine.GUI): each OnGUI pass records what
// is drawn, as lines of text, and a click that the host queues by a control's text, tooltip or image
// name is taken by the first control of the next pass that matches it; a slider value is queued by
// the slider's place in the pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;
        public string tooltip = string.Empty;

        public GUIContent(Texture image, string tooltip)
        {
            this.image = image;
            this.tooltip = tooltip;
        }
    }

    public static class GUI
    {
        public static string tooltip = string.Empty;
        static List<string> drawn = new List<string>();
        static string click;
        static readonly Dictionary<int, float> slides = new Dictionary<int, float>();
        static int sliders;

        public static IReadOnlyList<string> Drawn { get; private set; } = new List<string>();

        public static void Click(string name) { click = name.Trim(); }
        public static void Slide(int index, float value) { slides[index] = value; }

        internal static void Clear()
        {
            click = null;
            slides.Clear();
            Drawn = new List<string>();
        }

        internal static void BeginPass()
        {
            drawn = new List<string>();
            tooltip = string.Empty;
            sliders = 0;
        }

        internal static void EndPass()
        {
            if (click != null) Console.WriteLine("Nothing to click named \"" + click + "\"");
            Clear();
            Drawn = drawn;
        }

        static string Name(Texture image)
        {
            return image == null ? "[]" : "[" + image.name + "]";
        }

        static bool Hit(string text, Texture image = null, string tip = "")
        {
            if (click == null || !(click == text.Trim() || (image != null && click == image.name) || (tip != "" && click == tip))) return false;
            click = null;
            // Here GUI.tooltip is set only by a clicked control and is emptied at each pass,
            // unlike Unity, which sets it from the control under the mouse.
            tooltip = tip;
            return true;
        }

        public static void Box(Rect position, string text) { drawn.Add("box \"" + text + "\""); }

        public static void Label(Rect position, string text) { drawn.Add("label \"" + text + "\""); }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("button \"" + text + "\"");
            return Hit(text);
        }

        public static bool Button(Rect position, Texture image)
        {
            drawn.Add("button " + Name(image));
            return Hit(string.Empty, image);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (Hit(text)) value = !value;
            drawn.Add("toggle \"" + text + "\" " + (value ? "on" : "off"));
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            int index = sliders++;
            if (slides.TryGetValue(index, out float v)) value = Mathf.Clamp(v, leftValue, rightValue);
            drawn.Add("slider " + index + " " + value + " (" + leftValue + ".." + rightValue + ")");
            return value;
        }

        static int Items(string kind, int selected, string[] texts, Texture[] images, string[] tips)
        {
            for (int i = 0; i < texts.Length; i++)
                if (Hit(texts[i], images[i], tips[i])) selected = i;
            for (int i = 0; i < texts.Length; i++)
                drawn.Add(kind + " " + (images[i] == null ? "" : Name(images[i]) + " ") + "\"" + (texts[i] + tips[i]) + "\"" + (i == selected ? " selected" : ""));
            return selected;
        }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            return Items("grid", selected, texts, new Texture[texts.Length], texts.Select(t => "").ToArray());
        }

        public static int SelectionGrid(Rect position, int selected, Texture[] images, int xCount)
        {
            return Items("grid", selected, images.Select(t => "").ToArray(), images, images.Select(t => "").ToArray());
        }

        public static int Toolbar(Rect position, int selected, GUIContent[] contents)
        {
            return Items("toolbar", selected, contents.Select(c => c.text).ToArray(), contents.Select(c => c.image).ToArray(), contents.Select(c => c.tooltip).ToArray());
        }

        /// <summary>
        /// The position, scaleMode, alphaBlend and imageAspect arguments are ignored and only the
        /// image name is recorded, unlike Unity, which draws the texture scaled into the rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            drawn.Add("texture " + Name(image));
        }
    }
}
