/*
 * Picks one named value out of a message, returning it only when the message's To, From and Title
 * match whichever filters are set.
 */
namespace Evlalin.Main
{
    public class MessageValueDescription
    {
        public string To { get; set; }
        public string From { get; set; }
        public string Title { get; set; }
        public string ValueName { get; set; }

        /// <summary>
        /// A null filter matches anything. A stored null value returns the same null as a failed
        /// match.
        /// </summary>
        public object GetValue(MessageArgs args)
        {
            if (args == null)
                return null;

           if (this.To != null && this.To != args.To)
                return null;

            if (this.From != null && this.From != args.From)
                return null;

            if (this.Title != null && this.Title != args.Title)
                return null;

            if (args.Args == null)
                return null;

            if (!args.Args.ContainsKey(ValueName))
                return null;

            return args.Args[ValueName];

        }
    }
}
