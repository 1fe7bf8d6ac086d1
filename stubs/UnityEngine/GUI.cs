// Stand-in for Unity's immediate-mode GUI: draws nothing, records every control of the OnGUI pass; the host clicks and types.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIRecord
	{
		public string Kind;
		public string Text;
		public Rect Rect;
	}

	public enum ScaleMode { ScaleToFit }

	public static class GUI
	{
		public static List<GUIRecord> Records = new List<GUIRecord>();
		public static Color color = Color.white;
		public static GUISkin skin = new GUISkin();

		static List<GUIRecord> pass = new List<GUIRecord>();
		// host input waiting for the next pass, and the input of the pass running now
		static int clickNext = -1, itemNext = -1, typeNext = -1, itemValueNext;
		static string typedNext;
		static bool returnNext;
		static int click = -1, item = -1, type = -1, itemValue;
		static string typed;

		public static void Click(int index) { clickNext = index; }

		public static bool Click(string text)
		{
			int i = Records.FindIndex(r => r.Text == text && r.Kind == "Button");
			if (i < 0) i = Records.FindIndex(r => r.Text == text);
			if (i < 0) return false;
			clickNext = i;
			return true;
		}

		public static void ClickItem(int recordIndex, int item) { itemNext = recordIndex; itemValueNext = item; }
		public static void Type(int recordIndex, string text) { typeNext = recordIndex; typedNext = text; }
		public static void PressReturn() { returnNext = true; }

		internal static void Reset()
		{
			Records = new List<GUIRecord>();
			clickNext = itemNext = typeNext = -1; typedNext = null; returnNext = false;
			skin = new GUISkin();
		}

		internal static void BeginPass()
		{
			pass = new List<GUIRecord>();
			click = clickNext; item = itemNext; itemValue = itemValueNext; type = typeNext; typed = typedNext;
			clickNext = itemNext = typeNext = -1; typedNext = null;
			Event.current = returnNext ? Event.KeyboardEvent("return") : new Event();
			returnNext = false;
			color = Color.white;
		}

		internal static void EndPass()
		{
			Records = pass;
			click = item = type = -1; typed = null;
			Event.current = new Event();
		}

		static int Add(string kind, Rect r, string text)
		{
			pass.Add(new GUIRecord { Kind = kind, Text = text ?? "", Rect = r });
			return pass.Count - 1;
		}

		static bool Pressed(string kind, Rect r, string text)
		{
			int i = Add(kind, r, text);
			if (i != click) return false;
			click = -1;
			return true;
		}

		static string Name(Texture t) => t == null ? "" : t.name;

		public static void Label(Rect r, string text) => Add("Label", r, text);
		public static void Box(Rect r, string text) => Add("Box", r, text);
		/// <summary>
		/// Unlike Unity, no mouse is read here; the result is true only when the host picked this
		/// control's index from the previous pass's records, so a click lands one frame later.
		/// </summary>
		public static bool Button(Rect r, string text) => Pressed("Button", r, text);
		public static bool Button(Rect r, Texture image) => Pressed("Button", r, Name(image));

		public static void DrawTexture(Rect r, Texture image) => Add("DrawTexture", r, Name(image));
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) => Add("DrawTexture", r, Name(image));

		public static string TextField(Rect r, string text, int maxLength)
		{
			int i = Add("TextField", r, text);
			if (i != type) return text;
			type = -1;
			string t = typed ?? "";
			if (maxLength >= 0 && t.Length > maxLength) t = t.Substring(0, maxLength);
			pass[i].Text = t;
			return t;
		}

		static int Items(string kind, Rect r, int selected, string[] texts)
		{
			int i = Add(kind, r, string.Join("|", texts));
			if (i != item) return selected;
			item = -1;
			return itemValue;
		}

		public static int Toolbar(Rect r, int selected, string[] texts) => Items("Toolbar", r, selected, texts);
		/// <summary>
		/// The xCount argument is ignored, and the control is recorded exactly like a Toolbar.
		/// </summary>
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount) => Items("SelectionGrid", r, selected, texts);

		/// <summary>
		/// Both calls do nothing here, whereas Unity names the next control and moves keyboard
		/// focus to it.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	public class GUISkin : Object { }

	public enum EventType { KeyDown = 4, Repaint = 7 }

	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
		public KeyCode keyCode = KeyCode.None;

		public static Event KeyboardEvent(string key)
		{
			var e = new Event { type = EventType.KeyDown };
			if (key.ToLowerInvariant() == "return") e.keyCode = KeyCode.Return;
			return e;
		}

		public override bool Equals(object o)
		{
			if (!(o is Event e) || e.type != type) return false;
			return type != EventType.KeyDown || e.keyCode == keyCode;
		}
		public override int GetHashCode() => (int)type * 1000 + (int)keyCode;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is always 1024 by 768 here, whereas Unity reports the real window size.
		/// </summary>
		public static int width => 1024;
		public static int height => 768;
		public static bool fullScreen;
	}
}
