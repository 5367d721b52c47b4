/*
 * Wraps FileSystemWatcher so that attribute changes, errors and watcher disposal all come out as
 * one event type, ShellWatcherEventArgs, which carries the raising watcher, the original
 * arguments, a kind tag and the notify filter. ShellWatcher builds its watchers in the constructor
 * from a WatcherInfo. It turns them on only in Start and disables and disposes them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace com.ibm.team.explorer.scm
{
    /// <summary>
    /// Arguments holds the raw FileSystemEventArgs, ErrorEventArgs or EventArgs, and ArgType tells
    /// a handler which of these to cast to.
    /// </summary>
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
		/// Without a filter argument the filter defaults to Attributes, the one filter ShellWatcher
		/// sets on its watcher.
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

	public enum ArgumentType
	{
		FileSystem = 0,
		Renamed = 1,
		Error = 2,
		StandardEvent = 3,
		PathAvailability = 4
	}

	public delegate void ShellWatcherEventHandler(Object sender, ShellWatcherEventArgs e);

	/// <summary>
	/// Watches a folder for attribute changes of its files, with one file system watcher per
	/// attribute filter so that each event tells which filter it came from. Errors (such as an
	/// overflow of the change buffer) and the disposal of the watchers are reported when the
	/// WatcherInfo asks for them.
	/// </summary>
	public class ShellWatcher : IDisposable
	{
		private readonly WatcherInfo _info;
		private readonly ShellWatchersList _watchers = new ShellWatchersList();

		public event ShellWatcherEventHandler EventChangedAttribute;
		public event ShellWatcherEventHandler EventError;
		public event ShellWatcherEventHandler EventDisposed;

		public ShellWatcher(WatcherInfo info)
		{
			_info = info;
			// A watcher is made only when both the Attributes change filter and the Changed change
			// type are requested; otherwise the list stays empty and Start and Dispose do nothing.
			if ((info.ChangesFilters & NotifyFilters.Attributes) == NotifyFilters.Attributes
				&& (info.WatchesFilters & WatcherChangeTypes.Changed) == WatcherChangeTypes.Changed)
			{
				FileSystemWatcher watcher = new FileSystemWatcher(info.WatchPath);
				watcher.IncludeSubdirectories = info.IncludeSubFolders;
				watcher.NotifyFilter = NotifyFilters.Attributes;
				// The buffer is never below 4 KB: a BufferKBytes of 2 gives 4096 bytes, one of 16
				// gives 16384.
				watcher.InternalBufferSize = Math.Max(4, info.BufferKBytes) * 1024;
				// The handler captures the local watcher so each event reports the watcher that
				// raised it; FileSystemWatcher raises these on thread-pool threads unless a
				// synchronizing object is set.
				watcher.Changed += delegate(object sender, FileSystemEventArgs e)
				{
					Raise(EventChangedAttribute, new ShellWatcherEventArgs(watcher, e, ArgumentType.FileSystem, NotifyFilters.Attributes));
				};
				if (info.WatchForError)
				{
					watcher.Error += delegate(object sender, ErrorEventArgs e)
					{
						Raise(EventError, new ShellWatcherEventArgs(watcher, e, ArgumentType.Error, NotifyFilters.Attributes));
					};
				}
				if (info.WatchForDisposed)
				{
					watcher.Disposed += delegate(object sender, EventArgs e)
					{
						Raise(EventDisposed, new ShellWatcherEventArgs(watcher, e, ArgumentType.StandardEvent, NotifyFilters.Attributes));
					};
				}
				_watchers.Add(watcher);
			}
		}

		/// <summary>
		/// Starts reporting changes.
		/// </summary>
		public void Start()
		{
			foreach (FileSystemWatcher watcher in _watchers)
			{
				watcher.EnableRaisingEvents = true;
			}
		}

		public void Dispose()
		{
			// Looping over a copy keeps the enumeration valid if an EventDisposed handler, run by
			// watcher.Dispose, changes the list.
			foreach (FileSystemWatcher watcher in _watchers.ToArray())
			{
				// Turning events off first stops further change events from reaching handlers
				// while the watcher is torn down.
				watcher.EnableRaisingEvents = false;
				watcher.Dispose();
			}
			_watchers.Clear();
		}

		private void Raise(ShellWatcherEventHandler handler, ShellWatcherEventArgs args)
		{
			// With no subscribers the event is simply dropped.
			if (handler != null)
			{
				handler(this, args);
			}
		}
	}
}
