/*
 * Builds the hover tooltip for change-set icons in the pending-changes tree. When a tooltip opens
 * on an Image whose templated parent's content is a PCTreeItem, the item's handle is turned into a
 * numeric id and passed to CreateToolTip. CreateToolTip asks the filesystem REST client for the
 * copy file area held by the sync cache to describe that id. Each description item becomes one
 * row: a bold category, when present, followed by the wrapped value. The rows are stacked
 * vertically inside a tooltip 250 units wide.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core.operationrunner;
using System.Windows.Media;

namespace com.ibm.team.filesystem.ui
{
    public class PendingChangesToolTip
    {
        public static void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Info, "Executing PendingChangesToolTip.OnToolTipOpening()...");
            if (sender is Image)
            {
                Image image = (Image)sender;
                // The image must sit in a ContentPresenter template: the cast throws for any other
                // parent type, and a null parent makes the Content access throw.
                object data = ((ContentPresenter)image.TemplatedParent).Content;
                if (data is PCTreeItem)
                {                    
                    int changeSetId = TreeItemsUtil.GetId(((PCTreeItem)data).Handle);
                    // A null result (id 0 or no description) leaves the image with no tooltip.
                    image.ToolTip = CreateToolTip(changeSetId);
                    ToolTipService.SetShowDuration(image, 60000); // show for 60 sec                              
                }
            }
        }

        public static ToolTip CreateToolTip(int id)
        {
            // An id of 0 stands for no change set, so no REST request is made.
            if (id == 0)
                return null;

            string cfa = SyncCache.Instance.GetCopyFileArea();            
            IFilesystemRestClient rc = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(cfa, null);
            ParmsSyncDescription descParms = new ParmsSyncDescription();
            descParms.id = id;
            // The request returns its DTO directly, so when the call comes from the
            // tooltip-opening event it runs on the UI thread.
            com.ibm.team.filesystem.rest.client.sync.DescriptionSyncDTO descDTO = rc.getSyncDescription(descParms, null);
            if (descDTO == null || descDTO.Items == null)
            {
                return null;
            }

            ToolTip toolTip = new ToolTip();
            toolTip.Width = 250;

            StackPanel stackPanel = new StackPanel();
            foreach (DescriptionItemSyncDTO desc in descDTO.Items)
            {
                WrapPanel wrapPanel = new WrapPanel();
                // Pinning both Width and MaxWidth to the tooltip width makes a long value wrap
                // onto new lines instead of widening the tooltip.
                wrapPanel.Width = toolTip.Width;
                wrapPanel.Orientation = Orientation.Horizontal;
                wrapPanel.MaxWidth = toolTip.Width;
                // Items without a category get only the value box in their row.
                if (desc.Category != null)
                {
                    TextBox categoryTB = new TextBox();
                    categoryTB.BorderThickness = new Thickness(0);
                    categoryTB.FontWeight = FontWeights.Bold;
                    categoryTB.Background = Brushes.Transparent;
                    categoryTB.Text = desc.Category;
                    wrapPanel.Children.Add(categoryTB);
                }
                TextBox valueTB = new TextBox();
                valueTB.BorderThickness = new Thickness(0);
                valueTB.Background = Brushes.Transparent;
                valueTB.Text = desc.Value;
                // Only the value box wraps; the category stays on one line at the start of the
                // row.
                valueTB.TextWrapping = TextWrapping.Wrap;
                wrapPanel.Children.Add(valueTB);
                stackPanel.Children.Add(wrapPanel);
            }
            toolTip.Content = stackPanel;
            return toolTip;
        }
    }
}
