// Stand-in for Unity's scene and prefab files: reads the plain text format of levels and prefabs (one object a line, indentation for children, components and member values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Builds objects from text. A line: `name [Type [member=value ...]] ...`; two more spaces of
	/// indent make a child of the nearest less-indented line above; blank lines and `#` lines are
	/// skipped. All objects and components are made first, then the members are set (so `@path`
	/// may refer forward). No messages are sent here.
	/// </summary>
	internal static class PrefabText
	{
		sealed class Assignment
		{
			public GameObject go;
			public Component target;   // null: the GameObject or its Transform
			public string member;
			public string raw;
			public int line;
		}

		sealed class Context
		{
			public string file;
			public int line;
			public bool scene;
			public List<GameObject> roots;
			public string member;
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>A prefab template (not in the scene) from text with exactly one root line.</summary>
		internal static GameObject LoadPrefab(string text, string file)
		{
			List<GameObject> roots = build(text, file, false);
			if (roots.Count != 1)
				throw new FormatException(file + ": a prefab must have exactly one root line, not " + roots.Count);
			return roots[0];
		}

		/// <summary>Scene objects from level text; returns the top-level objects in file order.</summary>
		internal static List<GameObject> LoadLevel(string text, string file)
		{
			return build(text, file, true);
		}

		static Exception error(string file, int line, string message)
		{
			return new FormatException(file + ":" + line + ": " + message);
		}

		static List<GameObject> build(string text, string file, bool scene)
		{
			var roots = new List<GameObject>();
			var made = new List<GameObject>();
			var assignments = new List<Assignment>();
			var stack = new List<KeyValuePair<int, GameObject>>();
			try
			{
				string[] lines = text.Split('\n');
				for (int i = 0; i < lines.Length; i++)
				{
					int n = i + 1;
					string line = lines[i].TrimEnd('\r');
					int indent = 0;
					while (indent < line.Length && line[indent] == ' ') indent++;
					string body = line.Substring(indent).TrimEnd();
					if (body.Length == 0 || body[0] == '#') continue;
					if (body[0] == '\t') throw error(file, n, "indent with spaces, not tabs");
					List<string> tokens = tokenize(body, file, n);
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= indent)
						stack.RemoveAt(stack.Count - 1);
					GameObject go = new GameObject(unquote(tokens[0], file, n), scene, true);
					made.Add(go);
					if (stack.Count > 0) go.transform.Attach(stack[stack.Count - 1].Value.transform);
					else roots.Add(go);
					stack.Add(new KeyValuePair<int, GameObject>(indent, go));
					Component target = null;
					for (int k = 1; k < tokens.Count; k++)
					{
						int eq = indexOfUnquoted(tokens[k], '=');
						if (eq < 0)
							target = go.AddComponent(resolveType(unquote(tokens[k], file, n), file, n));
						else if (eq == 0)
							throw error(file, n, "no member name before '=' in " + tokens[k]);
						else
							assignments.Add(new Assignment { go = go, target = target, member = tokens[k].Substring(0, eq), raw = tokens[k].Substring(eq + 1), line = n });
					}
				}
				var ctx = new Context { file = file, scene = scene, roots = roots };
				foreach (Assignment a in assignments)
				{
					ctx.line = a.line;
					ctx.member = a.member;
					assign(a, ctx);
				}
			}
			catch
			{
				foreach (GameObject go in made)
				{
					go.destroyed = true;
					foreach (Component c in go.components)
						c.destroyed = true;
				}
				if (scene)
				{
					Host.objects.RemoveAll(o => o.destroyed);
					Host.components.RemoveAll(c => c.destroyed);
					Host.cameras.RemoveAll(c => c.destroyed);
					Host.colliders.RemoveAll(c => c.destroyed);
					Host.animations.RemoveAll(c => c.destroyed);
				}
				throw;
			}
			foreach (GameObject go in made)
				go.constructing = false;
			return roots;
		}

		// ---------------------------------------------------------------- tokens

		/// <summary>Splits on whitespace outside quotes; tokens keep their quotes and escapes.</summary>
		static List<string> tokenize(string body, string file, int line)
		{
			var tokens = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < body.Length; i++)
			{
				char c = body[i];
				if (quoted)
				{
					sb.Append(c);
					if (c == '\\' && i + 1 < body.Length) sb.Append(body[++i]);
					else if (c == '"') quoted = false;
				}
				else if (c == ' ' || c == '\t')
				{
					if (sb.Length > 0) tokens.Add(sb.ToString());
					sb.Clear();
				}
				else
				{
					sb.Append(c);
					if (c == '"') quoted = true;
				}
			}
			if (quoted) throw error(file, line, "unterminated quote");
			if (sb.Length > 0) tokens.Add(sb.ToString());
			return tokens;
		}

		/// <summary>The text with quotes removed and escapes (\n, \t, \", \\) read inside them.</summary>
		static string unquote(string raw, string file, int line)
		{
			var sb = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < raw.Length; i++)
			{
				char c = raw[i];
				if (c == '"') quoted = !quoted;
				else if (quoted && c == '\\' && i + 1 < raw.Length)
				{
					char e = raw[++i];
					sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
				}
				else sb.Append(c);
			}
			if (quoted) throw error(file, line, "unterminated quote");
			return sb.ToString();
		}

		static int indexOfUnquoted(string raw, char ch)
		{
			bool quoted = false;
			for (int i = 0; i < raw.Length; i++)
			{
				char c = raw[i];
				if (quoted && c == '\\') i++;
				else if (c == '"') quoted = !quoted;
				else if (!quoted && c == ch) return i;
			}
			return -1;
		}

		static List<string> splitUnquoted(string raw, char ch)
		{
			var parts = new List<string>();
			int start = 0, i;
			while ((i = indexOfUnquoted(raw.Substring(start), ch)) >= 0)
			{
				parts.Add(raw.Substring(start, i));
				start += i + 1;
			}
			parts.Add(raw.Substring(start));
			return parts;
		}

		// ---------------------------------------------------------------- types

		/// <summary>A component type by simple name: engine types, then global types of this assembly, then other loaded assemblies.</summary>
		static Type resolveType(string name, string file, int line)
		{
			Type t;
			if (!typeCache.TryGetValue(name, out t))
			{
				Assembly own = typeof(GameObject).Assembly;
				// Types are looked up by simple name, where Unity's saved data refers to a script
				// asset by GUID. If two component classes share a name, the first one found wins:
				// first the engine namespace, then a global type of this assembly, then the global
				// types of the other loaded assemblies in their load order. The result is cached
				// by name, so a type loaded later never replaces it.
				t = own.GetType("UnityEngine." + name) ?? own.GetType(name) ?? searchLoaded(name);
				if (t == null)
				{
					loadReferenced();
					t = searchLoaded(name);
				}
				if (t != null) typeCache[name] = t;
			}
			if (t == null) throw error(file, line, "unknown component type " + name);
			if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition)
				throw error(file, line, name + " is not a component type");
			return t;
		}

		static Type searchLoaded(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a == typeof(GameObject).Assembly || a.IsDynamic) continue;
				Type t = a.GetType(name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		/// <summary>
		/// Loads the assemblies referenced (transitively) by the loaded ones and the entry
		/// assembly, then the other assemblies beside the program (a project reference whose types
		/// the program never names is not in its metadata), framework ones aside.
		/// </summary>
		static void loadReferenced()
		{
			var seen = new HashSet<string>();
			var todo = new Queue<Assembly>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				seen.Add(a.GetName().Name);
				if (!a.IsDynamic) todo.Enqueue(a);
			}
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null) todo.Enqueue(entry);
			while (todo.Count > 0)
			{
				AssemblyName[] refs;
				try
				{
					refs = todo.Dequeue().GetReferencedAssemblies();
				}
				catch
				{
					continue;
				}
				foreach (AssemblyName r in refs)
				{
					string n = r.Name;
					if (n == null || !seen.Add(n) || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib")
						continue;
					try
					{
						todo.Enqueue(Assembly.Load(r));
					}
					catch
					{
					}
				}
			}
			string[] files;
			try
			{
				files = System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll");
			}
			catch
			{
				return;
			}
			foreach (string f in files)
			{
				string n = System.IO.Path.GetFileNameWithoutExtension(f);
				if (seen.Contains(n) || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib")
					continue;
				try
				{
					Assembly.Load(AssemblyName.GetAssemblyName(f));
				}
				catch
				{
				}
			}
		}

		// ---------------------------------------------------------------- members

		static void assign(Assignment a, Context ctx)
		{
			if (a.target == null)
			{
				GameObject go = a.go;
				switch (a.member)
				{
					case "name": go.name = (string)convert(a.raw, typeof(string), ctx); return;
					case "tag": go.tag = (string)convert(a.raw, typeof(string), ctx); return;
					case "layer": go.layer = (int)convert(a.raw, typeof(int), ctx); return;
					case "active": go.activeSelfValue = (bool)convert(a.raw, typeof(bool), ctx); return;
					case "position": go.transform.position = (Vector3)convert(a.raw, typeof(Vector3), ctx); return;
					case "localPosition": go.transform.localPosition = (Vector3)convert(a.raw, typeof(Vector3), ctx); return;
					case "localScale": go.transform.localScale = (Vector3)convert(a.raw, typeof(Vector3), ctx); return;
					case "eulerAngles": go.transform.eulerAngles = (Vector3)convert(a.raw, typeof(Vector3), ctx); return;
				}
				throw error(ctx.file, ctx.line, "before any component only name, tag, layer, active, position, localPosition, localScale and eulerAngles can be set, not " + a.member);
			}
			Type type = a.target.GetType();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(a.member, flags);
				if (f != null)
				{
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
						throw error(ctx.file, ctx.line, type.Name + "." + a.member + " is not a public or [SerializeField] field");
					f.SetValue(a.target, convert(a.raw, f.FieldType, ctx));
					return;
				}
				// Unlike Unity, whose saved scenes and prefabs hold only serialized fields, this
				// also sets properties. It calls a public setter, or a non-public setter on a
				// property with a public getter, while loading, so any code in that setter runs at
				// that point.
				PropertyInfo p = t.GetProperty(a.member, flags);
				if (p != null)
				{
					MethodInfo set = p.GetSetMethod(true);
					if (set == null || (!set.IsPublic && p.GetGetMethod() == null) || p.GetIndexParameters().Length > 0)
						throw error(ctx.file, ctx.line, type.Name + "." + a.member + " is not a public property that can be set");
					object value = convert(a.raw, p.PropertyType, ctx);
					try
					{
						p.SetValue(a.target, value);
					}
					catch (TargetInvocationException e)
					{
						throw error(ctx.file, ctx.line, type.Name + "." + a.member + ": " + e.InnerException);
					}
					return;
				}
			}
			throw error(ctx.file, ctx.line, type.Name + " has no member " + a.member);
		}

		static object convert(string raw, Type type, Context ctx)
		{
			try
			{
				if (type.IsArray && type.GetArrayRank() == 1)
				{
					Type e = type.GetElementType();
					List<string> parts = listParts(raw);
					Array array = Array.CreateInstance(e, parts.Count);
					for (int i = 0; i < parts.Count; i++)
						array.SetValue(scalar(parts[i], e, ctx), i);
					return array;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					Type e = type.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(type);
					foreach (string part in listParts(raw))
						list.Add(scalar(part, e, ctx));
					return list;
				}
				return scalar(raw, type, ctx);
			}
			catch (FormatException e) when (!e.Message.StartsWith(ctx.file + ":"))
			{
				throw error(ctx.file, ctx.line, ctx.member + ": " + e.Message);
			}
			catch (OverflowException e)
			{
				throw error(ctx.file, ctx.line, ctx.member + ": " + e.Message);
			}
		}

		static List<string> listParts(string raw)
		{
			List<string> parts = splitUnquoted(raw, ';');
			parts.RemoveAll(p => p.Length == 0);
			return parts;
		}

		static object scalar(string raw, Type type, Context ctx)
		{
			bool quoted = raw.StartsWith("\"");
			string v = unquote(raw, ctx.file, ctx.line);
			if (!quoted)
			{
				// Object references are written as a hierarchy path (@) or a Resources path
				// (res:), where Unity's files refer by file ID and asset GUID. Each path step
				// takes the first child with that name, so of siblings with the same name only the
				// first can be referenced.
				if (v.StartsWith("@")) return reference(v.Substring(1), type, ctx);
				if (v.StartsWith("res:")) return resource(v.Substring(4), type, ctx);
				if (v == "blank" && Resources.IsArt(type)) return Resources.BlankAsset(type, ctx.member);
			}
			if (type == typeof(string)) return v;
			if (type == typeof(bool))
			{
				if (v == "true" || v == "True") return true;
				if (v == "false" || v == "False") return false;
				throw error(ctx.file, ctx.line, ctx.member + ": " + v + " is not true or false");
			}
			if (type.IsEnum)
			{
				object r;
				if (!Enum.TryParse(type, v, false, out r))
					throw error(ctx.file, ctx.line, ctx.member + ": " + v + " is not a " + type.Name);
				return r;
			}
			if (type.IsPrimitive) return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
			if (type == typeof(Vector2)) { float[] f = floats(v, 2, 2, ctx); return new Vector2(f[0], f[1]); }
			if (type == typeof(Vector3)) { float[] f = floats(v, 2, 3, ctx); return new Vector3(f[0], f[1], f[2]); }
			if (type == typeof(Vector4)) { float[] f = floats(v, 2, 4, ctx); return new Vector4(f[0], f[1], f[2], f[3]); }
			if (type == typeof(Color)) { float[] f = floats(v, 3, 4, ctx); return new Color(f[0], f[1], f[2], v.Split(',').Length == 4 ? f[3] : 1f); }
			if (type == typeof(LayerMask)) return (LayerMask)int.Parse(v, NumberStyles.Integer, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
				throw error(ctx.file, ctx.line, ctx.member + ": a " + type.Name + " is given as @path, res:path" + (Resources.IsArt(type) ? " or blank" : ""));
			throw error(ctx.file, ctx.line, ctx.member + ": values of type " + type.Name + " cannot be written in text");
		}

		static float[] floats(string v, int min, int max, Context ctx)
		{
			string[] parts = v.Split(',');
			if (parts.Length < min || parts.Length > max)
				throw error(ctx.file, ctx.line, ctx.member + ": expected " + min + (min == max ? "" : " to " + max) + " numbers separated by commas, not " + v);
			float[] f = new float[4];
			for (int i = 0; i < parts.Length; i++)
				f[i] = float.Parse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture);
			return f;
		}

		/// <summary>The object at path (prefab: from the root, "." = the root; level: first step names a top-level object), as type.</summary>
		static object reference(string path, Type type, Context ctx)
		{
			GameObject go = null;
			if (ctx.scene)
			{
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject r in ctx.roots)
					if (r.name == first)
					{
						go = r;
						break;
					}
				if (go != null && slash >= 0)
				{
					Transform t = go.transform.Find(path.Substring(slash + 1));
					go = t == null ? null : t.gameObject;
				}
			}
			else if (path == ".")
				go = ctx.roots[0];
			else
			{
				Transform t = ctx.roots[0].transform.Find(path.StartsWith("./") ? path.Substring(2) : path);
				go = t == null ? null : t.gameObject;
			}
			if (go == null) throw error(ctx.file, ctx.line, ctx.member + ": no object at @" + path);
			return asType(go, type, "@" + path, ctx);
		}

		static object asType(GameObject go, Type type, string what, Context ctx)
		{
			if (type.IsAssignableFrom(typeof(GameObject))) return go;
			if (type == typeof(Transform)) return go.transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				Component c = go.GetComponent(type);
				if (c == null) throw error(ctx.file, ctx.line, ctx.member + ": " + what + " has no " + type.Name);
				return c;
			}
			throw error(ctx.file, ctx.line, ctx.member + ": " + what + " is an object, not a " + type.Name);
		}

		/// <summary>Resources.Load(path): the template GameObject, its component of the member's type, or an art asset.</summary>
		static object resource(string path, Type type, Context ctx)
		{
			Object o = type.IsAssignableFrom(typeof(GameObject)) ? Resources.Load(path) : Resources.Load(path, type);
			if (o == null) throw error(ctx.file, ctx.line, ctx.member + ": no resource " + path + " for a " + type.Name);
			return o;
		}
	}
}
