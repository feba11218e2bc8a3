/*
 * Holds a named playlist built from a configuration dictionary, with a skip flag that stays false
 * unless the configuration sets it. Media is derived from Children on every read.
 */
using Evlalin.Main;
using System.Collections.Generic;
using System.Linq;

namespace Evlalin.Playback
{
    public class MediaPlaylist
        : IPlaylist
    {
        #region Contant Arg Names
        public const string ARG_Name = "Name";
        public const string ARG_Skippable = "Skippable";
        #endregion

        #region Properties
        public string Name { get; set; }

        private bool _Skippable;
        public bool Skippable
        {
            get { return _Skippable; }
            set { _Skippable = value; }
        }

        public List<IMedia> Media
        {
            get
            {
                // Builds a new list on each read, keeping only IMedia children in Children order,
                // so adding to the returned list leaves the playlist unchanged.
                return this.Children.Where(x => x is IMedia).Select(x => x as IMedia).ToList();
            }
        }
        public List<IDataObject> Children
        {
            get; protected set;
        }
        #endregion

        #region Constructor
        public MediaPlaylist(Dictionary<string, object> args, IEvlalinLayer layer)
        {
            _Skippable = false;
            Children = new List<IDataObject>();
            if (args.ContainsKey(ARG_Name) && args[ARG_Name] is string) Name = args[ARG_Name] as string;
            Configurable.InitBool(args, ARG_Skippable, ref _Skippable);
        }
        #endregion
    }

}
