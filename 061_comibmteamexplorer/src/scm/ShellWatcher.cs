using System;
using System.Collections.Generic;
using System.IO;

namespace com.ibm.team.explorer.scm
{
    public class ShellWatcherEventArgs
    {
        public FileSystemWatcher Watcher { get; set; }
		public object Arguments { get; set; }
		public ArgumentType ArgType { get; set; }
        public NotifyFilters Filter { get; set; }

        public ShellWatcherEventArgs(FileSystemWatcher watcher, object arguments, ArgumentType argType, NotifyFilters filter)
        {
            this.Watcher = watcher;
			this.Arguments = arguments;
			this.ArgType = argType;
			this.Filter = filter;
        }

		/// <summary>
		/// When no filter is given, Filter defaults to Attributes.
		/// </summary>
		public ShellWatcherEventArgs(FileSystemWatcher watcher, object arguments, ArgumentType argType)
		{
			this.Watcher = watcher;
			this.Arguments = arguments;
			this.ArgType = argType;
			this.Filter = NotifyFilters.Attributes;
		}

	}

	public class ShellWatchersList : List<FileSystemWatcher>
	{
	}

	/// <summary>
	/// Each value is set explicitly, so adding a member does not renumber the existing ones.
	/// </summary>
	public enum ArgumentType
	{
		FileSystem = 0,
		Renamed = 1,
		Error = 2,
		StandardEvent = 3,
		PathAvailability = 4
	}

	public delegate void ShellWatcherEventHandler(Object sender, ShellWatcherEventArgs e);
}
