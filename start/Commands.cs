using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;

namespace ZombDrive.Start
{
    /// <summary>
    /// The player's typed verbs, one a line, each doing what a finger or a key would:
    /// tap NAME, hold NAME, release NAME, drag NAME DX, type NAME TEXT, toggle NAME,
    /// key KEY down|up, button NAME, touch X Y, wait SECONDS, show. NAME is an object's name or a
    /// path of names. Each verb but wait and show is followed by one frame.
    /// </summary>
    public static class Commands
    {
        static GameObject Find(string name)
        {
            GameObject found = Engine.Find(name);
            if (found == null) throw new ArgumentException("no active object named " + name);
            return found;
        }

        static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

        public static List<string> Run(string line)
        {
            List<string> output = new List<string>();
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return output;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            try
            {
                Action input;
                switch (words[0])
                {
                    case "tap":
                    case "toggle": { GameObject target = Find(rest); input = () => Engine.Tap(target); break; }
                    case "hold": { GameObject target = Find(rest); input = () => Engine.PointerDown(target); break; }
                    case "release": { GameObject target = Find(rest); input = () => Engine.PointerUp(target); break; }
                    case "drag": { GameObject target = Find(rest.Substring(0, rest.LastIndexOf(' '))); float dx = Number(words[words.Length - 1]); input = () => Engine.Drag(target, dx); break; }
                    case "type": { GameObject target = Find(words[1]); input = () => Engine.Type(target, rest.Substring(words[1].Length).Trim()); break; }
                    case "key": { KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]); Engine.Key(key, words.Length < 3 || words[2] != "up"); input = null; break; }
                    case "button": Engine.Button(rest); input = null; break;
                    case "touch": Engine.Touch(new Vector2(Number(words[1]), Number(words[2]))); input = null; break;
                    case "wait": Engine.Run(Number(rest)); return output;
                    case "show": return Engine.Show();
                    default: throw new ArgumentException("unknown verb " + words[0]);
                }
                Engine.Frame(input);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                output.Add(e.Message);
            }
            return output;
        }
    }
}
