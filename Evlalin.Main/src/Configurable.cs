/*
 * Static helpers that read one named entry from a loosely typed settings dictionary and turn it
 * into a texture, font, enum, number, bool, string, colour, array or object. Most of them accept
 * either a value already of the target type or a string to parse, look up by name or deserialize
 * as JSON. As a result, the same settings can be built in code or read from text. The ref
 * overloads leave the caller's default in place when the key is missing, and the others return
 * null, except InitArray, which returns an empty array.
 */
using Evlalin.Main.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evlalin.Main
{
    public class Configurable
    {
        /// <summary>
        /// A Texture2D is returned as is; any other value is handed to the layer's GetTexture as a
        /// string, and in EvlalinLayer that name can be a loaded texture or a Color property such
        /// as "Red".
        /// </summary>
        public static Texture2D InitTexture(Dictionary<string, object> args, string argName, IEvlalinLayer layer)
        {
            if (args.ContainsKey(argName))
            {
                if (args[argName] is Texture2D)
                    return args[argName] as Texture2D;
                else
                    return layer.GetTexture(args[argName] as string);
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike InitTexture, a null dictionary or a value that is neither a SpriteFont nor a
        /// string gives null and never reaches the layer.
        /// </summary>
        public static SpriteFont InitFont(Dictionary<string, object> args, string argName, IEvlalinLayer layer)
        {
            if (args == null || !args.ContainsKey(argName))
                return null;
            else if (args.ContainsKey(argName) && args[argName] is SpriteFont)
                return args[argName] as SpriteFont;
            else if (args.ContainsKey(argName) && args[argName] is string)
                return layer.GetFont(args[argName] as string);
            else
                return null;
        }

        /// <summary>
        /// The result is a boxed T that callers must cast; a string goes through Enum.Parse, which
        /// matches names case-sensitively and throws ArgumentException for an unknown name.
        /// </summary>
        public static object InitEnum<T>(Dictionary<string, object> args, string argName)
        {
            if (args == null)
                return null;

            if (!args.ContainsKey(argName))
                return null;

            if (args[argName] is T)
                return (T)args[argName];
            else if (args[argName] is string)
                return Enum.Parse(typeof(T), args[argName] as string);
            return null;
        }

        /// <summary>
        /// Returns true when the entry is an int or a string. It returns false for a null
        /// dictionary, a missing key or any other type, and in those cases value keeps what the
        /// caller put in it.
        /// </summary>
        public static bool InitInt(Dictionary<string, object> args, string argName, ref int value)
        {
            if (args == null)
                return false;
            if (!args.ContainsKey(argName))
                return false;

            if (args[argName] is int)
            {
                value = (int)args[argName];
                return true;
            }
            else if (args[argName] is string)
            {
                int.TryParse((string)args[argName], out value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the ref overload, a string that int.TryParse rejects gives null, so "12" gives 12
        /// and "12.5" gives null.
        /// </summary>
        public static int? InitInt(Dictionary<string, object> args, string argName)
        {
            if (args == null)
                return null;

            if (!args.ContainsKey(argName))
                return null;

            if (args[argName] is int)
                return (int)args[argName];
            else
            {
                int value = 0;
                if (args[argName] is string && int.TryParse((string)args[argName], out value))
                {
                    return value;
                }
                return null;
            }
        }

        /// <summary>
        /// The is double test does no conversion, so a boxed int or float leaves value unchanged.
        /// </summary>
        public static void InitDouble(Dictionary<string, object> args, string argName, ref double value)
        {
            if (args == null)
                return;
            if (!args.ContainsKey(argName))
                return;

            if (args[argName] is double)
                value = (double)args[argName];
            if (args[argName] is string)
                double.TryParse((string)args[argName], out value);
        }

        /// <summary>
        /// As with InitDouble, only an exact float or a string is read; a boxed double or int
        /// leaves value unchanged.
        /// </summary>
        public static void InitFloat(Dictionary<string, object> args, string argName, ref float value)
        {
            if (args == null)
                return;
            if (!args.ContainsKey(argName))
                return;

            if (args[argName] is float)
                value = (float)args[argName];
            if (args[argName] is string)
                float.TryParse((string)args[argName], out value);
        }

        /// <summary>
        /// Returns null for a null dictionary, a missing key or a value that is neither a float nor
        /// a string.
        /// </summary>
        public static float? InitFloat(Dictionary<string, object> args, string argName)
        {
            if (args == null)
                return null;

            if (!args.ContainsKey(argName))
                return null;

            if (args[argName] is float)
                return (float)args[argName];
            else if (args[argName] is string)
            {
                float value;
                float.TryParse((string)args[argName], out value);
                return value;
            }
            return null;
        }


        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case, with surrounding whitespace
        /// allowed.
        /// </summary>
        public static void InitBool(Dictionary<string, object> args, string argName, ref bool value)
        {
            if (args == null)
                return;
            if (!args.ContainsKey(argName))
                return;

            if (args[argName] is bool)
                value = (bool)args[argName];
            if (args[argName] is string)
                bool.TryParse((string)args[argName], out value);
        }

        /// <summary>
        /// A string is read as JSON through Newtonsoft.Json, so malformed text throws rather than
        /// returning null, and the JSON literal null yields null.
        /// </summary>
        public static T InitObject<T>(Dictionary<string, object> args, string argName) where T : class
        {
            if (args == null)
                return null;

            if (!args.ContainsKey(argName))
                return null;

            if (args[argName] is T)
                return args[argName] as T;
            else if (args[argName] is string)
                return JsonConvert.DeserializeObject<T>(args[argName] as string);

            return null;
        }

        /// <summary>
        /// Same conversion as the dictionary overload, applied to one value with no key lookup; a
        /// null arg gives null because it matches neither test.
        /// </summary>
        public static T InitObject<T>(object arg) where T : class
        {
            if (arg is T)
                return arg as T;
            else if (arg is string)
                return JsonConvert.DeserializeObject<T>(arg as string);

            return null;
        }

        /// <summary>
        /// Takes the name before the dictionary, unlike most helpers. A T[] or List&lt;T&gt; is
        /// copied with ToArray, so the caller owns the result, and a missing key or other type
        /// gives an empty array.
        /// </summary>
        public static T[] InitArray<T>(string argName, Dictionary<string, object> args)
        {
            if (args.ContainsKey(argName))
            {
                if (args[argName] is string)
                    return JsonConvert.DeserializeObject<T[]>(args[argName] as string);
                else if (args[argName] is T[])
                    return (args[argName] as T[]).ToArray();
                else if (args[argName] is List<T>)
                    return (args[argName] as List<T>).ToArray();
            }

            return new T[0];
        }


        /// <summary>
        /// Only a string entry is returned; any other type gives null without calling ToString.
        /// </summary>
        public static string InitString(string argName, Dictionary<string, object> args)
        {
            if (args.ContainsKey(argName) && args[argName] is string)
                return args[argName] as string;
            else
                return null;
        }

        /// <summary>
        /// The entry must name a public static Color property, such as "CornflowerBlue", found by
        /// reflection with exact case. An unknown name leaves color unchanged.
        /// </summary>
        public static void InitColor(Dictionary<string, object> args, string argName, ref Color color)
        {
            if (!args.ContainsKey(argName))
                return;

            Color? temp = null;
            PropertyInfo propInfo = typeof(Color).GetRuntimeProperty(args[argName] as string);
            if (propInfo != null)
                temp = (Color)propInfo.GetValue(null, null);


            if (temp.HasValue)
                color = temp.Value;
        }


        /// <summary>
        /// Unlike the overload above, an unknown name sets color to null, while a missing key still
        /// leaves it untouched.
        /// </summary>
        public static void InitColor(Dictionary<string, object> args, string argName, ref Color? color)
        {
            if (!args.ContainsKey(argName))
                return;

            Color? temp = null;
            PropertyInfo propInfo = typeof(Color).GetRuntimeProperty(args[argName] as string);
            if (propInfo != null)
                temp = (Color)propInfo.GetValue(null, null);


            color = temp;
        }
    }
}
