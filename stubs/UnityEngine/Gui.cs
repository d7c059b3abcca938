// Stand-in for the Unity engine (not the engine): immediate-mode GUI. Nothing is drawn: the host
// keeps what each OnGUI pass asked for, and a button answers the click that lands in its rect.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public enum FontStyle { Normal, Bold }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public FontStyle fontStyle;
	}

	public class GUISkin : Object
	{
	}

	/// <summary>One thing an OnGUI pass drew: its kind, rect and text or texture name.</summary>
	public record Drawn(string Kind, Rect Rect, string Text)
	{
		public override string ToString() => $"{this.Kind} [{this.Rect}] {this.Text?.Replace("\n", "\\n")}";
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static GUISkin skin;

		public static bool Button(Rect position, Texture image) => Host.Button(position, image?.name);
		public static bool Button(Rect position, string text) => Host.Button(position, text);
		public static void Label(Rect position, string text, GUIStyle style = null) => Host.drawn.Add(new Drawn("Label", position, text));
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend = true) => Host.drawn.Add(new Drawn("Texture", position, image?.name));
	}

	/// <summary>Inside an area, buttons of a horizontal group sit left to right at their texture's
	/// size and groups stack downward; FlexibleSpace takes no room.</summary>
	public static class GUILayout
	{
		static Rect area;
		static float x, y, rowHeight;
		static bool inRow;

		public static void BeginArea(Rect screenRect)
		{
			area = screenRect;
			y = 0;
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical()
		{
		}

		public static void EndVertical()
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void BeginHorizontal()
		{
			inRow = true;
			x = rowHeight = 0;
		}

		public static void EndHorizontal()
		{
			inRow = false;
			y += rowHeight;
		}

		public static bool Button(Texture image)
		{
			var r = new Rect(area.x + (inRow ? x : 0), area.y + y, image.width, image.height);
			if (inRow)
			{
				x += image.width;
				rowHeight = Mathf.Max(rowHeight, image.height);
			}
			else
				y += image.height;
			return Host.Button(r, image.name);
		}
	}
}
