/*
 * Shows a scrolling log of text lines inside a menu box, with the newest line at the top.
 * Initialize builds a fixed number of TextMenuItem children for the base class to stack, then
 * blanks them. Text arrives through Message, which pulls a string from the configured value
 * description, or directly through SendMessage, which wraps it to the base class's available width
 * and pushes each wrapped line in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Evlalin.Main;

namespace Evlalin.Menus
{
    public class MessageDisplayBox : InGameMenuBase, IMessageDisplayBox
    {
        /// <summary>
        /// Number of display lines; once all are in use, the oldest text falls off the bottom.
        /// </summary>
        private int _lineCount = 3;
        private string _fontName = null;
        private SpriteFont _font = null;
        private List<TextMenuItem> _lines;

        private MessageValueDescription _msgValDesc = null;

        private const string ARG_SpriteFontName = "SpriteFontName";
        private const string ARG_LineCount = "LineCount";
        private const string ARG_DisplayMsgMsg = "DisplayMsgMsg";

        public MessageDisplayBox(IEvlalinLayer layer) : base(layer) 
        {
            _lines = new List<TextMenuItem>();
        }

        public override void Initialize(Dictionary<string, object> args)
        {
            base.Initialize(args);

            _fontName = Configurable.InitObject<string>(args, ARG_SpriteFontName);
            Configurable.InitInt(args, ARG_LineCount, ref _lineCount);
            _msgValDesc = Configurable.InitObject<MessageValueDescription>(args, ARG_DisplayMsgMsg);

            // One argument set serves every line item: left-aligned, using the loaded font, and
            // placed at a Z just above the box.
            Dictionary<string, object> fargs = new Dictionary<string, object>() ;
            _font = _engine.GetFont(_fontName);
            fargs.Add(ARG_SpriteFontName, _font);
            fargs.Add("MenuHorAlignment", MenuHorAlignment.Left);
            fargs.Add("ZLayer", Z + 0.01f);
            fargs.Add("Text", "Placeholder");
            _lines.Clear();
            for (int i = 0; i < _lineCount; i++)
            {
                TextMenuItem mi = _engine.Factory.CreateObject<TextMenuItem>(fargs);
                _lines.Add(mi);
                // Each AddChild reruns the base layout, so items are positioned as they are
                // created.
                AddChild(mi);
            }

            ClearMessages();
        }

        public override void Message(MessageArgs msgArgs)
        {
            if (_msgValDesc != null)
            {
                object val = _msgValDesc.GetValue(msgArgs);

                // Values that are not strings are ignored.
                if (val != null && val is string)
                    SendMessage(val as string);
            }
        }

        public void SendMessage(string msg)
        {
            List<string> lines = WordWrap(msg, _availableWidth);

            // Lines go in last to first because AddLine pushes onto the top; wrapping to ["a",
            // "b"] leaves "a" above "b".
            for (int i = lines.Count - 1; i >= 0; i--)
            {
                AddLine(lines[i]);
            }
        }


        /// <summary>
        /// Splits on spaces and on &lt;br&gt; tokens in any letter case. Text that fits and has no
        /// &lt;br&gt; comes back whole. Otherwise the loop measures against _availableWidth, the
        /// same value SendMessage passes as width. A word wider than the limit still gets its own
        /// line and is not broken.
        /// </summary>
        protected List<string> WordWrap(string input, int width)
        {
            float length = _font.MeasureString(input).X;
            if (length < width && !input.ToLower().Contains("<br>"))
            {
                List<string> rtn = new List<string>();
                rtn.Add(input);
                return rtn;
            }

            string[] words = input.Split(' ');
            List<string> lines = new List<string>();
            int j = 0;
            StringBuilder sb = new StringBuilder();

            while (j < words.Length)
            {
                // Carriage Return
                if (words[j].ToLower() == "<br>")
                {
                    lines.Add(sb.ToString());
                    sb.Clear();
                    j++;
                }
                else if (_font.MeasureString(string.Format("{0} {1} ", sb, words[j])).X > _availableWidth)
                {
                    // An empty buffer, as before a first wide word, makes no line.
                    if (sb.Length > 0)
                        lines.Add(sb.ToString());
                    sb.Clear();
                    sb.Append(words[j]);
                    j++;
                    // If it doesn't fit this is always the last line.
                    if (j >= words.Length)
                        lines.Add(sb.ToString());
                }
                else
                {
                    // Lines built through this branch start with a space, because the separator
                    // goes in before every word.
                    sb.Append(" ").Append(words[j]);
                    j++;
                    // Always the last line, and it fits :)
                    if (j >= words.Length)
                        lines.Add(sb.ToString());
                }
            }

            return lines;
        }

        /// <summary>
        /// Shifts each text down one slot, working up from the bottom and dropping the last, then
        /// puts msg in slot 0: [A, B, C] plus D becomes [D, A, B]. With no lines, nothing happens.
        /// </summary>
        protected void AddLine(string msg)
        {
            for (int i = _lines.Count - 1; i >= 0; i--)
            {
                if (i > 0) _lines[i].Text = _lines[i - 1].Text;
                else _lines[i].Text = msg;
            }
        }

        /// <summary>
        /// Empties the text but keeps the line items and their layout.
        /// </summary>
        public void ClearMessages()
        {
            foreach (TextMenuItem line in _lines) { line.Text = ""; }
        }
    }
}
