namespace com.ibm.team.workitem.ui.editors.widgets
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Collections.Generic;

    using com.ibm.team.process.ui.richhover;
    using com.ibm.team.repository.client;
    using com.ibm.team.RTC.NET.diagnostic;
    using com.ibm.team.workitem.ui.editors.presentation;
    using com.ibm.team.workitem.ui.editors.tabcontrols;
    using com.ibm.team.workitem.ui.editors.utils;
    using com.ibm.team.workitem.ui.utils.flowdocumentutils;

    /// <summary>
    /// Interaction logic for EditorStaticHtmlTextWidget.xaml
    /// </summary>
    public partial class EditorStaticHtmlTextWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Width kept free of the text so that the page fits inside the box without a horizontal
        /// scrollbar.
        /// </summary>
        private const int MARGIN_WIDTH = 20;

        private const int MARGIN_HEIGHT = 10;

        /// <summary>
        /// Initialize a new instance of the <see cref="EditorStaticHtmlTextWidget"/> class.
        /// </summary>
        public EditorStaticHtmlTextWidget()
        {
            InitializeComponent();
            WidgetHtmlTextBlock.Background = Brushes.Transparent;
            WidgetHtmlTextBlock.BorderBrush = Brushes.Transparent;
            WidgetHtmlTextBlock.BorderThickness = new Thickness(0);
        }

        /// <summary>
        /// Subscribes to the events that this widget cares about.
        /// </summary>
        public void SubscribeToEvents()
        {
        }

        /// <summary>
        /// UnSubscribes from the events that this widget cares about.
        /// </summary>
        public void UnSubscribeToEvents()
        {
        }

        #region Attributes

        /// <summary>
        /// Gets or sets the EditorTabControl handling this widget.
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Gets or sets the AttributeIdentifier of the represented attribute.
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the WidgetIdentifier of the represented widget.
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the editor has been modified.
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating that the content has been set.
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary> 
        /// Gets or sets the LabelContainer i.e UI element for attribute Name string.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the ControlAttribute where properties of attribute are saved for the widget under this container.
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// UI Element for messageBoard used for showing validation error.
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Gets a value indicating whether the content of this Widget has a valid value.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // Static text is never validated, so the widget always reports a valid value.
                return true;
            }
        }

        /// <summary>
        /// To Check if the widget has the icon and label in a horizontal position
        /// </summary>
        /// <returns>true if the icon only widgets are horizontally aligned else returns false</returns>
        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        #endregion Attributes

        #region Data Handling

        /// <summary>
        /// Checks whether the widget has icon control along with label or not
        /// For Static Tesxt no Icon Control is appended with the editor
        /// </summary>
        /// <returns>true if widget has icon control</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Sets the widget's DataContext to the given object.
        /// </summary>
        /// <param name="context">The DataContext to be set.</param>
        public virtual void SetWidgetDataContext(object context)
        {
            IsValueSet = true;
        }

        /// <summary>
        /// Sets the Widgets CurrentValue from the given context object.
        /// </summary>
        /// <param name="value">The ContentDTO</param>
        public virtual void SetWidgetCurrentValue(object value)
        {
            FlowDocument resultDoc = new FlowDocument();
            resultDoc.Background = Brushes.Transparent;
            // The text comes from the widget's configuration property "richText", not from the
            // value passed in.
            string Content = ControlAttribute.GetProperty("richText");

            if (string.IsNullOrEmpty(Content))
            {
                //Hiding the label if it is empty document set from Attribute Property
                IsValueSet = false;
            }
            else
            {
                string flowDocumentString =
                        HtmlToFlowDocumentConverter.ConvertHtmlToFlowDocumentString(Content);
                try
                {
                    resultDoc =
                       XamlReader.Load(new XmlTextReader(new StringReader(flowDocumentString)) { DtdProcessing = DtdProcessing.Prohibit }) as FlowDocument;

                    // The as-cast yields null for a non-FlowDocument root; null is then assigned
                    // to the box below.
                    if (resultDoc != null)
                    {
                        Style defaultParagraph = new Style(typeof(Paragraph));
                        // Zero paragraph margins keep static text compact; this style applies to
                        // every Paragraph in this document.
                        defaultParagraph.Setters.Add(new Setter(Block.MarginProperty, new Thickness(0)));
                        resultDoc.Resources.Add(typeof(Paragraph), defaultParagraph);
                        resultDoc.AddHandler(Hyperlink.ClickEvent, new RoutedEventHandler(FlowDocumentClick));
                        var links = GetVisuals(resultDoc).OfType<Hyperlink>();

                        foreach (var link in links)
                        {
                            // An empty ToolTip is needed for ToolTipOpening to fire; the real
                            // hover is shown from that handler after one second.
                            link.SetValue(ToolTipService.InitialShowDelayProperty, 1000);
                            link.ToolTip = string.Empty;
                            link.ToolTipOpening += LinkToolTipOpening; 
                        }

                        resultDoc.Background = System.Windows.Media.Brushes.Transparent;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error Reading Static Html Content, showing empty content");
                    RTCTrace.Exception(e);
                }
            }

            WidgetHtmlTextBlock.Document = resultDoc;
            // Before layout ActualWidth is 0, so the page width is left alone here until
            // SizeChanged sets it.
            if (WidgetHtmlTextBlock.ActualWidth > MARGIN_WIDTH)
            {
                WidgetHtmlTextBlock.Document.PageWidth = WidgetHtmlTextBlock.ActualWidth - MARGIN_WIDTH;
            }
        }

        /// <summary>
        /// Sets the widget's ModifiedValue to the given object.
        /// </summary>
        /// <param name="context">The ModifiedValue to be set.</param>
        public void SetWidgetModifiedValue(object context)
        {
            // Doesnt require
        }

        private void LinkToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // The event is marked handled so the empty default tooltip never appears; the rich
            // hover is shown instead.
            e.Handled = true;
            Hyperlink link = e.OriginalSource as Hyperlink;
            if (link != null && link.NavigateUri != null)
            {
                string encodedItemId = link.NavigateUri.OriginalString;
                RichHoverData richHoverData = EditorTab.GetEditorData().GetRichHoverData(encodedItemId);
                var point = this.PointToScreen(System.Windows.Input.Mouse.GetPosition(this));
                // Cached hover data is reused unless it is missing or needs authentication; then
                // it is fetched again and cached.
                if (richHoverData == null || richHoverData.RequiresAuthentication)
                {
                    richHoverData = RichHoverUtil.ShowHover(EditorTab.GetEditorData().Repository, encodedItemId, null, string.Empty, point);
                    if (richHoverData != null)
                    {
                        EditorTab.GetEditorData().AddToRichHoverLinksMap(encodedItemId, richHoverData);
                        RichHoverUtil.ShowHover(richHoverData, point);
                    }
                }
                else
                {
                    RichHoverUtil.ShowHover(richHoverData, point);
                }
            }
        }

        /// <summary>
        /// Depth-first walk of the logical tree, parent before children. Despite the name, this
        /// follows logical children, not visual ones.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
            {
                yield return child;
                foreach (var descendants in GetVisuals(child))
                {
                    yield return descendants;
                }
            }
        }

        /// <summary>
        /// Handles the SizeChanged event of the widget.
        /// </summary>
        /// <param name="sender">The control</param>
        /// <param name="e">The SizeChanged event arguments.</param>
        private void EditorRichTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WidgetHtmlTextBlock.Document != null)
            {
                if (WidgetHtmlTextBlock.ActualWidth > MARGIN_WIDTH)
                {
                    WidgetHtmlTextBlock.Document.PageWidth = WidgetHtmlTextBlock.ActualWidth - MARGIN_WIDTH;
                }

                if (WidgetHtmlTextBlock.ActualHeight > MARGIN_HEIGHT)
                {
                    WidgetHtmlTextBlock.Document.PageHeight = WidgetHtmlTextBlock.ActualHeight - MARGIN_HEIGHT;
                }
            }

            // The event is marked handled so that SizeChanged does not keep routing to parent
            // elements.
            e.Handled = true;
        }

        private static void FlowDocumentClick(object sender, RoutedEventArgs e)
        {
            FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
        }

        /// <summary>
        /// Updates the modified Widget content(value - xml) in the corresponding AttributeData
        /// in EditorTab xml properties after very few characters modification.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // Do nothing
        }

        #endregion Data Handling

        #region Clean-up
        /// <summary>
        /// Called from TextEditorTab after every save operation to release all resources.
        /// </summary>
        public void CleanUp()
        {
            this.UnSubscribeToEvents();
        }

        #endregion Clean-up
    }
}
