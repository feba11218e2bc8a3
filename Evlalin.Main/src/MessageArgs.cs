/*
 * Carries a message between game objects: sender, recipient, title and a dictionary of named
 * values. Equality treats this instance as a pattern, so any null property on it matches anything
 * in the other message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Main
{
    public class MessageArgs
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Title { get; set; }
        public Dictionary<string, object> Args { get; set; }

        /// <summary>
        /// The test runs one way only. Example: a pattern with only Title set to Hit matches any
        /// message titled Hit, but a message that also sets From does not match that pattern when
        /// compared in reverse.
        /// </summary>
        public bool AreEqual(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is MessageArgs))
                return false;

            MessageArgs msg = (obj as MessageArgs);
            if (this.From != null && this.From != msg.From)
                return false;

            if (this.To != null && this.To != msg.To)
                return false;

            if (this.Title != null && this.Title != msg.Title)
                return false;

            if (this.Args != null && !DictionariesEqual(this.Args, msg.Args))
                return false;

            return true;
        }
        /// <summary>
        /// Same pattern test as AreEqual, so a.Equals(b) and b.Equals(a) can differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is MessageArgs))
                return false;

            MessageArgs msg = (obj as MessageArgs);
            if (this.From != null && this.From != msg.From)
                return false;

            if (this.To != null && this.To != msg.To)
                return false;

            if (this.Title != null && this.Title != msg.Title)
                return false;

            if (this.Args != null && !DictionariesEqual(this.Args, msg.Args))
                return false;

            return true;
        }
        protected bool DictionariesEqual(Dictionary<string, object> d1, Dictionary<string, object> d2)
        {
            if(d1 == null && d2 == null)
                return true;
        
            if(d1 == null || d2 == null)
                 return false;

            // With equal counts, and every key of d1 present in d2, the two key sets are
            // identical.
            if(d1.Count != d2.Count)
                return false;

            foreach(var value in d1)
            {
                if(!d2.ContainsKey(value.Key))
                    return false;

                // Values are compared by their ToString text, so 1 and "1" count as equal; a null
                // value on this side matches anything, while a null on the other side does not.
                if(value.Value != null && value.Value.ToString() != d2[value.Key]?.ToString())
                    return false;
            }

            return true;
        }
    }
}
