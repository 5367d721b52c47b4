using System;

namespace com.ibm.team.build.data
{
  /// <summary>
  /// One downloadable file of a build result (an artifact or a log): either content stored in
  /// the repository (ContentId) or a plain link (URL).
  /// </summary>
  public class DownloadItem
  {
    public string RepositoryURL { get; private set; }
    public string Name { get; private set; }
    public string Description { get; private set; }
    public string Label { get; private set; }
    public string ContentId { get; private set; }
    public long ContentLength { get; private set; }
    public long ContributedTime { get; private set; }
    public URLItem UrlItem { get; private set; }

    public DownloadItem(string repositoryURL, string name, string description, string label, string contentId,
                        long contentLength, long contributedTime, string url, URLType urlType)
    {
      RepositoryURL = repositoryURL;
      Name = name;
      Description = description;
      Label = label;
      ContentId = contentId;
      ContentLength = contentLength;
      ContributedTime = contributedTime;
      UrlItem = new URLItem(label, url, null, urlType);
    }

    /// <summary>
    /// The link target: the content URI for repository content, otherwise the general URL.
    /// </summary>
    public string URL
    {
      get { return UrlItem.URL; }
    }

    /// <summary>
    /// The size in bytes, the value the size column shows and sorts by.
    /// </summary>
    public long SizeInternal
    {
      get { return ContentLength; }
    }
  }
}
