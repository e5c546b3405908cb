// Stand-in for the Gameloop.Vdf package, which NuGet does not serve here. It holds only what
// SteamGameDirectory calls: it parses the KeyValues text of Steam's libraryfolders.vdf (quoted or
// bare keys and values with backslash escapes, nested { } blocks, // comments).
using System;
using System.Collections.Generic;
using System.Text;
using Gameloop.Vdf.Linq;

namespace Gameloop.Vdf
{
    public static class VdfConvert
    {
        /// <summary>Parses the text's first key and its value, e.g. "libraryfolders" { ... }.</summary>
        public static VProperty Deserialize(string text)
        {
            var tokens = new Queue<(string Text, bool Quoted)>(Tokenize(text));
            return ReadProperty(tokens);
        }

        private static VProperty ReadProperty(Queue<(string Text, bool Quoted)> tokens)
        {
            string key = tokens.Dequeue().Text;
            if (tokens.Count == 0)
                throw new FormatException($"No value for key \"{key}\".");
            var token = tokens.Dequeue();
            if (token.Quoted || token.Text != "{")
                return new VProperty(key, new VValue(token.Text));

            var obj = new VObject();
            while (true)
            {
                if (tokens.Count == 0)
                    throw new FormatException($"Block \"{key}\" has no closing brace.");
                if (!tokens.Peek().Quoted && tokens.Peek().Text == "}")
                {
                    tokens.Dequeue();
                    return new VProperty(key, obj);
                }
                obj.Add(ReadProperty(tokens));
            }
        }

        private static IEnumerable<(string Text, bool Quoted)> Tokenize(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                    i++;
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                    while (i < text.Length && text[i] != '\n') i++;
                else if (c == '{' || c == '}')
                {
                    yield return (c.ToString(), false);
                    i++;
                }
                else if (c == '"')
                {
                    var sb = new StringBuilder();
                    for (i++; i < text.Length && text[i] != '"'; i++)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            i++;
                            sb.Append(text[i] switch { 'n' => '\n', 't' => '\t', var e => e });
                        }
                        else
                            sb.Append(text[i]);
                    }
                    if (i >= text.Length)
                        throw new FormatException("Unterminated quoted string.");
                    i++;
                    yield return (sb.ToString(), true);
                }
                else
                {
                    int start = i;
                    while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '"' && text[i] != '{' && text[i] != '}') i++;
                    yield return (text.Substring(start, i - start), false);
                }
            }
        }
    }
}

namespace Gameloop.Vdf.Linq
{
    public abstract class VToken
    {
    }

    public class VValue : VToken
    {
        public string Value { get; }

        public VValue(string value)
        {
            Value = value;
        }
    }

    /// <summary>
    /// VProperty here derives from no token type, unlike Gameloop.Vdf, where VProperty is itself a
    /// VToken.
    /// </summary>
    public class VProperty
    {
        public string Key { get; }
        public VToken Value { get; }

        public VProperty(string key, VToken value)
        {
            Key = key;
            Value = value;
        }
    }

    public class VObject : VToken
    {
        private readonly Dictionary<string, VToken> _children = new Dictionary<string, VToken>();

        /// <summary>Gives null for a key the object lacks.</summary>
        public VToken? this[string key] => _children.TryGetValue(key, out var value) ? value : null;

        public void Add(VProperty property)
        {
            _children[property.Key] = property.Value;
        }

        /// <summary>The string under key converted to T, or default when there is none.</summary>
        public T? Value<T>(string key)
        {
            return this[key] is VValue v ? (T)Convert.ChangeType(v.Value, typeof(T)) : default;
        }
    }
}
