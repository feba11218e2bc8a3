/*
 * A named playlist whose children are data objects, with Media exposing those children that are
 * IMedia. The constructor reads an optional Name and Skippable flag from the argument dictionary.
 */
using System.Linq;
using System.Collections.Generic;

namespace Evlalin.Main.Playback
{
    public class MediaPlaylist : IPlaylist
    {
        public const string ARG_Name = "Name";
        public const string ARG_Skippable = "Skippable";

        public string Name { get; set; }
        public bool Skippable { get { return _Skippable; }
            set { _Skippable = value; }
        }
        public List<IMedia> Media
        {
            get
            {
                // Builds a new filtered list on each access, so adding to or removing from the
                // returned list does not change Children.
                return Children.Where(x => x is IMedia).Select(x => x as IMedia).ToList();
            }
        }
        public List<IDataObject> Children { get; protected set; }

        private bool _Skippable = false;

        public MediaPlaylist(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            Children = new List<IDataObject>();
            
            // Name stays null unless the argument is a string.
            if (args.ContainsKey(ARG_Name) && args[ARG_Name] is string)
                Name = args[ARG_Name] as string;

            Configurable.InitBool(args, ARG_Skippable, ref _Skippable);
        }
    }
}
