using System.IO;

namespace com.ibm.team.explorer.scm
{
	/// <summary>
	/// What a ShellWatcher watches: the folder, whether its subfolders count, which attribute
	/// changes and which kinds of change are reported, whether errors and the disposal of the
	/// watchers are reported, and the size of the change buffer.
	/// </summary>
	public class WatcherInfo
	{
		public string WatchPath { get; set; }
		public bool IncludeSubFolders { get; set; }
		public bool WatchForError { get; set; }
		public bool WatchForDisposed { get; set; }
		public NotifyFilters ChangesFilters { get; set; }
		public WatcherChangeTypes WatchesFilters { get; set; }
		public int BufferKBytes { get; set; }

		public WatcherInfo(string watchPath, bool includeSubFolders, bool watchForError, bool watchForDisposed)
		{
			this.WatchPath = watchPath;
			this.IncludeSubFolders = includeSubFolders;
			this.WatchForError = watchForError;
			this.WatchForDisposed = watchForDisposed;
			this.ChangesFilters = NotifyFilters.Attributes;
			this.WatchesFilters = WatcherChangeTypes.All;
			this.BufferKBytes = 8;
		}
	}
}
