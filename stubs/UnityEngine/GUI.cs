// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// One element the GUI drew in a frame's Repaint pass, for the host to list. Nothing is really
	/// drawn; rect is where it would be on the screen (pixels, origin top left) after GUI.matrix
	/// and the groups, as the bounding box of the transformed rect.
	/// </summary>
	public class GUIDrawn
	{
		public string kind;        // Label, Box, Button, Toggle, SelectionGrid, Texture, Group, Window, ScrollView, GUIText, GUITexture
		public string text;        // the content's text ("" when none)
		public string style;       // the style's name ("" for none)
		public string texture;     // the content image or drawn texture's name, null when none
		public string background;  // the style state's background texture name, null when none
		public Rect rect;          // on the screen
		public Rect localRect;     // as the script gave it, in its GUI space
		public Color color;        // GUI.color at the time (GUITexture: its color)
		public float alpha;        // the opacity it is drawn with (GUI.color alpha, halved when GUI.enabled is false)
		public bool on;            // a toggle's value, a selection grid's selected cell
		public bool hover;         // the mouse is over it
		public bool active;        // it is being pressed
		public bool enabled = true;
		public int depth;          // GUI.depth at the time
		public int window = -1;    // the id of the window it is in, -1 for none
		internal int layer;        // 0 GUIElements, 1 OnGUI, 2 windows
		internal int sequence;

		public override string ToString()
		{
			StringBuilder b = new StringBuilder();
			b.Append(kind);
			b.Append(' ');
			b.Append(string.Format(CultureInfo.InvariantCulture, "[{0:0.#},{1:0.#} {2:0.#}x{3:0.#}]", rect.x, rect.y, rect.width, rect.height));
			if(!string.IsNullOrEmpty(style))
				b.Append(" style=" + style);
			if(!string.IsNullOrEmpty(text))
				b.Append(" \"" + text.Replace("\n", "\\n") + "\"");
			if(texture != null)
				b.Append(" texture=" + texture);
			if(background != null)
				b.Append(" bg=" + background);
			if(alpha < 0.999f)
				b.Append(string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", alpha));
			if(on)
				b.Append(" on");
			if(hover)
				b.Append(" hover");
			if(active)
				b.Append(" active");
			if(!enabled)
				b.Append(" disabled");
			if(window >= 0)
				b.Append(" window=" + window);
			if(depth != 0)
				b.Append(" depth=" + depth);
			return b.ToString();
		}
	}

	/// <summary>
	/// The immediate mode GUI. Every frame the player loop calls RunFrame, which runs the scripts'
	/// OnGUI once for Layout, once for Repaint and once for each mouse or key event of the frame.
	/// </summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		// ---- what the host reads ----

		/// Everything drawn in the last Repaint pass, back to front.
		public static List<GUIDrawn> drawn = new List<GUIDrawn>();

		/// The Repaint list as text, one element a line.
		public static string DrawnToString()
		{
			StringBuilder b = new StringBuilder();
			foreach(GUIDrawn d in drawn)
				b.AppendLine(d.ToString());
			return b.ToString();
		}

		// ---- state the scripts set ----

		static Matrix4x4 guiMatrix = Matrix4x4.identity;
		static Matrix4x4 guiInverse = Matrix4x4.identity;
		static GUISkin currentSkin;
		static GUISkin builtinSkin;

		public static Matrix4x4 matrix
		{
			get { return guiMatrix; }
			set
			{
				// as the engine, a matrix that cannot be undone is refused
				Matrix4x4 inv = value.inverse;
				if(inv == Matrix4x4.zero)
				{
					LogOnce("Ignoring invalid matrix assigned to GUI.matrix - the matrix needs to be invertible. Did you scale by 0 on Z-axis?");
					return;
				}
				guiMatrix = value;
				guiInverse = inv;
			}
		}

		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static bool changed;

		/// The skin in use; null sets the built-in one back.
		public static GUISkin skin
		{
			get
			{
				if(currentSkin == null)
					currentSkin = defaultSkin;
				return currentSkin;
			}
			set { currentSkin = value == null ? defaultSkin : value; }
		}

		internal static GUISkin defaultSkin
		{
			get
			{
				if(builtinSkin == null)
				{
					builtinSkin = new GUISkin();
					builtinSkin.name = "GameSkin";
				}
				return builtinSkin;
			}
		}

		// ---- groups: offset and clip, both in the space before the matrix ----

		struct Clip
		{
			public float ox, oy;   // where the group's (0,0) is
			public Rect clip;      // what it lets through
		}

		static readonly Rect unbounded = new Rect(-1e7f, -1e7f, 2e7f, 2e7f);
		static List<Clip> clips = new List<Clip>();

		static Clip top
		{
			get
			{
				if(clips.Count == 0)
				{
					Clip root = new Clip();
					root.clip = unbounded;
					return root;
				}
				return clips[clips.Count - 1];
			}
		}

		static void PushClip(Rect local, float scrollX, float scrollY)
		{
			Clip parent = top;
			Clip c = new Clip();
			Rect abs = new Rect(local.x + parent.ox, local.y + parent.oy, local.width, local.height);
			c.ox = abs.x - scrollX;
			c.oy = abs.y - scrollY;
			c.clip = Intersect(parent.clip, abs);
			clips.Add(c);
		}

		static bool PopClip(string caller)
		{
			if(clips.Count == 0)
			{
				LogOnce("GUI Error: " + caller + " without a matching begin (more GUIClips popped than pushed)");
				return false;
			}
			clips.RemoveAt(clips.Count - 1);
			return true;
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y);
			float x1 = Math.Min(a.x + a.width, b.x + b.width), y1 = Math.Min(a.y + a.height, b.y + b.height);
			return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
		}

		static bool Overlaps(Rect a, Rect b)
		{
			return a.x < b.x + b.width && a.x + a.width > b.x && a.y < b.y + b.height && a.y + a.height > b.y;
		}

		static bool Inside(Rect r, float x, float y)
		{
			return x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height;
		}

		// A rect of the current GUI space, on the screen.
		internal static Rect ToScreen(Rect local)
		{
			Clip c = top;
			float x0 = local.x + c.ox, y0 = local.y + c.oy;
			float x1 = x0 + local.width, y1 = y0 + local.height;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for(int i = 0; i < 4; i++)
			{
				Vector3 p = guiMatrix.MultiplyPoint3x4(new Vector3(i % 2 == 0 ? x0 : x1, i < 2 ? y0 : y1, 0));
				minX = Math.Min(minX, p.x);
				minY = Math.Min(minY, p.y);
				maxX = Math.Max(maxX, p.x);
				maxY = Math.Max(maxY, p.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		// A screen point (origin top left) in the current GUI space.
		internal static Vector2 ScreenToGUI(Vector2 screen)
		{
			Vector3 p = guiInverse.MultiplyPoint3x4(new Vector3(screen.x, screen.y, 0));
			Clip c = top;
			return new Vector2(p.x - c.ox, p.y - c.oy);
		}

		// Whether the mouse of the current event is over a rect of the current GUI space and
		// inside the groups' clip.
		static bool MouseOver(Rect local)
		{
			Event e = Event.current;
			if(e == null)
				return false;
			Vector2 m = e.mousePosition;
			if(!Inside(local, m.x, m.y))
				return false;
			Clip c = top;
			return Inside(c.clip, m.x + c.ox, m.y + c.oy);
		}

		static bool Visible(Rect local)
		{
			Clip c = top;
			return Overlaps(c.clip, new Rect(local.x + c.ox, local.y + c.oy, local.width, local.height));
		}

		// ---- the frame ----

		static int sequence;
		static int currentWindow = -1;
		static List<int> windowOrder = new List<int>();
		static int focusedWindow = -1;

		// The pressed control, known by where it is on the screen: the mouse went down on it and
		// its MouseUp has not come yet.
		static bool hotSet;
		static Rect hotRect;
		static string hotKind;

		/// Runs one frame of GUI: a Layout pass, a Repaint pass and a pass per host event.
		internal static void RunFrame()
		{
			Vector3 mouse = Input.mousePosition;
			Vector2 screenMouse = new Vector2(mouse.x, Screen.height - mouse.y);

			RunPass(new Event(EventType.Layout, screenMouse));

			drawn.Clear();
			sequence = 0;
			RecordGUIElements();
			RunPass(new Event(EventType.Repaint, screenMouse));
			drawn.Sort(CompareDrawn);

			foreach(HostEvent he in Input.frameEvents.ToArray())
			{
				Event e = new Event(he.type, he.position);
				e.keyCode = he.keyCode;
				e.character = he.character;
				RunPass(e);
				if(he.type == EventType.MouseUp)
				{
					// a release ends any press, whether or not its control was still there
					hotSet = false;
					GUIUtility.hotControl = 0;
				}
			}
			Event.current = null;
			ResetState();
		}

		static void RunPass(Event e)
		{
			ResetState();
			Event.current = e;
			Engine.CallOnGUI(BeforeOnGUI, e.type != EventType.Layout && e.type != EventType.Repaint);
			CheckBalanced();
		}

		// Each script's OnGUI starts from the engine's state, whatever the one before left.
		static void BeforeOnGUI()
		{
			CheckBalanced();
			ResetState();
		}

		static void CheckBalanced()
		{
			if(clips.Count > 0)
				LogOnce("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced.");
			if(GUILayout.open)
				LogOnce("GUI Error: GUILayout Begin and End calls are not balanced.");
		}

		// The engine's state at the start of an OnGUI.
		static void ResetState()
		{
			matrix = Matrix4x4.identity;
			color = Color.white;
			backgroundColor = Color.white;
			contentColor = Color.white;
			enabled = true;
			depth = 0;
			changed = false;
			currentSkin = null;
			clips.Clear();
			currentWindow = -1;
			GUIUtility.nextId = 1;
			GUILayout.Reset();
		}

		static int CompareDrawn(GUIDrawn a, GUIDrawn b)
		{
			if(a.layer != b.layer)
				return a.layer.CompareTo(b.layer);
			if(a.layer == 2 && a.window != b.window)
				return windowOrder.IndexOf(a.window).CompareTo(windowOrder.IndexOf(b.window));
			if(a.layer == 1 && a.depth != b.depth)
				return b.depth.CompareTo(a.depth);   // lower depth is in front
			return a.sequence.CompareTo(b.sequence);
		}

		// GUITexts and GUITextures of live objects, drawn behind the OnGUI elements, by z.
		static void RecordGUIElements()
		{
			List<KeyValuePair<float, GUIDrawn>> found = new List<KeyValuePair<float, GUIDrawn>>();
			float sw = Screen.width, sh = Screen.height;
			foreach(Object o in Object.FindObjectsOfType(typeof(GUITexture)))
			{
				GUITexture t = (GUITexture) o;
				if(!t.enabled || t.texture == null)
					continue;
				Vector3 p = t.transform.position;
				Vector3 s = t.transform.localScale;
				Rect inset = t.pixelInset;
				float w = s.x * sw + inset.width, h = s.y * sh + inset.height;
				float x = p.x * sw - s.x * sw * 0.5f + inset.x;
				float yb = p.y * sh - s.y * sh * 0.5f + inset.y;
				GUIDrawn d = new GUIDrawn();
				d.kind = "GUITexture";
				d.text = "";
				d.style = "";
				d.texture = t.texture.name;
				d.rect = new Rect(x, sh - yb - h, w, h);
				d.localRect = d.rect;
				d.color = t.color;
				d.alpha = Math.Min(1f, t.color.a * 2f);
				found.Add(new KeyValuePair<float, GUIDrawn>(p.z, d));
			}
			foreach(Object o in Object.FindObjectsOfType(typeof(GUIText)))
			{
				GUIText t = (GUIText) o;
				if(!t.enabled || string.IsNullOrEmpty(t.text))
					continue;
				Vector3 p = t.transform.position;
				Vector2 size = GUIStyle.EstimateText(t.text, GUIStyle.DefaultFontSize, false);
				Material m = t.material;
				GUIDrawn d = new GUIDrawn();
				d.kind = "GUIText";
				d.text = t.text;
				d.style = "";
				d.rect = new Rect(p.x * sw, sh - p.y * sh, size.x, size.y);
				d.localRect = d.rect;
				d.color = m != null ? m.color : Color.white;
				d.alpha = d.color.a;
				found.Add(new KeyValuePair<float, GUIDrawn>(p.z, d));
			}
			found.Sort((a, b) => a.Key.CompareTo(b.Key));
			foreach(KeyValuePair<float, GUIDrawn> kv in found)
			{
				kv.Value.layer = 0;
				kv.Value.sequence = sequence++;
				drawn.Add(kv.Value);
			}
		}

		static bool repainting
		{
			get { return Event.current != null && Event.current.type == EventType.Repaint; }
		}

		// Records one element of the Repaint pass; null when it is clipped away entirely.
		static GUIDrawn Record(string kind, Rect local, GUIContent content, GUIStyle style, bool on, bool hover, bool active)
		{
			if(!Visible(local))
				return null;
			if(style == null)
				style = GUIStyle.none;
			GUIDrawn d = new GUIDrawn();
			d.kind = kind;
			d.text = content != null && content.text != null ? content.text : "";
			d.style = style.name ?? "";
			d.texture = content != null && content.image != null ? content.image.name : null;
			GUIStyleState state = style.StateFor(on, hover, active);
			d.background = state.background != null ? state.background.name : (style.normal.background != null ? style.normal.background.name : null);
			d.localRect = local;
			d.rect = ToScreen(local);
			d.color = color;
			d.alpha = color.a * (enabled ? 1f : 0.5f);
			d.enabled = enabled;
			d.on = on;
			d.hover = hover;
			d.active = active;
			d.depth = depth;
			d.window = currentWindow;
			d.layer = currentWindow >= 0 ? 2 : 1;
			d.sequence = sequence++;
			drawn.Add(d);
			return d;
		}

		// The press logic of buttons and toggles: true in the MouseUp pass when the mouse went
		// down on this control (same place on the screen) and comes up inside it.
		static bool Click(Rect local, string kind, int id)
		{
			Event e = Event.current;
			if(e == null || !enabled)
				return false;
			if(e.type == EventType.MouseDown)
			{
				if(MouseOver(local))
				{
					hotSet = true;
					hotRect = ToScreen(local);
					hotKind = kind;
					GUIUtility.hotControl = id;
					e.Use();
				}
			}
			else if(e.type == EventType.MouseUp)
			{
				if(IsHot(local, kind))
				{
					hotSet = false;
					GUIUtility.hotControl = 0;
					e.Use();
					return MouseOver(local);
				}
			}
			return false;
		}

		static bool IsHot(Rect local, string kind)
		{
			if(!hotSet || hotKind != kind)
				return false;
			Rect r = ToScreen(local);
			return Math.Abs(r.x - hotRect.x) < 0.5f && Math.Abs(r.y - hotRect.y) < 0.5f
				&& Math.Abs(r.width - hotRect.width) < 0.5f && Math.Abs(r.height - hotRect.height) < 0.5f;
		}

		static readonly HashSet<string> logged = new HashSet<string>();

		/// Forgets the GUI's state between frames (the pressed control, window order, what was
		/// drawn, the errors already logged), for a fresh start.
		internal static void Reset()
		{
			drawn.Clear();
			hotSet = false;
			GUIUtility.hotControl = 0;
			GUIUtility.keyboardControl = 0;
			windowOrder.Clear();
			focusedWindow = -1;
			logged.Clear();
			builtinSkin = null;
			GUILayout.ForgetWindows();
			Event.current = null;
			ResetState();
		}

		// Errors a script would repeat every pass are logged the first time only.
		internal static void LogOnce(string message)
		{
			if(logged.Add(message))
				Debug.LogError(message);
		}

		// ---- Label, Box ----

		public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }

		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			GUIUtility.GetControlID(FocusType.Passive);
			if(repainting)
				Record("Label", position, content, style, false, false, false);
		}

		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }

		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			GUIUtility.GetControlID(FocusType.Passive);
			if(repainting)
				Record("Box", position, content, style, false, false, false);
		}

		// ---- Button, Toggle ----

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			int id = GUIUtility.GetControlID(FocusType.Native);
			if(repainting)
			{
				bool over = enabled && MouseOver(position);
				Record("Button", position, content, style, false, over, over && IsHot(position, "Button"));
				return false;
			}
			return Click(position, "Button", id);
		}

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Toggle(position, value, new GUIContent(text), style); }

		public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
		{
			int id = GUIUtility.GetControlID(FocusType.Native);
			if(repainting)
			{
				bool over = enabled && MouseOver(position);
				Record("Toggle", position, content, style, value, over, over && IsHot(position, "Toggle"));
				return value;
			}
			if(Click(position, "Toggle", id))
			{
				changed = true;
				return !value;
			}
			return value;
		}

		// ---- SelectionGrid ----

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style) { return SelectionGrid(position, selected, GUIContent.Make(texts), xCount, style); }

		/// A grid of buttons, xCount to a row, filling the rect with the style's margins between
		/// cells; clicking a cell selects it.
		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			int id = GUIUtility.GetControlID(FocusType.Native);
			if(style == null)
				style = GUIStyle.none;
			int count = contents == null ? 0 : contents.Length;
			if(count == 0)
				return selected;
			if(xCount < 1)
				xCount = 1;
			int rows = (count + xCount - 1) / xCount;
			float gapX = Math.Max(style.margin.left, style.margin.right);
			float gapY = Math.Max(style.margin.top, style.margin.bottom);
			float cellW = (position.width - gapX * (xCount - 1)) / xCount;
			float cellH = (position.height - gapY * (rows - 1)) / rows;
			if(style.fixedWidth > 0)
				cellW = style.fixedWidth;
			if(style.fixedHeight > 0)
				cellH = style.fixedHeight;
			int result = selected;
			for(int i = 0; i < count; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * (cellW + gapX), position.y + (i / xCount) * (cellH + gapY), cellW, cellH);
				string kind = "SelectionGrid." + i;
				if(repainting)
				{
					bool over = enabled && MouseOver(cell);
					Record("SelectionGrid", cell, contents[i], style, i == selected, over, over && IsHot(cell, kind));
				}
				else if(Click(cell, kind, id))
				{
					result = i;
					changed = true;
				}
			}
			return result;
		}

		// ---- DrawTexture ----

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0); }

		/// Draws a texture in the rect; ScaleToFit keeps its aspect inside the rect, centred;
		/// imageAspect 0 takes the aspect from the texture.
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if(!repainting)
				return;
			if(image == null)
			{
				if(logged.Add("null texture"))
					Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			if(imageAspect == 0 && image.width > 0 && image.height > 0)
				imageAspect = (float) image.width / image.height;
			Rect r = position;
			if(scaleMode == ScaleMode.ScaleToFit && imageAspect > 0 && position.height > 0)
			{
				float rectAspect = position.width / position.height;
				if(rectAspect > imageAspect)
				{
					float w = position.height * imageAspect;
					r = new Rect(position.x + (position.width - w) * 0.5f, position.y, w, position.height);
				}
				else
				{
					float h = position.width / imageAspect;
					r = new Rect(position.x, position.y + (position.height - h) * 0.5f, position.width, h);
				}
			}
			Record("Texture", r, new GUIContent(image), GUIStyle.none, false, false, false);
		}

		// ---- groups ----

		public static void BeginGroup(Rect position) { BeginGroup(position, GUIContent.none, GUIStyle.none); }
		public static void BeginGroup(Rect position, Texture image) { BeginGroup(position, new GUIContent(image), GUIStyle.none); }
		public static void BeginGroup(Rect position, string text, GUIStyle style) { BeginGroup(position, new GUIContent(text), style); }

		/// Starts a group: what follows is placed relative to its corner and clipped to it. A
		/// style or content other than none is drawn as its background.
		public static void BeginGroup(Rect position, GUIContent content, GUIStyle style)
		{
			GUIUtility.GetControlID(FocusType.Passive);
			if(repainting && (style != GUIStyle.none || !content.isEmpty))
				Record("Group", position, content, style, false, false, false);
			PushClip(position, 0, 0);
		}

		public static void EndGroup()
		{
			PopClip("EndGroup");
		}

		// ---- scroll views ----

		const float ScrollbarSize = 15;

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return BeginScrollView(position, scrollPosition, viewRect, false, false);
		}

		/// A clipped view of viewRect through position, scrolled by scrollPosition (kept inside
		/// the content). Scrollbars are drawn where the content is larger than the view.
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			GUIUtility.GetControlID(FocusType.Passive);
			GUISkin s = skin;
			bool vertical = alwaysShowVertical || viewRect.height > position.height;
			bool horizontal = alwaysShowHorizontal || viewRect.width > position.width - (vertical ? ScrollbarSize : 0);
			if(horizontal && !vertical && viewRect.height > position.height - ScrollbarSize)
				vertical = true;
			float clipW = position.width - (vertical ? ScrollbarSize : 0);
			float clipH = position.height - (horizontal ? ScrollbarSize : 0);
			scrollPosition.x = Math.Max(0, Math.Min(scrollPosition.x, viewRect.width - clipW));
			scrollPosition.y = Math.Max(0, Math.Min(scrollPosition.y, viewRect.height - clipH));
			if(repainting)
			{
				Record("ScrollView", position, GUIContent.none, s.scrollView, false, false, false);
				if(vertical)
					Record("Scrollbar", new Rect(position.x + clipW, position.y, ScrollbarSize, clipH), GUIContent.none, s.verticalScrollbar, false, false, false);
				if(horizontal)
					Record("Scrollbar", new Rect(position.x, position.y + clipH, clipW, ScrollbarSize), GUIContent.none, s.horizontalScrollbar, false, false, false);
			}
			PushClip(new Rect(position.x, position.y, clipW, clipH), scrollPosition.x + viewRect.x, scrollPosition.y + viewRect.y);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			PopClip("EndScrollView");
		}

		// ---- windows ----

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, new GUIContent(text), skin.window); }

		/// Draws the window with its title and calls func inside it, as a group at its rect.
		/// Windows are drawn on top of the rest, the front one last.
		public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent title, GUIStyle style)
		{
			DoWindow(id, clientRect, func, title, style, false);
			return clientRect;
		}

		internal static GUIDrawn DoWindow(int id, Rect rect, WindowFunction func, GUIContent title, GUIStyle style, bool layout)
		{
			if(!windowOrder.Contains(id))
				windowOrder.Add(id);
			int outerWindow = currentWindow;
			currentWindow = id;
			GUIDrawn d = null;
			if(repainting)
				d = Record("Window", rect, title, style, id == focusedWindow, false, false);
			// the window function runs in its own state, as if called later by the engine
			Matrix4x4 m = guiMatrix;
			Color c = color, bc = backgroundColor, cc = contentColor;
			bool en = enabled;
			int clipCount = clips.Count;
			PushClip(rect, 0, 0);
			if(layout)
				GUILayout.BeginWindowLayout(style);
			try
			{
				if(func != null)
					func(id);
			}
			finally
			{
				if(layout)
					GUILayout.EndWindowLayout(id, style);
				if(clips.Count != clipCount + 1)
					LogOnce("GUI Error: groups are not balanced in the function of window " + id);
				while(clips.Count > clipCount)
					clips.RemoveAt(clips.Count - 1);
				matrix = m;
				color = c;
				backgroundColor = bc;
				contentColor = cc;
				enabled = en;
				currentWindow = outerWindow;
			}
			return d;
		}

		/// Moving windows by dragging needs drag events, which the host does not give.
		public static void DragWindow(Rect position)
		{
		}

		public static void BringWindowToFront(int windowID)
		{
			windowOrder.Remove(windowID);
			windowOrder.Add(windowID);
		}

		public static void FocusWindow(int windowID)
		{
			focusedWindow = windowID;
			BringWindowToFront(windowID);
		}
	}

	/// <summary>
	/// Automatic layout: a plain flow, elements one below the other in vertical groups and side by
	/// side in horizontal ones, each at its content's size, with the styles' margins between them.
	/// </summary>
	public static class GUILayout
	{
		class Group
		{
			public bool horizontal;
			public float x0, y0;       // corner
			public float used;         // along the flow
			public float cross;        // across it
			public float lastMargin;
			public bool any;
		}

		static List<Group> groups = new List<Group>();
		static List<int> windowMarks = new List<int>();

		// per window: the size its content needed in the last pass
		static Dictionary<int, Vector2> windowSizes = new Dictionary<int, Vector2>();

		internal static bool open { get { return groups.Count > 1; } }

		internal static void ForgetWindows()
		{
			windowSizes.Clear();
		}

		internal static void Reset()
		{
			groups.Clear();
			windowMarks.Clear();
			groups.Add(new Group());
		}

		static Group current
		{
			get
			{
				if(groups.Count == 0)
					groups.Add(new Group());
				return groups[groups.Count - 1];
			}
		}

		// Takes room for an element of the given size and margins in the current group.
		static Rect Place(float w, float h, RectOffset m)
		{
			Group g = current;
			Rect r;
			if(g.horizontal)
			{
				float gap = g.any ? Math.Max(g.lastMargin, m.left) : m.left;
				float x = g.x0 + g.used + gap;
				r = new Rect(x, g.y0 + m.top, w, h);
				g.used = x - g.x0 + w;
				g.lastMargin = m.right;
				g.cross = Math.Max(g.cross, m.top + h + m.bottom);
			}
			else
			{
				float gap = g.any ? Math.Max(g.lastMargin, m.top) : m.top;
				float y = g.y0 + g.used + gap;
				r = new Rect(g.x0 + m.left, y, w, h);
				g.used = y - g.y0 + h;
				g.lastMargin = m.bottom;
				g.cross = Math.Max(g.cross, m.left + w + m.right);
			}
			g.any = true;
			return r;
		}

		static Vector2 Size(Group g)
		{
			float along = g.used + g.lastMargin;
			return g.horizontal ? new Vector2(along, g.cross) : new Vector2(g.cross, along);
		}

		static void BeginGroup(bool horizontal, GUIStyle style)
		{
			Group parent = current;
			Group g = new Group();
			g.horizontal = horizontal;
			RectOffset pad = style != null ? style.padding : new RectOffset();
			if(parent.horizontal)
			{
				g.x0 = parent.x0 + parent.used + (parent.any ? parent.lastMargin : 0) + pad.left;
				g.y0 = parent.y0 + pad.top;
			}
			else
			{
				g.x0 = parent.x0 + pad.left;
				g.y0 = parent.y0 + parent.used + (parent.any ? parent.lastMargin : 0) + pad.top;
			}
			groups.Add(g);
		}

		static void EndGroup(string caller, GUIStyle style)
		{
			int floor = windowMarks.Count > 0 ? windowMarks[windowMarks.Count - 1] : 1;
			if(groups.Count <= floor)
			{
				GUI.LogOnce("GUI Error: " + caller + " without a matching begin");
				return;
			}
			Group g = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			RectOffset pad = style != null ? style.padding : new RectOffset();
			Vector2 s = Size(g);
			Place(s.x + pad.left + pad.right, s.y + pad.top + pad.bottom, new RectOffset());
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginGroup(true, null); }
		public static void EndHorizontal() { EndGroup("EndHorizontal", null); }
		public static void BeginVertical(params GUILayoutOption[] options) { BeginGroup(false, null); }
		public static void EndVertical() { EndGroup("EndVertical", null); }

		// The rect for content in a style, with the options applied.
		static Rect GetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			if(style == null)
				style = GUIStyle.none;
			Vector2 size = style.CalcSize(content);
			if(options != null)
			{
				foreach(GUILayoutOption o in options)
				{
					switch(o.type)
					{
						case GUILayoutOption.Type.fixedWidth: size.x = o.value; break;
						case GUILayoutOption.Type.fixedHeight: size.y = o.value; break;
						case GUILayoutOption.Type.minWidth: size.x = Math.Max(size.x, o.value); break;
					}
				}
			}
			return Place(size.x, size.y, style.margin);
		}

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Label(GetRect(content, style, options), content, style);
		}

		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }

		// ---- windows ----

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return Window(id, screenRect, func, new GUIContent(text), GUI.skin.window, options); }

		/// A window laid out automatically: it grows to fit what its function draws (as measured
		/// in the previous pass), starting below the title at the style's padding.
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			if(style == null)
				style = GUIStyle.none;
			Vector2 need;
			if(windowSizes.TryGetValue(id, out need))
				screenRect = new Rect(screenRect.x, screenRect.y, Math.Max(screenRect.width, need.x), Math.Max(screenRect.height, need.y));
			GUI.DoWindow(id, screenRect, func, content, style, true);
			return screenRect;
		}

		internal static void BeginWindowLayout(GUIStyle style)
		{
			windowMarks.Add(groups.Count + 1);
			Group g = new Group();
			g.x0 = style.padding.left;
			g.y0 = style.padding.top;
			groups.Add(g);
		}

		internal static void EndWindowLayout(int id, GUIStyle style)
		{
			int mark = windowMarks.Count > 0 ? windowMarks[windowMarks.Count - 1] : 1;
			if(groups.Count > mark)
				GUI.LogOnce("GUI Error: GUILayout Begin and End calls are not balanced in window " + id);
			while(groups.Count > mark)
				groups.RemoveAt(groups.Count - 1);
			if(groups.Count == mark && mark > 0)
			{
				Group root = groups[groups.Count - 1];
				groups.RemoveAt(groups.Count - 1);
				Vector2 s = Size(root);
				windowSizes[id] = new Vector2(style.padding.left + s.x + style.padding.right, style.padding.top + s.y + style.padding.bottom);
			}
			if(windowMarks.Count > 0)
				windowMarks.RemoveAt(windowMarks.Count - 1);
		}
	}

	public sealed class GUILayoutOption
	{
		internal enum Type { fixedWidth, fixedHeight, minWidth }

		internal Type type;
		internal float value;

		internal GUILayoutOption(Type type, float value)
		{
			this.type = type;
			this.value = value;
		}
	}

	public enum FocusType { Native, Passive }

	public static class GUIUtility
	{
		internal static int nextId = 1;

		/// The id of the control being pressed, 0 for none.
		public static int hotControl;
		public static int keyboardControl;

		/// Ids count up from 1 in each pass, so a control keeps its id between passes while the
		/// OnGUI calls the same controls in the same order.
		public static int GetControlID(FocusType focus)
		{
			return nextId++;
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8,
		Used = 12
	}

	/// <summary>
	/// The event an OnGUI pass handles. The mouse position is kept on the screen (origin top
	/// left) and read in the current GUI space: GUI.matrix and the groups undone.
	/// </summary>
	public class Event
	{
		public static Event current { get; set; }

		Vector2 screenMouse;

		public EventType type;
		public KeyCode keyCode;
		public char character;
		public int clickCount;

		internal Event(EventType type, Vector2 screenMouse)
		{
			this.type = type;
			this.screenMouse = screenMouse;
			if(type == EventType.MouseDown || type == EventType.MouseUp)
				clickCount = 1;
		}

		public Vector2 mousePosition
		{
			get { return GUI.ScreenToGUI(screenMouse); }
		}

		public bool isKey
		{
			get { return type == EventType.KeyDown || type == EventType.KeyUp; }
		}

		/// Marks the event handled; the controls after this one see it as Used.
		public void Use()
		{
			type = EventType.Used;
		}

		public override string ToString()
		{
			return "Event:" + type + " " + screenMouse + (isKey ? " " + keyCode : "");
		}
	}

	public enum ScaleMode { StretchToFill, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

	public enum FontStyle { Normal, Bold, BoldAndItalic }

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		/// The rect grown by these amounts on each side.
		public Rect Add(Rect rect)
		{
			return new Rect(rect.x - left, rect.y - top, rect.width + left + right, rect.height + top + bottom);
		}

		internal RectOffset Copy()
		{
			return new RectOffset(left, right, top, bottom);
		}

		public override string ToString()
		{
			return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public static GUIContent none { get { return new GUIContent(""); } }

		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }

		internal bool isEmpty { get { return string.IsNullOrEmpty(text) && image == null; } }

		internal static GUIContent[] Make(string[] texts)
		{
			GUIContent[] c = new GUIContent[texts == null ? 0 : texts.Length];
			for(int i = 0; i < c.Length; i++)
				c[i] = new GUIContent(texts[i]);
			return c;
		}
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = new Color(0, 0, 0, 1);

		internal GUIStyleState Copy()
		{
			GUIStyleState s = new GUIStyleState();
			s.background = background;
			s.textColor = textColor;
			return s;
		}
	}

	/// <summary>
	/// How a control looks: background per state, text, margins and padding. Sizes are plain
	/// estimates: a character is about 0.55 of the font size wide, a line 1.25 of it high.
	/// </summary>
	[Serializable]
	public class GUIStyle
	{
		internal const int DefaultFontSize = 14;

		[SerializeField] string m_Name = "";
		[SerializeField] GUIStyleState m_Normal = new GUIStyleState();
		[SerializeField] GUIStyleState m_Hover = new GUIStyleState();
		[SerializeField] GUIStyleState m_Active = new GUIStyleState();
		[SerializeField] GUIStyleState m_OnNormal = new GUIStyleState();
		[SerializeField] GUIStyleState m_OnHover = new GUIStyleState();
		[SerializeField] GUIStyleState m_OnActive = new GUIStyleState();
		[SerializeField] RectOffset m_Margin = new RectOffset();
		[SerializeField] RectOffset m_Padding = new RectOffset();
		[SerializeField] int m_FontSize;
		[SerializeField] FontStyle m_FontStyle;
		[SerializeField] TextAnchor m_Alignment;
		[SerializeField] bool m_WordWrap;
		[SerializeField] float m_FixedWidth;
		[SerializeField] float m_FixedHeight;

		static GUIStyle noneStyle;

		/// The style that draws nothing of its own.
		public static GUIStyle none
		{
			get
			{
				if(noneStyle == null)
					noneStyle = new GUIStyle();
				return noneStyle;
			}
		}

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if(other == null)
				return;
			m_Name = other.m_Name;
			m_Normal = other.m_Normal.Copy();
			m_Hover = other.m_Hover.Copy();
			m_Active = other.m_Active.Copy();
			m_OnNormal = other.m_OnNormal.Copy();
			m_OnHover = other.m_OnHover.Copy();
			m_OnActive = other.m_OnActive.Copy();
			m_Margin = other.m_Margin.Copy();
			m_Padding = other.m_Padding.Copy();
			m_FontSize = other.m_FontSize;
			m_FontStyle = other.m_FontStyle;
			m_Alignment = other.m_Alignment;
			m_WordWrap = other.m_WordWrap;
			m_FixedWidth = other.m_FixedWidth;
			m_FixedHeight = other.m_FixedHeight;
		}

		internal GUIStyle(string name, RectOffset margin, RectOffset padding, TextAnchor alignment, bool wordWrap)
		{
			m_Name = name;
			m_Margin = margin;
			m_Padding = padding;
			m_Alignment = alignment;
			m_WordWrap = wordWrap;
		}

		/// A string stands for the style of that name in the current skin.
		public static implicit operator GUIStyle(string name)
		{
			return GUI.skin.GetStyle(name);
		}

		public string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public GUIStyleState normal { get { return m_Normal; } set { m_Normal = value; } }
		public RectOffset margin { get { return m_Margin; } set { m_Margin = value; } }
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public float fixedWidth { get { return m_FixedWidth; } set { m_FixedWidth = value; } }
		public float fixedHeight { get { return m_FixedHeight; } set { m_FixedHeight = value; } }

		int size { get { return m_FontSize > 0 ? m_FontSize : DefaultFontSize; } }

		bool bold { get { return m_FontStyle == FontStyle.Bold || m_FontStyle == FontStyle.BoldAndItalic; } }

		internal static float LineHeight(int fontSize)
		{
			return (float) Math.Ceiling(fontSize * 1.25f);
		}

		static float CharWidth(int fontSize, bool bold)
		{
			return fontSize * (bold ? 0.6f : 0.55f);
		}

		// Width of the longest line and height of all lines, unwrapped.
		internal static Vector2 EstimateText(string text, int fontSize, bool bold)
		{
			if(string.IsNullOrEmpty(text))
				return new Vector2(0, 0);
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach(string l in lines)
				longest = Math.Max(longest, l.Length);
			return new Vector2((float) Math.Ceiling(longest * CharWidth(fontSize, bold)), lines.Length * LineHeight(fontSize));
		}

		// Lines the text takes when wrapped at word boundaries to the width.
		static int WrappedLines(string text, float width, float charWidth)
		{
			int perLine = Math.Max(1, (int) Math.Floor(width / charWidth));
			int lines = 0;
			foreach(string paragraph in text.Split('\n'))
			{
				int count = 1, used = 0;
				foreach(string word in paragraph.Split(' '))
				{
					int len = word.Length;
					int need = used == 0 ? len : used + 1 + len;
					if(need <= perLine)
					{
						used = need;
						continue;
					}
					if(used > 0)
					{
						count++;
						used = 0;
					}
					// a word longer than a line is broken across lines
					while(len > perLine)
					{
						count++;
						len -= perLine;
					}
					used = len;
				}
				lines += count;
			}
			return lines;
		}

		/// The size the content needs in this style: text and image side by side, plus padding;
		/// a fixed width or height wins.
		public Vector2 CalcSize(GUIContent content)
		{
			Vector2 t = EstimateText(content != null ? content.text : null, size, bold);
			float w = t.x, h = t.y;
			if(content != null && content.image != null)
			{
				w += content.image.width;
				h = Math.Max(h, content.image.height);
			}
			w += m_Padding.horizontal;
			h += m_Padding.vertical;
			if(m_FixedWidth > 0)
				w = m_FixedWidth;
			if(m_FixedHeight > 0)
				h = m_FixedHeight;
			return new Vector2(w, h);
		}

		/// The height the content needs at this width, wrapping words when the style wraps.
		public float CalcHeight(GUIContent content, float width)
		{
			if(m_FixedHeight > 0)
				return m_FixedHeight;
			string text = content != null ? content.text : null;
			float h = 0;
			if(!string.IsNullOrEmpty(text))
			{
				if(m_WordWrap)
					h = WrappedLines(text, width - m_Padding.horizontal - (content.image != null ? content.image.width : 0), CharWidth(size, bold)) * LineHeight(size);
				else
					h = EstimateText(text, size, bold).y;
			}
			if(content != null && content.image != null)
				h = Math.Max(h, content.image.height);
			return h + m_Padding.vertical;
		}

		// The state a control in this style is drawn with.
		internal GUIStyleState StateFor(bool on, bool hover, bool active)
		{
			if(on)
				return active ? m_OnActive : hover ? m_OnHover : m_OnNormal;
			return active ? m_Active : hover ? m_Hover : m_Normal;
		}

		public override string ToString()
		{
			return "GUIStyle '" + m_Name + "'";
		}
	}

	/// <summary>
	/// A set of styles: the built-in ones by their fields and the custom ones, all looked up by
	/// name (case does not matter).
	/// </summary>
	public class GUISkin : ScriptableObject
	{
		[SerializeField] GUIStyle m_box;
		[SerializeField] GUIStyle m_button;
		[SerializeField] GUIStyle m_toggle;
		[SerializeField] GUIStyle m_label;
		[SerializeField] GUIStyle m_textField;
		[SerializeField] GUIStyle m_textArea;
		[SerializeField] GUIStyle m_window;
		[SerializeField] GUIStyle m_horizontalSlider;
		[SerializeField] GUIStyle m_horizontalSliderThumb;
		[SerializeField] GUIStyle m_verticalSlider;
		[SerializeField] GUIStyle m_verticalSliderThumb;
		[SerializeField] GUIStyle m_horizontalScrollbar;
		[SerializeField] GUIStyle m_verticalScrollbar;
		[SerializeField] GUIStyle m_ScrollView;
		[SerializeField] GUIStyle[] m_CustomStyles = new GUIStyle[0];

		HashSet<string> reported = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public GUISkin()
		{
			m_box = new GUIStyle("box", new RectOffset(4, 4, 4, 4), new RectOffset(4, 4, 4, 4), TextAnchor.UpperCenter, false);
			m_button = new GUIStyle("button", new RectOffset(4, 4, 4, 4), new RectOffset(6, 6, 3, 3), TextAnchor.MiddleCenter, false);
			m_toggle = new GUIStyle("toggle", new RectOffset(4, 4, 4, 4), new RectOffset(15, 0, 3, 0), TextAnchor.UpperLeft, false);
			m_label = new GUIStyle("label", new RectOffset(4, 4, 4, 4), new RectOffset(2, 2, 3, 3), TextAnchor.UpperLeft, true);
			m_textField = new GUIStyle("textfield", new RectOffset(4, 4, 4, 4), new RectOffset(3, 3, 3, 3), TextAnchor.UpperLeft, false);
			m_textArea = new GUIStyle("textarea", new RectOffset(4, 4, 4, 4), new RectOffset(3, 3, 3, 3), TextAnchor.UpperLeft, true);
			m_window = new GUIStyle("window", new RectOffset(0, 0, 0, 0), new RectOffset(8, 8, 20, 8), TextAnchor.UpperCenter, false);
			m_horizontalSlider = new GUIStyle("horizontalslider", new RectOffset(4, 4, 4, 4), new RectOffset(-1, -1, 0, 0), TextAnchor.UpperLeft, false);
			m_horizontalSliderThumb = new GUIStyle("horizontalsliderthumb", new RectOffset(0, 0, 0, 0), new RectOffset(7, 7, 0, 0), TextAnchor.UpperLeft, false);
			m_verticalSlider = new GUIStyle("verticalslider", new RectOffset(4, 4, 4, 4), new RectOffset(0, 0, -1, -1), TextAnchor.UpperLeft, false);
			m_verticalSliderThumb = new GUIStyle("verticalsliderthumb", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 7, 7), TextAnchor.UpperLeft, false);
			m_horizontalScrollbar = new GUIStyle("horizontalscrollbar", new RectOffset(4, 4, 1, 4), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false);
			m_verticalScrollbar = new GUIStyle("verticalscrollbar", new RectOffset(1, 4, 4, 4), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false);
			m_ScrollView = new GUIStyle("scrollview", new RectOffset(0, 0, 0, 0), new RectOffset(0, 0, 0, 0), TextAnchor.UpperLeft, false);
		}

		public GUIStyle box { get { return m_box; } set { m_box = value; } }
		public GUIStyle button { get { return m_button; } set { m_button = value; } }
		public GUIStyle label { get { return m_label; } set { m_label = value; } }
		public GUIStyle window { get { return m_window; } set { m_window = value; } }
		public GUIStyle horizontalScrollbar { get { return m_horizontalScrollbar; } set { m_horizontalScrollbar = value; } }
		public GUIStyle verticalScrollbar { get { return m_verticalScrollbar; } set { m_verticalScrollbar = value; } }
		public GUIStyle scrollView { get { return m_ScrollView; } set { m_ScrollView = value; } }
		public GUIStyle[] customStyles { get { return m_CustomStyles; } set { m_CustomStyles = value ?? new GUIStyle[0]; } }

		IEnumerable<GUIStyle> builtins
		{
			get
			{
				yield return m_box;
				yield return m_button;
				yield return m_toggle;
				yield return m_label;
				yield return m_textField;
				yield return m_textArea;
				yield return m_window;
				yield return m_horizontalSlider;
				yield return m_horizontalSliderThumb;
				yield return m_verticalSlider;
				yield return m_verticalSliderThumb;
				yield return m_horizontalScrollbar;
				yield return m_verticalScrollbar;
				yield return m_ScrollView;
			}
		}

		/// The style of that name, or null.
		public GUIStyle FindStyle(string styleName)
		{
			if(styleName == null)
				return null;
			foreach(GUIStyle s in builtins)
				if(s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
					return s;
			if(m_CustomStyles != null)
				foreach(GUIStyle s in m_CustomStyles)
					if(s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase))
						return s;
			return null;
		}

		/// The style of that name; a name the skin lacks logs an error (once per name) and gives
		/// a plain style.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if(s != null)
				return s;
			if(reported.Add(styleName ?? ""))
				Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "' " + (Event.current != null ? Event.current.type.ToString() : ""));
			return new GUIStyle();
		}

		// Each copy owns its styles.
		protected internal override void AfterClone()
		{
			m_box = new GUIStyle(m_box);
			m_button = new GUIStyle(m_button);
			m_toggle = new GUIStyle(m_toggle);
			m_label = new GUIStyle(m_label);
			m_textField = new GUIStyle(m_textField);
			m_textArea = new GUIStyle(m_textArea);
			m_window = new GUIStyle(m_window);
			m_horizontalSlider = new GUIStyle(m_horizontalSlider);
			m_horizontalSliderThumb = new GUIStyle(m_horizontalSliderThumb);
			m_verticalSlider = new GUIStyle(m_verticalSlider);
			m_verticalSliderThumb = new GUIStyle(m_verticalSliderThumb);
			m_horizontalScrollbar = new GUIStyle(m_horizontalScrollbar);
			m_verticalScrollbar = new GUIStyle(m_verticalScrollbar);
			m_ScrollView = new GUIStyle(m_ScrollView);
			GUIStyle[] custom = new GUIStyle[m_CustomStyles.Length];
			for(int i = 0; i < custom.Length; i++)
				custom[i] = m_CustomStyles[i] == null ? null : new GUIStyle(m_CustomStyles[i]);
			m_CustomStyles = custom;
			reported = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// A font: its material draws its text.
	/// </summary>
	public class Font : Object
	{
		public Material material;

		static Font builtin;

		public Font(string name)
		{
			this.name = name;
		}

		// The engine's own font, used where none is set; its material is the GUI text shader's.
		internal static Font builtinFont
		{
			get
			{
				if(builtin == null)
				{
					builtin = new Font("Arial");
					builtin.material = new Material(Shader.Find("GUI/Text Shader"));
					builtin.material.name = "Font Material";
				}
				return builtin;
			}
		}
	}

	/// <summary>
	/// Text drawn on the screen at the object's position (x and y from 0 to 1, origin bottom left).
	/// </summary>
	public class GUIText : Behaviour
	{
		public string text = "";
		Font ownFont;
		Material ownMaterial;

		/// The font set, or the engine's own.
		public Font font
		{
			get { return ownFont != null ? ownFont : Font.builtinFont; }
			set { ownFont = value; }
		}

		/// Its own material once one is set, the font's otherwise.
		public Material material
		{
			get { return ownMaterial != null ? ownMaterial : font.material; }
			set { ownMaterial = value; }
		}
	}

	/// <summary>
	/// A texture drawn on the screen at the object's position (x and y from 0 to 1, origin bottom
	/// left), its size the object's scale times the screen plus the pixel inset. A color of 0.5
	/// grey draws the texture as it is.
	/// </summary>
	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
