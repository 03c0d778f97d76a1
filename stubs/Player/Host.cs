// Stands in for the Unity player: registers the scene table (the root objects and components that the Unity scenes
// would hold), loads tsSignIn, runs the frame loop and turns typed commands into what a player's taps would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    public static class Host
    {
        /// <summary>Each scene's root objects: a name, then the components it carries (game types by name; a type that
        /// the build does not hold yet is skipped with a note on standard error).</summary>
        static readonly string[][][] SceneTable =
        {
            new[] // tsSignIn: the managers share one object that ManagerMain keeps across scenes; each scene has its own canvas.
            {
                new[] { "GameManager", "ManagerMain", "ManagerConnect", "ManagerData", "ManagerSave", "ManagerBundle", "ManagerUI", "GMManager" },
                new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" },
                new[] { "Main Camera", "UnityEngine.Camera" },
                new[] { "SignInEntry", "SignInEntry" },
            },
            new[] // tsMainGame
            {
                new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" },
                new[] { "Main Camera", "UnityEngine.Camera" },
                new[] { "MainGameEntry", "MainGameEntry" },
                new[] { "MainGameBasePanel", "UGui.MainGameBasePanel" },
                new[] { "RightRoomPanel", "UGui.RightRoomPanel" },
                new[] { "ToyPlaceManager", "ToyPlaceManager" },
                new[] { "TeamMembers", "TeamMembers" },
                new[] { "MainGameRemind", "MainGameRemind" },
                new[] { "GameBaseMode", "ZalviMex.GameBaseMode" },
                new[] { "EventManager", "EventObj", "Button_FormManager" }, // the stage menu's shared EventObj (StageEntryHandler)
                // The older NGUI board that ManagerUI.Init finds by name (its forms found with GetComponentInChildren).
                new[] { "Panel_Down", "Button_Fine", "UIButton" },
                new[] { "Panel_BoardBackground" },
                new[] { "IemBox" }, // the item slots Containt_UseItem finds by name
                new[] { "Panel_Inspect", "Panel_Inspect" },
                new[] { "Panel_Bian", "MainBoad", "Button_Fine" },
                new[] { "PageContainer", "Container_OptionSet",
                    "Container_Evolution", "Containt_MissionAbout",
                    "Container_Mix", "Container_DayMission", "Container_Bag", "Container_Daily" }, // and its children named after their forms (PrefabLists.txt)
                new[] { "Panel_JumpWindow", "Button_Fine" },
                new[] { "Panel_JumpWindow_2" },
                new[] { "Panel_JumpWindow_3", "JumpShow_Character" },
                new[] { "Panel_TipsWindow", "Tips", "GetTips", "SimpleGetTip", "TipsScrollbar", "TipsMix", "TipMessage" },
                new[] { "Panel_ChapterTitle", "Panel_ChapterTitle", "TweenAlpha", "CS_TweenPlayer" }, // the chapter banner a chapter row's stage page plays
            },
            new[] // tsMainEvent
            {
                new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" },
                new[] { "Main Camera", "UnityEngine.Camera" },
                new[] { "EventEntry", "EventEntry" },
                new[] { "EventManager", "EventManager", "Button_FormManager" },
                new[] { "EventCharacter", "EventCharacter", "SourceLoader" },
                new[] { "EventScrollController", "EventScrollController" },
                new[] { "Panel_EventUI", "Panel_EventUI", "UIPanel", "TweenAlpha" },
                new[] { "_controller", "UnityEngine.BoxCollider" },
                new[] { "EventInput", "UIPanel" },
                new[] { "Panel_ChapterTitle", "Panel_ChapterTitle", "TweenAlpha", "CS_TweenPlayer" },
            },
            new[] // tsMainBattle
            {
                new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" },
                new[] { "Main Camera", "UnityEngine.Camera", "ZalviMex.BattleCamera" },
                new[] { "BattleEntry", "BattleEntry" },
                new[] { "GameBattleMode", "ZalviMex.GameBattleMode", "ScoreKeeper" }, // its [RequireComponent]s add one BattleViewSystem and one CTBSystem
                new[] { "CheckIfContinue", "UnityEngine.BoxCollider" }, // the full-screen collider a lost battle enables (GameOver)
                // Signed in: the standalone setting the editor's scene holds, switched off (GameBattleMode's crystal and tutorial checks look for it).
                new[] { "BattleStandaloneSetting", "ZalviMex.BattleStandaloneSetting" },
                // Played with no sign-in (no ManagerMain, e.g. PLAYER_SCENE=tsMainBattle): the standalone setting with the managers it brings.
                new[] { "MyManager", "ManagerMain", "ManagerConnect", "ManagerData", "ManagerSave", "ManagerBundle", "ManagerUI", "ZalviMex.BattleStandaloneSetting" },
            },
            new[] { new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" } }, // EmptyScene
        };
        /// <summary>tsMainBattle as the older NGUI build held it, with the older controller BattleManager in place of GameBattleMode
        /// (nothing in the code says which one the scene holds; PLAYER_BATTLE=BattleManager picks this one).</summary>
        static readonly string[][] OlderBattleScene =
        {
            new[] { "Canvas", "UnityEngine.Canvas", "UGui.CanvasControl" },
            new[] { "Main Camera", "UnityEngine.Camera", "CameraController" },
            new[] { "BattleManager", "BattleManager" },
            new[] { "ActionUI", "ActionUI" },
            new[] { "BackPack", "BackPackController" },
            new[] { "SkillBtnManager", "SkillBtnManager" },
            new[] { "AddFunc", "AddFuncController" }, // the little games, children named after them
            new[] { "UI Root" },
            new[] { "CheckIfContinue", "UnityEngine.BoxCollider" },
            new[] { "Panel_BattleResult", "Panel_BattleResult", "TweenScale" },
            new[] { "Panel_TipsWindow", "Tips" },
            new[] { "Panel_Pause" }, // the pause menu on its child (PrefabLists.txt)
        };
        static readonly string[] SceneNames = { "tsSignIn", "tsMainGame", "tsMainEvent", "tsMainBattle", "EmptyScene" };

        /// <summary>The lists that the game's prefabs and scene objects hold and its code indexes (PrefabLists.txt beside the Player: prefab or root,
        /// list field, length on each line, then the entries' types when the list's own type is abstract; the prefabs are not here, so their placeholders get that many blank entries).</summary>
        static readonly string[][] PrefabLists = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "PrefabLists.txt"))
            .Select(l => l.Split('#')[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length >= 3).ToArray();

        static void FillLists(GameObject prefab)
        {
            // A child line (path with '/', a space in a name as %20): the prefab's child at that path carries the component, with its fields set (name=value, lists by commas).
            foreach (string[] entry in PrefabLists.Where(e => e[0] == prefab.name && e[1].Contains('/')))
            {
                GameObject at = prefab.transform.Find(Uri.UnescapeDataString(entry[1].Trim('/'))).gameObject;
                Type type = Find(entry[2].TrimEnd('+')); // a later line sets more fields of the same component; "Type+" adds one more of that type
                Component child = entry[2].EndsWith("+") ? at.AddComponent(type) : at.GetComponent(type) ?? at.AddComponent(type);
                foreach (string[] set in entry.Skip(3).Select(a => a.Split(new[] { '=' }, 2)))
                {
                    object data = child; // a field of a data object the component holds is named by its path, e.g. BattleInfo.CurWave, Groups.0.Members.0.Type
                    string[] names = set[0].Split('.');
                    foreach (string n in names.Take(names.Length - 1)) data = Step(data, n);
                    FieldInfo f = data.GetType().GetField(names.Last(), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                    if (set[1] == "none") { var made = f.GetValue(child) as Component; if (made != null && made.transform.parent == child.transform) UnityEngine.Object.DestroyImmediate(made.gameObject); f.SetValue(child, null); EngineHost.LeaveUnset(child, set[0]); continue; } // a reference left unset
                    f.SetValue(data, f.FieldType == typeof(List<EventDelegate>) ? Wired(prefab, set[1].Substring(1), child)
                        : set[1].StartsWith("@") ? prefab.transform.Find(set[1].Substring(1)).GetComponent(f.FieldType) // a reference to the component at that path
                        : f.FieldType == typeof(List<string>) ? set[1].Split(',').ToList() : f.FieldType.IsEnum ? Enum.Parse(f.FieldType, set[1]) : System.Convert.ChangeType(set[1], f.FieldType, CultureInfo.InvariantCulture));
                }
            }
            foreach (string[] entry in PrefabLists.Where(e => e[0] == prefab.name && !e[1].Contains('/')))
                foreach (MonoBehaviour component in prefab.GetComponents<MonoBehaviour>())
                {
                    // A field of a data object the component holds is named by its path, e.g. InitialData.PageButtonData.
                    object c = component;
                    string[] path = entry[1].Split('.');
                    for (int i = 0; i < path.Length - 1 && c != null; i++)
                    {
                        FieldInfo f = c.GetType().GetField(path[i]);
                        object next = f == null ? null : f.GetValue(c);
                        // A scene root is filled once the scene is built: the blank child or data it will hold is made now.
                        if (f != null && next == null) f.SetValue(c, next = typeof(Component).IsAssignableFrom(f.FieldType) ? EngineHost.PlaceholderChild(prefab, path[i]).AddComponent(f.FieldType) : NewData(f.FieldType));
                        c = next;
                    }
                    FieldInfo field = c == null ? null : c.GetType().GetField(path[path.Length - 1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance); // a [SerializeField] too
                    if (field == null) continue;
                    if (entry[2] == "none") { field.SetValue(c, null); EngineHost.LeaveUnset(component, entry[1]); continue; } // a reference the prefab or scene leaves unset
                    Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                    var items = Enumerable.Range(0, int.Parse(entry[2])).Select(i => typeof(Component).IsAssignableFrom(element) // an entry a child line made is that child
                        ? prefab.transform.Find(entry[1] + i).GetComponent(entry.Length > 3 ? Find(entry[3].Split(',')[i]) : element) : NewData(element)).ToArray();
                    if (field.FieldType.IsArray)
                    {
                        Array array = Array.CreateInstance(element, items.Length);
                        Array.Copy(items, array, items.Length);
                        field.SetValue(c, array);
                    }
                    else
                    {
                        var list = (System.Collections.IList)Activator.CreateInstance(field.FieldType);
                        foreach (object item in items) list.Add(item);
                        field.SetValue(c, list);
                    }
                }
        }

        /// <summary>An event wired in the inspector, "@path.Method": that method of the component at the path that has it, handed the
        /// component that raises the event (e.g. the toggle that changed).</summary>
        static List<EventDelegate> Wired(GameObject prefab, string spec, Component raiser)
        {
            int dot = spec.LastIndexOf('.');
            string method = spec.Substring(dot + 1);
            MonoBehaviour target = prefab.transform.Find(spec.Substring(0, dot)).GetComponents<MonoBehaviour>().First(c => c.GetType().GetMethod(method) != null);
            return new List<EventDelegate> { new EventDelegate(target, method, raiser) };
        }

        /// <summary>The field n of a data object, or its entry n if it is a list (made, with the ones before it, where the list is shorter).</summary>
        static object Step(object data, string n)
        {
            int i;
            if (!int.TryParse(n, out i)) { FieldInfo f = data.GetType().GetField(n); object v = f.GetValue(data); if (v == null) f.SetValue(data, v = NewData(f.FieldType)); return v; }
            var list = (System.Collections.IList)data;
            Type element = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
            while (list.Count <= i) list.Add(NewData(element));
            return list[i] ?? (list[i] = NewData(element)); // an array entry its field initializer left null (Unity makes each one)
        }

        /// <summary>A plain data entry as a prefab holds it: its strings empty.</summary>
        static object NewData(Type t)
        {
            object data = Activator.CreateInstance(t);
            foreach (FieldInfo f in t.GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(data) == null)) f.SetValue(data, "");
            return data;
        }

        static Type Find(string name)
        {
            foreach (Assembly a in new[] { typeof(UGui.BaseUiPanel).Assembly, typeof(GameObject).Assembly })
            {
                Type t = a.GetType(name) ?? a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Registers the scene table and loads tsSignIn, as the player does at start.</summary>
        public static void Start()
        {
            Resources.PlaceholderMade = FillLists;
            if (Environment.GetEnvironmentVariable("PLAYER_BATTLE") == "BattleManager") SceneTable[3] = OlderBattleScene;
            for (int i = 0; i < SceneNames.Length; i++)
            {
                string[][] roots = SceneTable[i];
                SceneManager.Register(i, SceneNames[i], () =>
                {
                    string skipped = ManagerMain.GameMain != null ? "MyManager" : "BattleStandaloneSetting"; // one standalone setting: switched off when signed in, else on with its managers
                    foreach (string[] root in roots)
                    {
                        if (root[0] == skipped) continue;
                        Type[] types = root.Skip(1).Select(n =>
                        {
                            Type t = Find(n);
                            if (t == null) Console.Error.WriteLine("Player: the build holds no " + n + "; " + root[0] + " goes without it");
                            return t;
                        }).Where(t => t != null).ToArray();
                        FillLists(EngineHost.ScenePlaceholder(root[0], types));
                    }
                });
            }
            SceneManager.LoadScene(Environment.GetEnvironmentVariable("PLAYER_SCENE") ?? "tsSignIn"); // the scene the editor plays; a build starts on tsSignIn
            // Signing in ends with a change of scene; without a server it ends on the game's own message.
            EngineHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex > 0, 30f);
            RunUntilIdle();
        }

        /// <summary>Runs frames until no request has been in flight for a simulated second (at most two minutes).</summary>
        public static void RunUntilIdle()
        {
            float quietSince = Time.realtimeSinceStartup, limit = quietSince + 120f;
            while (Time.realtimeSinceStartup - quietSince < 1f && Time.realtimeSinceStartup < limit)
            {
                EngineHost.Frame();
                if (EngineHost.Busy > 0) quietSince = Time.realtimeSinceStartup;
            }
        }

        /// <summary>Runs one typed command; false for quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1] : "";
            try
            {
                switch (words[0])
                {
                    case "show": Show(output); return true;
                    case "call": Call(rest, output); break;
                    case "set": Set(rest, output); break;
                    case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "quit": PlayerPrefs.Save(); return false;
                    default: output.WriteLine("commands: show | call [<object>/]<Type>[#n].<Method> [args] | set [<object>/]<Type>[#n].<field> <text> | wait <seconds> | quit"); return true;
                }
            }
            catch (Exception e)
            {
                Exception shown = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                output.WriteLine("! " + shown.Message);
                Console.Error.WriteLine("Player: " + shown); // the stack, in the game's log
            }
            RunUntilIdle();
            return true;
        }

        static bool IsGame(Component c) { return c is MonoBehaviour && c.GetType().Assembly == typeof(UGui.BaseUiPanel).Assembly; }

        static IEnumerable<MethodInfo> Handlers(Type t)
        {
            return t.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name.StartsWith("On") && m.DeclaringType.Assembly == t.Assembly && !m.IsSpecialName && m.GetParameters().Length <= 2)
                .GroupBy(m => m.Name).Select(g => g.First());
        }

        /// <summary>The components a player sees: the game's components that are panels, sit on a scene root, or carry handlers.</summary>
        static List<MonoBehaviour> Listed()
        {
            return EngineHost.Roots().Where(r => r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>())
                .Where(c => IsGame(c) && (c is UGui.BaseUiPanel || c.transform.parent == null || Handlers(c.GetType()).Any()))
                .ToList();
        }

        /// <summary>The screen: each listed component with the texts shown under it and its public handlers.</summary>
        public static void Show(TextWriter output)
        {
            List<MonoBehaviour> listed = Listed();
            var owners = new HashSet<GameObject>(listed.Select(c => c.gameObject));
            var texts = new Dictionary<GameObject, List<string>>();
            foreach (GameObject root in EngineHost.Roots().Where(r => r.activeInHierarchy))
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    string shown = t.GetComponents<UnityEngine.UI.Text>().FirstOrDefault()?.text ?? t.GetComponents<UILabel>().FirstOrDefault()?.text;
                    if (string.IsNullOrEmpty(shown)) continue;
                    Transform owner = t;
                    while (owner != null && !owners.Contains(owner.gameObject)) owner = owner.parent;
                    if (owner == null) continue;
                    List<string> list;
                    if (!texts.TryGetValue(owner.gameObject, out list)) texts[owner.gameObject] = list = new List<string>();
                    list.Add(t.name + "=\"" + shown.Replace("\n", "\\n") + "\"");
                }
            output.WriteLine("scene " + SceneManager.GetActiveScene().name);
            foreach (IGrouping<Type, MonoBehaviour> group in listed.GroupBy(c => c.GetType()))
            {
                int n = -1;
                foreach (MonoBehaviour c in group)
                {
                    n++;
                    List<string> shownTexts;
                    bool first = c == c.gameObject.GetComponents<MonoBehaviour>().First(IsGame);
                    bool hasTexts = first && texts.TryGetValue(c.gameObject, out shownTexts);
                    if (!(c is UGui.BaseUiPanel) && !hasTexts && !Handlers(c.GetType()).Any()) continue;
                    output.WriteLine((c is UGui.BaseUiPanel ? "[panel] " : "[scene] ") + c.GetType().Name + (n > 0 ? "#" + n : ""));
                    if (hasTexts) output.WriteLine("  texts: " + string.Join(" ", texts[c.gameObject]));
                    string handlers = string.Join(" ", Handlers(c.GetType()).Select(m => m.Name + "(" + string.Join(",", m.GetParameters().Select(p => p.ParameterType.Name)) + ")"));
                    if (handlers.Length > 0) output.WriteLine("  handlers: " + handlers);
                }
            }
        }

        /// <summary>The n-th active instance of the game type named in "Type[#n].member", and the member's name.</summary>
        static MonoBehaviour Target(string spec, out string member)
        {
            int dot = spec.LastIndexOf('.');
            if (dot < 0) throw new ArgumentException("expected <Type>[#n].<member>");
            member = spec.Substring(dot + 1);
            string typeName = spec.Substring(0, dot);
            int index = 0, hash = typeName.IndexOf('#');
            if (hash >= 0) { index = int.Parse(typeName.Substring(hash + 1)); typeName = typeName.Substring(0, hash); }
            int slash = typeName.LastIndexOf('/'); // "<object>/<Type>": the instances under the object of that name
            string under = slash < 0 ? null : typeName.Substring(0, slash);
            typeName = typeName.Substring(slash + 1);
            List<MonoBehaviour> found = EngineHost.Roots().Where(r => r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>())
                .Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName)
                .Where(c => { Transform t = c.transform; while (under != null && t != null && t.name != under) t = t.parent; return t != null; }).ToList();
            if (index >= found.Count) throw new ArgumentException("no active " + typeName + (index > 0 ? " #" + index : ""));
            return found[index];
        }

        static object Convert(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(Transform)) return GameObject.Find(text).transform; // a transform argument names its object by path, e.g. BackPack/Obj
            string member; // a component argument names the object the prefab wires, e.g. ToyPlaceHolder#1
            if (typeof(Component).IsAssignableFrom(type)) return Target(text + ".", out member);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static void Call(string rest, TextWriter output)
        {
            string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string name;
            MonoBehaviour target = Target(parts[0], out name);
            string[] args = parts.Skip(1).ToArray();
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (method == null) throw new ArgumentException(target.GetType().Name + " has no " + name + " taking " + args.Length + " argument(s)");
            ParameterInfo[] ps = method.GetParameters(); // optional parameters left out take their defaults, as a button's call does
            object result = method.Invoke(target, ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray());
            if (result is System.Collections.IEnumerator routine) target.StartCoroutine(routine);
        }

        static void Set(string rest, TextWriter output)
        {
            string[] parts = rest.Split(new[] { ' ' }, 2);
            string name, text = parts.Length > 1 ? parts[1] : "";
            MonoBehaviour target = Target(parts[0], out name);
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            FieldInfo field = target.GetType().GetField(name, flags);
            PropertyInfo property = field == null ? target.GetType().GetProperty(name, flags) : null;
            if (field == null && property == null) throw new ArgumentException(target.GetType().Name + " has no " + name);
            Type type = field != null ? field.FieldType : property.PropertyType;
            object current = field != null ? field.GetValue(target) : property.GetValue(target);
            if (current is UnityEngine.UI.InputField input) input.text = text;
            else if (current is UnityEngine.UI.Text label) label.text = text;
            else if (current is UILabel nguiLabel) nguiLabel.text = text; // an NGUI input writes its label
            else if (field != null) field.SetValue(target, Convert(text, type));
            else property.SetValue(target, Convert(text, type));
        }
    }
}
