// Reads a scene's data file (scenes/NAME.txt): what only the Unity scene held and the code reads
// as values. One directive a line; '#' starts a comment:
//   include NAME              the lines of scenes/NAME.txt
//   start N                   GameManager.start_location
//   room N LABEL              the name of room N
//   closeup NAME...           close-ups (UpscreenManager.objects), each with a room object of its name to tap
//                             (a scene object of that name, or else one made for it)
//   item NAME TEXT            an item's description
//   add OBJECT Type           a component on a scene object, added after the manager
//   set PATH VALUE            a serialized value (a list or a Vector3: comma-separated)
//   size PATH N               the length of an array of scene objects
//   name PATH NAME            a scene object's name
//   wire PATH [Type.]Method [ARG]  a UnityEvent that calls the scene manager's method (or, with
//                             Type, the method of the scene's component of that type)
//   hide NAME|PATH...         objects that start hidden
//   nocollider NAME|PATH...   objects whose collider starts off
//   text EVENT                a text event; its entries follow, one a line:
//   - CHARACTER SITUATION POSITION [#RRGGBB] [face=NAME] | TEXT | TAG[=TARGET] | ...
//   - End
// PATH is Type.field[.field][i] on the scene's component of that type, or Object:Type.field on the
// one on that object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class SceneData
{
    public int start;
    public readonly string[] rooms = new string[Engine.array_size];
    public readonly List<string> closeups = new List<string>();
    public readonly ItemDataList items = new ItemDataList();
    public readonly List<TextEvent> texts = new List<TextEvent>();
    public readonly List<string[]> directives = new List<string[]>();

    public static SceneData Read(string dir, string scene)
    {
        var data = new SceneData();
        if (File.Exists(Path.Combine(dir, scene + ".txt"))) data.Include(dir, scene);
        return data;
    }

    void Include(string dir, string scene)
    {
        TextEvent text = null;
        foreach (var raw in File.ReadAllLines(Path.Combine(dir, scene + ".txt")))
        {
            var line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (line.StartsWith("- "))
            {
                text.parameters.Add(Entry(line.Substring(2)));
                continue;
            }
            var word = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = word.Length > 1 ? word[1] : string.Empty;
            switch (word[0])
            {
                case "include": Include(dir, rest); break;
                case "start": start = int.Parse(rest); break;
                case "room":
                    var room = rest.Split(' ', 2);
                    rooms[int.Parse(room[0])] = room.Length > 1 ? room[1] : string.Empty;
                    break;
                case "closeup": closeups.AddRange(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "item":
                    var item = rest.Split(' ', 2);
                    items.Add(new ItemData { sprite_name = item[0], text = item.Length > 1 ? item[1] : string.Empty });
                    break;
                case "text":
                    texts.Add(text = new TextEvent { event_name = rest });
                    break;
                default: directives.Add(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
            }
        }
    }

    static TextParameter Entry(string line)
    {
        var part = line.Split('|');
        var head = part[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Sprite face = null;
        if (head[^1].StartsWith("face="))
        {
            // A blank placeholder sprite of that name, as missing art is.
            face = new Sprite { name = head[^1].Substring(5) };
            head = head[..^1];
        }
        var entry = new TextParameter { character = Enum.Parse<SelectCharacter>(head[0]), face = face };
        if (head.Length > 1) entry.situation = Enum.Parse<SelectSituation>(head[1]);
        if (head.Length > 2) entry.text_position = int.Parse(head[2]);
        if (head.Length > 3)
        {
            int rgb = int.Parse(head[3].TrimStart('#'), NumberStyles.HexNumber);
            entry.text_color = new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
        }
        if (part.Length > 1) entry.text = part[1].Trim().Replace("\\n", "\n");
        for (int i = 2; i < part.Length; i++)
        {
            var tag = part[i].Trim().Split('=', 2);
            entry.tags.Add(new TextTag { tag_code = tag[0], target = tag.Length > 1 ? tag[1] : string.Empty });
        }
        return entry;
    }
}
