// Stand-in for BDFramework's resource loading (BDFramework.ResourceMgr.BResources). Prefabs are
// plain indented layout files under Resources/ (see the README for their form); sprites and
// audio clips are missing art, so each is a blank placeholder named after the path asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BDFramework.ResourceMgr
{
    public static class BResources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Type> componentTypes;

        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                if (!prefabs.TryGetValue(path, out GameObject prefab))
                {
                    string file = Path.Combine(Root, path + ".txt");
                    if (!File.Exists(file))
                    {
                        BDebug.LogError("资源不存在:" + path);
                        return null;
                    }
                    prefab = prefabs[path] = Read(File.ReadAllLines(file));
                }
                return (T)(Object)prefab;
            }
            T placeholder = (T)Activator.CreateInstance(typeof(T), true);
            placeholder.name = path;
            return placeholder;
        }

        /// <summary>The sprites of a sheet: Resources/&lt;path&gt;.txt lists their names, one a line.</summary>
        public static T[] LoadALL<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path + ".txt");
            string[] names = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim() != "").ToArray() : new[] { Path.GetFileName(path) };
            return names.Select(n =>
            {
                T sprite = (T)Activator.CreateInstance(typeof(T), true);
                sprite.name = n.Trim();
                return sprite;
            }).ToArray();
        }

        class Node
        {
            public string name;
            public int count = 1;
            public string[] components = new string[0];
            public Dictionary<string, string> values = new Dictionary<string, string>();
            public List<Node> children = new List<Node>();
        }

        /// <summary>
        /// One node a line, two spaces of indent a level: "name[*N] [: Component ...] [| key=value ...]".
        /// *N makes N copies, "{i}" in the name becoming the copy's index. Keys: active=false,
        /// scale=s or x,y,z, pos=x,y[,z], width=w (of the RectTransform), text=… (a Text's),
        /// on=true (a Toggle's). Lines starting with # are comments.
        /// </summary>
        static GameObject Read(string[] lines)
        {
            List<Node> stack = new List<Node>();
            Node root = null;
            foreach (string raw in lines)
            {
                if (raw.Trim() == "" || raw.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int depth = (raw.Length - raw.TrimStart().Length) / 2;
                Node node = Parse(raw.Trim());
                if (depth == 0)
                {
                    root = node;
                }
                else
                {
                    stack[depth - 1].children.Add(node);
                }
                stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(node);
            }
            return Build(root, 0, null);
        }

        static Node Parse(string line)
        {
            Node node = new Node();
            string[] halves = line.Split('|');
            foreach (string pair in halves.Length > 1 ? halves[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0])
            {
                int equals = pair.IndexOf('=');
                node.values[pair.Substring(0, equals)] = pair.Substring(equals + 1);
            }
            string[] head = halves[0].Split(':');
            node.name = head[0].Trim();
            if (head.Length > 1)
            {
                node.components = head[1].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
            int star = node.name.IndexOf('*');
            if (star > 0)
            {
                node.count = int.Parse(node.name.Substring(star + 1));
                node.name = node.name.Substring(0, star);
            }
            return node;
        }

        static GameObject Build(Node node, int index, Transform parent)
        {
            GameObject gameObject = new GameObject(node.name.Replace("{i}", index.ToString()), true);
            if (parent != null)
            {
                gameObject.transform.parentTransform = parent;
                parent.children.Add(gameObject.transform);
            }
            foreach (string component in node.components)
            {
                gameObject.AddComponent(ComponentType(component));
            }
            Transform t = gameObject.transform;
            foreach (KeyValuePair<string, string> value in node.values)
            {
                float[] numbers = value.Value.Split(',').Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0).ToArray();
                switch (value.Key)
                {
                    case "active":
                        gameObject.SetActive(value.Value != "false");
                        break;
                    case "scale":
                        t.localScale = numbers.Length == 1 ? Vector3.one * numbers[0] : Vector(numbers);
                        break;
                    case "pos":
                        t.localPosition = Vector(numbers);
                        break;
                    case "width":
                        ((RectTransform)t).width = numbers[0];
                        break;
                    case "text":
                        gameObject.GetComponent<Text>().text = value.Value;
                        break;
                    case "on":
                        gameObject.GetComponent<Toggle>().SetWithoutNotify(value.Value == "true");
                        break;
                    default:
                        throw new InvalidDataException("layout: unknown key " + value.Key);
                }
            }
            foreach (Node child in node.children)
            {
                for (int i = 0; i < child.count; i++)
                {
                    Build(child, i, t);
                }
            }
            return gameObject;
        }

        static Vector3 Vector(float[] n) => new Vector3(n[0], n.Length > 1 ? n[1] : 0, n.Length > 2 ? n[2] : 0);

        /// <summary>A component named in a layout: the engine's own, or one of the game's.</summary>
        static Type ComponentType(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = Simulation.ScriptTypes()
                    .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            }
            return componentTypes.TryGetValue(name, out Type type) ? type : throw new InvalidDataException("layout: unknown component " + name);
        }
    }
}
