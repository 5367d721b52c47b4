/*
 * Holds clickable link entries and builds the work-item section of a build result view from
 * contribution wrappers. WorkItemViewObject sets its name and value, then turns each wrapper into
 * a URLItem that uses the wrapper's label and URL property.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.data
{
  public class URLItem
  {
    public URLClickHandler Handler;
    public string Name { get; set; }
    public string URL { get; set; }
    public URLType Type { get; set; }

    public URLItem(string name, string url, URLClickHandler handler, URLType type)
    {
      Name = name;
      URL = url;
      Handler = handler;
      Type = type;
    }
  }

  public class WorkItemViewObject : BuildContributionViewObject
  {
    public List<URLItem> WorkItemsList = new List<URLItem>();

    public WorkItemViewObject(string name, string value, string type, List<BuildResultContributionWrapper> workItemWrappers, ClickHandler handler)
      : base(workItemWrappers, handler, type, BuildContributionViewObjectStatus.None)
    {
      Name = name;
      Value = value;
      UpdateUrlItems(WorkItemsList, workItemWrappers);
    }

    /// <summary>
    /// Appends one general-URI link per wrapper, with no click handler. Nothing is cleared first,
    /// and a null list on either side leaves the items unchanged.
    /// </summary>
    private static void UpdateUrlItems(List<URLItem> items, List<BuildResultContributionWrapper> wrappers)
    {
      if (wrappers == null || items == null)
        return;
      foreach (BuildResultContributionWrapper wrapper in wrappers)
      {       
        String url = wrapper.GetUrlPropVal();       
        URLItem item = new URLItem(wrapper.Label, url, null, URLType.GeneralURI);
        items.Add(item);
      }
    }
  }
}
