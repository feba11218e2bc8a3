/*
 * Shows recent text messages in a fixed set of TextMenuItem child lines. Initialize creates
 * LineCount lines (3 by default) that share one font, are left-aligned and sit 0.01 above the
 * box's depth. Message pulls a string through the configured value description, and SendMessage
 * word-wraps it before pushing each wrapped line into slot 0. Each push shifts older text one slot
 * further, so the oldest text falls off the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evlalin.Main.Menus
{
    public class MessageDisplayBox : InGameMenuBase, IMessageDisplayBox
    {
        private List<TextMenuItem> _lines;
        /// <summary>
        /// Number of display slots, one child TextMenuItem each.
        /// </summary>
        int _lineCount = 3;

        const string ARG_SpriteFontName = "SpriteFontName";
        string _fontName = null;
        SpriteFont _font = null;

        const string ARG_LineCount = "LineCount";

        const string ARG_DisplayMsgMsg = "DisplayMsgMsg";
        MessageValueDescription _msgValDesc = null;
        

        public MessageDisplayBox(IEvlalinLayer layer)
            : base(layer)
        {
            _lines = new List<TextMenuItem>();
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _fontName = Configurable.InitObject<string>(args, ARG_SpriteFontName);
            Configurable.InitInt(args, ARG_LineCount, ref _lineCount);

            _msgValDesc = Configurable.InitObject<MessageValueDescription>(args, ARG_DisplayMsgMsg);

            var itemArgs = new Dictionary<string, object>();
            // The font object is passed to each line, so the lines do not look it up by name
            // again.
            _font = _engine.GetFont(_fontName);
            itemArgs.Add(ARG_SpriteFontName, _font);
            itemArgs.Add("MenuHorAlignment", MenuHorAlignment.Left);
            itemArgs.Add(ARG_ZLayer, Z + 0.01f);
            itemArgs.Add("Text", "Placeholder");

            // A repeated Initialize rebuilds the list from scratch.
            _lines.Clear();

            for (int i = 0; i < _lineCount; i++)
            {
                var line = (TextMenuItem)_engine.Factory.CreateObject<TextMenuItem>(itemArgs);
                _lines.Add(line);
                AddChild(line);
            }

            ClearMessages();
        }

        public override void Size()
        {
            // The lines hold "0" while base.Size runs, so any measurement of them during layout
            // sees one character. They are emptied afterwards, which also erases any messages on
            // display.
            PrimeLines();
            base.Size();

            ClearMessages();
        }

        public override void Message(MessageArgs msgArgs)
        {
            if (_msgValDesc != null)
            {
                // Only string values are shown; other values and unmatched messages are ignored.
                var val = _msgValDesc.GetValue(msgArgs);
                if (val != null && val is string)
                    SendMessage(val as string);
            }
        }

        public void SendMessage(string msg)
        {
            var lines = WordWrap(msg, _availableWidth);

            // Wrapped lines A, B, C are pushed as C, B, A; because each push shifts the older text
            // on, A ends in slot 0, B in slot 1 and C in slot 2.
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                AddLine(lines[i]);
            }
        }

        protected List<string> WordWrap(string input, int width)
        {
            // Fast path: text that fits and contains no "<br>" is returned as a single line.
            var isize = _font.MeasureString(input);

            // no need to break shit up, YAY :)
            if (isize.X < width && !input.ToLower().Contains("<br>"))
            {
                var res = new List<string>();
                res.Add(input);
                return res;
            }

            var words = input.Split(' ');
            var lines = new List<String>();
            int i = 0;

            var sb = new StringBuilder();
            while (i < words.Length)
            {
                // Only a whole space-separated "<br>", in any case, ends the current line; "<br>"
                // joined to other text is not split.
                if (words[i].ToLower() == "<br>")
                {
                    lines.Add(sb.ToString());
                    sb.Clear();
                    i++;
                    continue;
                }

                // Each candidate is measured with a space on both sides of the new word, so lines
                // break slightly before the bare text reaches the width.
                var size = _font.MeasureString($"{sb} {words[i]} ");
                if (size.X > _availableWidth)
                {
                    // An empty buffer, as before a first wide word, makes no line.
                    if (sb.Length > 0)
                        lines.Add(sb.ToString());
                    sb.Clear();
                    sb.Append(words[i]);
                    i++;

                    if (i >= words.Length)
                        lines.Add(sb.ToString());
                }
                else
                {
                    // Words appended here get a leading space, so a line started on this branch
                    // begins with a space, while a line started by a wrap begins with the word
                    // itself.
                    sb.Append(" ").Append(words[i]);
                    i++;

                    // The last word flushes the buffer into the result.
                    if (i >= words.Length)
                        lines.Add(sb.ToString());
                }
            }

            return lines;
        }

        protected void AddLine(string msg)
        {
            // Walks from the last slot upward so each slot copies its neighbor's text before that
            // neighbor is overwritten. Example: slots X, Y, Z become N, X, Y after AddLine("N").
            for (int i = _lines.Count - 1; i >= 0; i--)
            {
                if (i > 0)
                    _lines[i].Text = _lines[i - 1].Text;
                else
                    _lines[i].Text = msg;
            }
        }

        protected void PrimeLines()
        {
            foreach (var line in _lines)
                line.Text = "0";
        }

        public void ClearMessages()
        {
            foreach (var line in _lines)
                line.Text = "";
        }
    }
}
